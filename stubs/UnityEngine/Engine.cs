// A stand-in for the Unity engine's loop in the editor's play mode, and for the input, time,
// screen, paths and player prefs that the game's scripts read. It holds only the members the
// scripts call, and the loop that the start and the tests drive: Start once, then frames of a
// fixed 0.02 s, each calling FixedUpdate, then Update, then the coroutines and invokes that are due.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEditor;

namespace UnityEngine
{
    public static class Engine
    {
        internal static float time;
        static MonoBehaviour behaviour;

        public static void Play(MonoBehaviour playing) {
            behaviour = playing;
            time = 0;
            EditorApplication.isPlaying = true;
            behaviour.Call("Start");
        }

        // One frame, with the key (if any) held and pressed in it alone.
        public static void Frame(KeyCode? key = null) {
            Input.pressed = key;
            time += Time.deltaTime;
            behaviour.Call("FixedUpdate");
            behaviour.Call("Update");
            behaviour.RunDue();
            Input.pressed = null;
        }

        public static void Wait(float seconds) {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
                Frame();
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode { A, D, P, Q, R, S, W, Mouse0 }

    public static class Input
    {
        internal static KeyCode? pressed;

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => pressed == key;

        public static bool GetKeyDown(KeyCode key) => pressed == key;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => $"({x}, {y}, {z})";
    }

    // The size that the click code's fractions fit: its game area spans x 345 to 955 and y 35 to 550.
    public static class Screen
    {
        public static int width => 1300;
        public static int height => 585;
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    // Kept in memory for one run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key) => floats.TryGetValue(key, out var value) ? value : 0;

        public static void SetFloat(string key, float value) {
            floats[key] = value;
        }
    }
}
