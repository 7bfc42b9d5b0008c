// Stand-in for the Unity player: loads the first scene's object (NsMainScript), runs the player loop
// and takes typed commands from standard input (wait, click, type, tap, key, screen, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
    public static int Main(string[] args)
    {
        int frameLimit = 60 * 60;
        List<string> folders = new List<string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--frames") frameLimit = int.Parse(args[i + 1]);
            else if (args[i] == "--resources") folders.Add(args[i + 1]);
        }
        Run(Console.In, Console.Out, folders, frameLimit);
        return 0;
    }

    // The game's own Resources folders (002_*/Resources), found from the build output upwards.
    public static IEnumerable<string> GameResourceFolders()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string[] found = Directory.GetDirectories(dir.FullName, "002_*").Select(d => Path.Combine(d, "Resources")).Where(Directory.Exists).ToArray();
            if (found.Length > 0)
                return found;
        }
        return new string[0];
    }

    // The player's loop: starts the game, runs each command read until the input ends, then runs
    // until Application.Quit or the frame limit.
    public static void Run(TextReader input, TextWriter output, IEnumerable<string> extraResourceFolders, int frameLimit)
    {
        Start(extraResourceFolders);
        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            if (!Execute(line, output))
                return;
        }
        while (!EngineHost.QuitRequested && EngineHost.Frame < frameLimit)
            EngineHost.Step();
        Quit();
    }

    // The first scene: its object carries NsMainScript. The game's resources come first.
    public static void Start(IEnumerable<string> extraResourceFolders)
    {
        EngineHost.Reset();
        EngineHost.ResourceFolders.Clear();
        EngineHost.ResourceFolders.AddRange(GameResourceFolders());
        EngineHost.ResourceFolders.AddRange(extraResourceFolders);
        new GameObject("MainScript").AddComponent<NsMainScript>();
        EngineHost.Step();
    }

    // One typed command; false once the player has quit.
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                int frames = (int)Math.Round(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * 60f);
                for (int i = 0; i < frames && !EngineHost.QuitRequested; ++i)
                    EngineHost.Step();
                break;
            case "click":
                Click(arg, output);
                break;
            case "type":
                string[] nameText = arg.Split(' ', 2);
                GameObject field = FindActive(nameText[0]);
                if (field != null && field.GetComponent<UIInput>() != null)
                    field.GetComponent<UIInput>().value = nameText.Length > 1 ? nameText[1] : "";
                else
                    output.WriteLine("no input named " + nameText[0]);
                EngineHost.Step();
                break;
            case "tap":
                EngineHost.MouseButtonDown(0);
                EngineHost.Step();
                break;
            case "key":
                EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                EngineHost.Step();
                break;
            case "screen":
                PrintScreen(output);
                break;
            case "quit":
                Quit();
                return false;
            case "":
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
        return !EngineHost.QuitRequested;
    }

    // As Unity quits: OnApplicationQuit, then every object is destroyed (OnDisable, OnDestroy).
    static void Quit()
    {
        EngineHost.SendToAll("OnApplicationQuit");
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t != null && t.parent == null)
                UnityEngine.Object.DestroyImmediate(t.gameObject);
        }
    }

    // An active object by name, or by a path of names ending in that object.
    public static GameObject FindActive(string nameOrPath)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.gameObject.activeInHierarchy && (t.name == nameOrPath || PathOf(t).EndsWith("/" + nameOrPath)))
                return t.gameObject;
        }
        return null;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
    }

    public static bool Click(string name, TextWriter output)
    {
        GameObject target = FindActive(name);
        if (target == null)
        {
            output.WriteLine("nothing to click named " + name);
            return false;
        }
        UICamera.Notify(target, "OnClick", null);
        EngineHost.Step();
        return true;
    }

    // What a person would see: the scene, the active labels and buttons, with their texts.
    public static void PrintScreen(TextWriter output)
    {
        output.WriteLine("--- screen: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ---");
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (label.enabled && label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                output.WriteLine("label " + PathOf(label.transform) + ": " + label.text);
        }
        foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>())
        {
            if (button.gameObject.activeInHierarchy)
                output.WriteLine("button " + PathOf(button.transform) + (button.isEnabled ? "" : " (disabled)"));
        }
        output.WriteLine("--------------");
    }
}
