// The start: a console host that does the Unity engine's part. It registers the scenes, loads
// one, passes a player's input line by line and prints what a player would see or hear change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives EngineLoop from a text script: each input line becomes held keys, mouse or UI actions
/// plus a run of fixed frames. After each line, only the Snapshot entries that changed or
/// disappeared are printed.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every step advances by this fixed 1/60 s, so "wait 60" is one second of game time and frame
    /// counts in a script read directly as sixtieths of a second.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        // The first argument is the scene index as Scenes registers it (0 menu, 1 forest, 2
        // credits); with no argument the forest loads. A non-numeric argument makes int.Parse
        // throw before anything is built.
        var scene = args.Length > 0 ? int.Parse(args[0]) : 1;
        Scenes.Register();
        EngineLoop.LoadSceneNow(scene);
        // One step runs before the first snapshot, so the scene's scripts have had a frame before
        // anything is printed.
        EngineLoop.Step(FrameTime);
        // Holds the last printed state; every later line prints only its differences against this.
        var shown = Snapshot();
        foreach (var item in shown)
        {
            Console.WriteLine(item.Key + ": " + item.Value);
        }
        string line;
        var ended = false;
        // The loop ends on a "quit" line, when the game requests quitting, or after the single
        // extra pass added at end of input.
        while (!EngineLoop.QuitRequested && !ended)
        {
            // ReadLine returns null at end of input, and ?. keeps that null instead of calling
            // Trim on it.
            line = Console.ReadLine()?.Trim();
            if (line == "quit")
            {
                break;
            }
            if (line == null)
            {
                // At the end of the input a second more passes, so what the last line started shows.
                ended = true;
                line = "wait 60";
            }
            // Blank lines and lines starting with # run no frames and print no echo or
            // differences.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("? " + e.Message);
            }
            var now = Snapshot();
            foreach (var item in now)
            {
                // A key is printed when it is new or its text changed; the SortedDictionary keeps
                // the printed lines in key order, so runs compare line by line.
                if (!shown.TryGetValue(item.Key, out var old) || old != item.Value)
                {
                    Console.WriteLine("  " + item.Key + ": " + item.Value);
                }
            }
            // Keys present before but absent now print as "gone", e.g. a sound that stopped or a
            // flag that turned false.
            foreach (var key in shown.Keys.Where(k => !now.ContainsKey(k)))
            {
                Console.WriteLine("  " + key + ": gone");
            }
            shown = now;
        }
        // Tells a quit requested by the game apart from end of input or a "quit" line.
        if (EngineLoop.QuitRequested)
        {
            Console.WriteLine("the game quit");
        }
        return 0;
    }

    /// <summary>
    /// One input line: "W+LeftShift 120" holds keys for frames, "wait 60", "mouse 640 360",
    /// "mouse0 30" holds a mouse button, "mousex 1 30" moves the mouse, "click Name",
    /// "set Name value", "load 0".
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The last word is the frame count when there are two or more words, otherwise 1.
        // "W+LeftShift 120" gives "120", and a bare "wait" runs one frame; "mouse 640 360" also
        // yields "360", which that case does not use.
        var count = words.Length > 1 ? words[words.Length - 1] : "1";
        switch (words[0])
        {
            case "wait":
                Frames(int.Parse(count));
                break;
            case "mouse":
                Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                Frames(1);
                break;
            case "mouse0":
            case "mouse1":
            case "mouse2":
                // The sixth character is the digit after "mouse", so "mouse1" gives button 1.
                var button = words[0][5] - '0';
                Input.SetMouseButton(button, true);
                Frames(int.Parse(count));
                // The button is released after the held frames, and one more frame runs so code
                // that watches for the release sees it.
                Input.SetMouseButton(button, false);
                Frames(1);
                break;
            case "mousex":
                // "mousex 1 30" holds Mouse X at 1 for 30 frames, then sets it back to 0 and runs
                // one settling frame.
                Input.SetAxis("Mouse X", Number(words[1]));
                Frames(int.Parse(words[2]));
                Input.SetAxis("Mouse X", 0);
                Frames(1);
                break;
            case "click":
                // A click that loads a scene shows it after its Start, as "load" does.
                Find<Button>(words[1]).Press();
                Frames(2);
                break;
            case "set":
                Set(words[1], words[2]);
                Frames(1);
                break;
            case "load":
                // The index goes straight to SceneManager; two frames follow, as for a click.
                UnityEngine.SceneManagement.SceneManager.LoadScene(int.Parse(words[1]));
                Frames(2);
                break;
            default:
                // The first word is one or more KeyCode names joined by '+', so "W+LeftShift"
                // holds both together. Enum.Parse is case-sensitive and throws ArgumentException
                // on an unknown name, which Main reports.
                var keys = words[0].Split('+').Select(k => Enum.Parse<KeyCode>(k)).ToArray();
                foreach (var key in keys)
                {
                    Input.SetKey(key, true);
                }
                // Every key is pressed before the frames and released after them, and then one
                // frame lets release checks see the keys go up.
                Frames(int.Parse(count));
                foreach (var key in keys)
                {
                    Input.SetKey(key, false);
                }
                Frames(1);
                break;
        }
    }

    public static void Frames(int n)
    {
        // Stepping stops as soon as the game requests quitting, so a long wait after the Quit
        // button runs no further frames.
        for (var i = 0; i < n && !EngineLoop.QuitRequested; i++)
        {
            EngineLoop.Step(FrameTime);
        }
    }

    static float Number(string text)
    {
        // Invariant culture makes "0.5" parse as one half whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static T Find<T>(string name) where T : Component
    {
        // The first component of type T whose GameObject name matches exactly wins. Throwing
        // ArgumentException turns a mistyped name into a "?" line.
        var found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name);
        if (found == null)
        {
            throw new ArgumentException("no " + typeof(T).Name + " named " + name);
        }
        return found;
    }

    /// <summary>Sets a Slider, Toggle or Dropdown by its GameObject name, as a player would.</summary>
    public static void Set(string name, string value)
    {
        var go = GameObject.Find(name);
        if (go == null)
        {
            throw new ArgumentException("nothing named " + name);
        }
        // The first kind found is used, checked in the order Slider, Toggle, Dropdown.
        if (go.GetComponent<Slider>() != null)
        {
            go.GetComponent<Slider>().value = Number(value);
        }
        else if (go.GetComponent<Toggle>() != null)
        {
            // "on", "true" or "1" switch the toggle on; any other text switches it off.
            go.GetComponent<Toggle>().isOn = value == "on" || value == "true" || value == "1";
        }
        else if (go.GetComponent<Dropdown>() != null)
        {
            // A dropdown takes the option index, not the option's text.
            go.GetComponent<Dropdown>().value = int.Parse(value);
        }
        else
        {
            throw new ArgumentException(name + " is no slider, toggle or dropdown");
        }
    }

    static string Round(Vector3 v)
    {
        // One decimal hides drift below the rounding step; (1.04, 0, 2.96) prints as (1.0, 0.0,
        // 3.0), so tiny jitter does not show as a change.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z);
    }

    /// <summary>What a player would see or hear now, one line a thing.</summary>
    public static SortedDictionary<string, string> Snapshot()
    {
        var shown = new SortedDictionary<string, string>();
        shown["scene"] = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // Listed only when not 1, so pausing or resuming shows as a line appearing or going.
        if (Time.timeScale != 1f)
        {
            shown["time scale"] = Time.timeScale.ToString(CultureInfo.InvariantCulture);
        }
        foreach (var tag in new[] { "Player", "Partner", "MainCamera" })
        {
            var go = GameObject.FindGameObjectWithTag(tag);
            if (go != null)
            {
                // Keys use the object's name, not its tag, e.g. "Player at" and "Grandma pace".
                shown[go.name + " at"] = Round(go.transform.position);
                var anim = go.GetComponent<Animator>();
                if (anim != null)
                {
                    shown[go.name + " pace"] = anim.GetFloat("MovementSpeed").ToString("0.00", CultureInfo.InvariantCulture);
                    foreach (var state in new[] { "Search", "Found" })
                    {
                        // Only true flags are stored, so a flag turning false prints as "gone".
                        if (anim.GetBool(state))
                        {
                            shown[go.name + " " + state] = "yes";
                        }
                    }
                }
            }
        }
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Text under a disabled canvas is left out.
            if (Visible(text))
            {
                shown["text " + text.gameObject.name] = text.text;
            }
        }
        foreach (var slider in UnityEngine.Object.FindObjectsOfType<Slider>())
        {
            shown["slider " + slider.gameObject.name] = slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        }
        foreach (var toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
        {
            shown["toggle " + toggle.gameObject.name] = toggle.isOn ? "on" : "off";
        }
        foreach (var dropdown in UnityEngine.Object.FindObjectsOfType<Dropdown>())
        {
            // Shows the label of the selected option, or an empty string when the dropdown has no
            // options.
            shown["dropdown " + dropdown.gameObject.name] = dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : "";
        }
        shown["screen"] = Screen.width + " x " + Screen.height + (Screen.fullScreen ? ", full screen" : ", windowed");
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
        {
            shown["menu " + canvas.gameObject.name] = canvas.enabled ? "shown" : "hidden";
        }
        foreach (var anim in UnityEngine.Object.FindObjectsOfType<Animator>())
        {
            foreach (var flag in new[] { "Options", "Listen", "Paused", "FadeOut", "Open" })
            {
                if (anim.GetBool(flag))
                {
                    shown[anim.gameObject.name + " " + flag] = "yes";
                }
            }
        }
        foreach (var chart in UnityEngine.Object.FindObjectsOfType<Fungus.Flowchart>())
        {
            foreach (var block in chart.GetCurrentBlocks())
            {
                if (block.IsExecuting())
                {
                    shown["running " + chart.gameObject.name + "/" + block.BlockName] = "yes";
                }
            }
        }
        foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            // Stopped sources, sources without a clip and objects named TempAudio are left out.
            if (source.isPlaying && source.clip != null && source.gameObject.name != "TempAudio")
            {
                shown["sound " + source.gameObject.name] = source.clip.name;
            }
        }
        if (GameObject.Find("Trailer") != null)
        {
            shown["Trailer"] = "shown";
        }
        // Counts the live FadeFootprint objects, listed only when there is at least one.
        var prints = UnityEngine.Object.FindObjectsOfType<FadeFootprint>().Length;
        if (prints > 0)
        {
            shown["footprints"] = prints.ToString();
        }
        var selected = UnityEngine.EventSystems.EventSystem.current;
        if (selected != null && selected.currentSelectedGameObject != null)
        {
            shown["selected"] = selected.currentSelectedGameObject.name;
        }
        shown["cursor"] = Cursor.lockState + (Cursor.visible ? ", visible" : ", hidden");
        var fade = UnityEngine.Object.FindObjectOfType<Fungus.CameraController>();
        if (fade != null && fade.fadeAlpha > 0f)
        {
            shown["screen fade"] = fade.fadeAlpha.ToString("0.0", CultureInfo.InvariantCulture);
        }
        foreach (var label in GUI.DrawnLabels)
        {
            // All labels write the same key, so only the last one drawn is kept.
            shown["label"] = label;
        }
        return shown;
    }

    static bool Visible(Component c)
    {
        // A component with no Canvas above it counts as visible.
        var canvas = c.GetComponentInParent<Canvas>();
        return canvas == null || canvas.enabled;
    }
}
