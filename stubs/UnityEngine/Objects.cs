// A stand-in for the Unity engine's scene objects, its UI Text and the editor's play state, so that
// the game's scripts run outside Unity. It holds only the members the scripts and the start call.
// There is no sound device: an AudioSource writes what it plays to standard output.
using System;

namespace UnityEngine
{
    public class GameObject
    {
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) {
            activeSelf = value;
        }
    }

    public class AudioClip
    {
        public string name;
    }

    public class AudioSource
    {
        public AudioClip clip;

        public void Play() {
            Console.WriteLine("play " + clip.name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text = "";
        public GameObject gameObject { get; } = new GameObject();
    }
}

namespace UnityEditor
{
    public static class EditorApplication
    {
        public static bool isPlaying;
    }
}
