/*
 * The start: does the host's part of Unity's player. It hands the scene builders to the engine
 * stand-in, starts in scene 0 and plays one frame for each line read from standard input, printing
 * what the screen would show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The last line printed for each text, so Frame prints a text again only when its name,
    /// content or colour changes; entries from scenes already left stay in here.
    /// </summary>
    static readonly Dictionary<TMP_Text, string> shownTexts = new Dictionary<TMP_Text, string>();

    public static void Main()
    {
        Begin();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Begin()
    {
        // Wraps each builder so that loading a scene first prints its build index; each lambda
        // captures its own i from the Select.
        SceneManager.builders = Enumerable.Range(0, Scenes.Builders.Length).Select(i => (Action)(() =>
        {
            Console.WriteLine("scene " + i);
            Scenes.Builders[i]();
        })).ToArray();
        // LoadScene only records the index: the Frame below builds scene 0 at its end and runs
        // Awake there, and Start follows on the first frame after it.
        SceneManager.LoadScene(0);
        Frame(new KeyCode[0], new Dictionary<string, float>());
    }

    public static GameObject Find(string name) => SceneManager.objects.FirstOrDefault(o => o.name == name);

    // One line: "wait S", "click NAME", "show", or the keys and axes held in one frame.
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var keys = new List<KeyCode>();
        var axes = new Dictionary<string, float>();
        // A wait plays Math.Round(S / 0.02) frames with nothing held, so "wait 1" gives 50 frames,
        // and keys held on the previous line count as released on the first of them.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                Frame(keys, axes);
            }
            return;
        }
        if (words.Length == 2 && words[0] == "click")
        {
            // Find takes the first object with that name; the listeners run before any frame, and
            // the emptied words then make this line fall through to one frame with nothing held.
            Button button = Find(words[1])?.GetComponent<Button>();
            Console.WriteLine(button == null ? "no button " + words[1] : "clicked " + words[1]);
            button?.onClick.Invoke();
            words = new string[0];
        }
        if (words.Length == 1 && words[0] == "show")
        {
            Show();
            return;
        }
        foreach (string word in words)
        {
            string[] pair = word.Split('=');
            // Only MouseX, MouseY and Scroll name axes, mapped to Unity's axis names; "MouseX=5"
            // sets Mouse X to 5 for this one frame.
            string axis = pair[0] == "MouseX" ? "Mouse X" : pair[0] == "MouseY" ? "Mouse Y" : pair[0] == "Scroll" ? "Mouse ScrollWheel" : null;
            if (pair.Length == 2 && axis != null && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                axes[axis] = value;
            }
            else if (pair.Length == 1 && Enum.TryParse(word, out KeyCode key) && !int.TryParse(word, out _))
            {
                keys.Add(key);
            }
            else
            {
                Console.WriteLine("unknown: " + word);
            }
        }
        Frame(keys, axes);
    }

    static void Frame(IEnumerable<KeyCode> keys, Dictionary<string, float> axes)
    {
        Input.Set(keys, axes);
        SceneManager.Frame();
        foreach (TMP_Text text in SceneManager.objects.Select(o => o.GetComponent<TMP_Text>()).Where(t => t != null))
        {
            // The colour is added only when it is not white, and a text whose content is null is
            // never printed.
            string shown = text.name + ": " + text.text + (text.color.Equals(Color.white) ? "" : " " + text.color);
            if (text.text != null && (!shownTexts.TryGetValue(text, out string before) || before != shown))
            {
                shownTexts[text] = shown;
                Console.WriteLine(shown);
            }
        }
    }

    static void Show()
    {
        foreach (GameObject root in SceneManager.objects.Where(o => o.transform.parent == null).ToList())
        {
            Show(root.transform, "");
        }
        Console.WriteLine($"cursor {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
    }

    static void Show(Transform t, string indent)
    {
        string line = $"{indent}{t.name} at {t.position} rot {t.rotation.eulerAngles}";
        if (!t.localScale.Equals(Vector3.one))
        {
            line += " scale " + t.localScale;
        }
        Rigidbody body = t.GetComponent<Rigidbody>();
        // Velocity is listed only for bodies that physics moves, not for kinematic ones.
        if (body != null && !body.isKinematic)
        {
            line += " velocity " + body.velocity;
        }
        ParticleSystem particles = t.GetComponent<ParticleSystem>();
        if (particles != null)
        {
            line += particles.isPlaying ? " particles playing" : " particles stopped";
        }
        AudioSource audio = t.GetComponent<AudioSource>();
        if (audio != null && audio.isPlaying)
        {
            line += " plays " + audio.clip?.name;
        }
        Console.WriteLine(line + (t.gameObject.activeSelf ? "" : " inactive"));
        foreach (Transform child in t)
        {
            Show(child, indent + "  ");
        }
    }
}
