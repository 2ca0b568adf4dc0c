// The start: plays the scene's and the engine's part for TextController, reading typed lines
// (w, a, s, d, q, r, p, "click X Y", "wait S") from standard input; see the README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // What the scene gives the controller.
    public static TextController Scene() {
        var controller = new TextController();
        foreach (var field in typeof(TextController).GetFields()) {
            if (field.FieldType == typeof(Text))
                field.SetValue(controller, new Text());
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(controller, new AudioClip { name = field.Name });
        }
        controller.winShade = new GameObject();
        controller.musicSource = new AudioSource();
        controller.soundSource = new AudioSource();
        // Show prints this single Text under the name "label".
        controller.raveFields = new[] { new Text { text = "W A S D: look around, click: pick, R: restart, P: rave, Q: quit" } };
        controller.raveColors = new List<string> { "#FF0000", "#FFFF00", "#00FF00", "#00FFFF", "#FF00FF" };
        controller.origStrings = new List<string>();
        // The tests read the view as 36 rows of 36 cells.
        controller.xzoom = controller.yzoom = 36;
        return controller;
    }

    // Every active, non-empty Text of the scene, the view without its colour tags.
    public static string Show(TextController controller) {
        var texts = typeof(TextController).GetFields().Where(f => f.FieldType == typeof(Text))
            .ToDictionary(f => f.Name, f => (Text)f.GetValue(controller));
        // raveFields is not a Text field, so reflection misses it and it is added here by hand.
        texts["label"] = controller.raveFields[0];
        var shown = "";
        foreach (var (name, text) in texts.Where(t => t.Value.gameObject.activeSelf && !string.IsNullOrEmpty(t.Value.text))) {
            // Only the map view loses its colour tags; the label keeps them, so rave colouring
            // stays visible.
            var content = name == "textField" ? Regex.Replace(text.text, "</?color[^>]*>", "") : text.text;
            shown += "--- " + name + "\n" + content.TrimEnd('\n') + "\n";
        }
        return shown;
    }

    static void Main() {
        var controller = Scene();
        Engine.Play(controller);
        string line;
        // Stops at the end of input, or once the game clears isPlaying, as Q does.
        while (EditorApplication.isPlaying && (line = Console.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 1 && "wasdqrp".Contains(words[0])) {
                // A single letter picks its key by upper case, e.g. "w" gives KeyCode.W, held for
                // one frame.
                Engine.Frame(Enum.Parse<KeyCode>(words[0].ToUpperInvariant()));
            } else if (words.Length == 3 && words[0] == "click") {
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                Engine.Frame(KeyCode.Mouse0);
            } else if (words.Length == 2 && words[0] == "wait") {
                // Runs round(S / 0.02) empty frames, so "wait 3" runs 150.
                Engine.Wait(float.Parse(words[1]));
            }
            // The view is printed after every line, even one that matched no command.
            Console.Write(Show(controller));
        }
    }
}
