// The start: a console host that plays the engine's part. It registers a builder for every scene,
// loads Preload, and runs frames of 1/60 s as the commands read from standard input ask.
using System;
using System.Globalization;
using System.Linq;
using Pelnelin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text commands; Start has to run first, since it resets the engine,
/// registers the scene builders and loads Preload before any command steps frames.
/// </summary>
public static class Host
{
    /// <summary>
    /// One frame of a 60 Hz display; Frames steps the engine by this much, and Wait turns seconds
    /// into a count of these frames.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    public static void Main()
    {
        Start();
        string line;
        // Stops at the end of input, when the engine asks to quit, or when a command returns
        // false.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Command(line)) break;
        }
    }

    /// <summary>Registers the scenes and loads Preload, as the engine does at launch.</summary>
    public static void Start()
    {
        Screen.width = 1080; // a portrait phone
        Screen.height = 1920;
        Engine.Reset();
        Scenes.Register();
        // Reports every later scene change through Engine.Output, when one is set, as a line such
        // as "== scene MainMenu".
        SceneManager.activeSceneChanged += (from, to) => Engine.Output?.Invoke("== scene " + to.name);
        SceneManager.LoadScene("Preload");
        // Steps one frame right after the load, as the scene-changing commands below also do.
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step(FrameTime);
    }

    /// <summary>
    /// Rounds to the nearest frame count: 0.5 s gives 30 frames, while 0.005 s gives 0.3, which
    /// rounds to none.
    /// </summary>
    public static void Wait(float seconds) => Frames((int)Math.Round(seconds / FrameTime));

    /// <summary>Runs one command; false when the host should stop.</summary>
    public static bool Command(string line)
    {
        // Drops anything after '#', then splits on whitespace into at most three words, the third
        // keeping the rest of the line: "key Space 0.5 # hold" gives key, Space and 0.5.
        var words = line.Split('#')[0].Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait": Wait(Number(words[1])); break;
            case "click":
                var button = Find(arg)?.GetComponent<Button>();
                // A missing, inactive, disabled or non-interactable button is only reported;
                // otherwise the click goes through with null event data.
                if (button == null || !button.isActiveAndEnabled || !button.interactable) Say("no active button " + arg);
                else button.OnPointerClick(null);
                // A frame is stepped after each click, whether it went through or not.
                Frames(1);
                break;
            case "press":
            case "release":
                var target = Find(arg);
                if (target == null) Say("no object " + arg);
                else if (words[0] == "press") Engine.PointerDown(target);
                else Engine.PointerUp(target);
                Frames(1);
                break;
            case "key":
                // Key names match without regard to case; the key is held for the third word's
                // seconds, or one frame when that word is absent, then released and one more frame
                // stepped.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                Input.SetKey(key, true);
                Wait(words.Length > 2 ? Number(words[2]) : FrameTime);
                Input.SetKey(key, false);
                Frames(1);
                break;
            case "tap": Input.Click(); Frames(1); break;
            case "load": SceneManager.LoadScene(arg); Frames(1); break;
            case "screen": Say(Engine.Render().TrimEnd()); break;
            case "data": Say(DalDataManager.Dump()); break;
            case "reset": DalDataManager.Reset(); break;
            case "quit": return false;
            default: Say("unknown command: " + words[0] + " (wait, click, press, release, key, tap, load, screen, data, reset, quit)"); break;
        }
        // A command that led the engine to request quitting ends the loop here.
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Say(string s) => Engine.Output?.Invoke(s);

    /// <summary>The first active object called NAME ("(Clone)" left off); "A/NAME" asks for one below an object called A.</summary>
    public static GameObject Find(string path)
    {
        // Matches the last part against each object's name, then each earlier part against a
        // higher ancestor, in order: "Popup/RestartButton" finds a RestartButton with an ancestor
        // named Popup; the first match in FindObjectsOfType's order wins.
        var parts = path.Split('/');
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go =>
        {
            if (Name(go) != parts[parts.Length - 1]) return false;
            var t = go.transform.parent;
            for (int i = parts.Length - 2; i >= 0; i--)
            {
                while (t != null && Name(t.gameObject) != parts[i]) t = t.parent;
                if (t == null) return false;
                // Moves above the matched ancestor, so the next earlier part has to be found
                // higher still.
                t = t.parent;
            }
            return true;
        });
    }

    /// <summary>
    /// Instantiated copies carry "(Clone)", so "GameOverPopup(Clone)" is found as GameOverPopup.
    /// </summary>
    static string Name(GameObject go) => go.name.Replace("(Clone)", "");
}
