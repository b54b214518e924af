// The start: it does Unity's part. It registers the scene list, loads the first scene and runs the frame
// loop, driven by commands on standard input (see README.md). It reaches into no game state.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.Reset();
        ScenesList.Register();
        Application.LoadLevel(args.Length > 0 ? args[0] : "Splash");
        Engine.Step();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null && Do(line)) { }
        if (!Engine.quit) Engine.Quit();
    }

    /// <summary>Runs one command line; false for quit.</summary>
    public static bool Do(string line)
    {
        string[] cmd = line.Trim().Split(new[] { ' ' }, 2);
        string arg = cmd.Length > 1 ? cmd[1].Trim() : "";
        switch (cmd[0])
        {
            case "": break;
            case "click": Send(arg, "OnClick"); break;
            case "press": Send(arg, "OnPressDown"); break;
            case "release": Send(arg, "OnPressUp"); break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                Engine.Step();
                break;
            case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            case "quit": return false;
            default: Console.WriteLine("? commands: click NAME, press NAME, release NAME, key NAME, wait SECONDS, show, quit"); break;
        }
        return true;
    }

    /// <summary>As NGUI does for a touch on a button: the hit object becomes UICamera.lastHit and the
    /// message goes to the nearest object up from it whose behaviour has it. NAME may be a path
    /// under an active object, such as ExitDlg/Yes.</summary>
    static void Send(string name, string message)
    {
        Transform hit = Find(name);
        if (hit == null) { Console.WriteLine("no active object " + name); return; }
        UICamera.lastHit = new RaycastHit { transform = hit };
        for (Transform t = hit; t != null; t = t.parent)
        {
            if (t.gameObject.GetComponents<Component>().Any(c => c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
            {
                t.gameObject.SendMessage(message);
                break;
            }
        }
        Engine.Step();
    }

    /// <summary>The active object of that name, popups first.</summary>
    public static Transform Find(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        Transform found = Engine.Roots.OrderBy(r => r.name == "Popup" ? 0 : 1)
            .SelectMany(r => All(r.transform)).FirstOrDefault(t => t.name == parts[0]);
        if (found == null || parts.Length == 1) return found;
        return found.Find(parts[1]);
    }

    static System.Collections.Generic.IEnumerable<Transform> All(Transform t)
    {
        if (!t.gameObject.activeSelf) yield break;
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (Transform d in All(t.GetChild(i))) yield return d;
    }

    static void Show()
    {
        foreach (GameObject r in Engine.Roots) Show(r.transform, 0);
    }

    static void Show(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        UILabel label = t.gameObject.GetComponents<UILabel>().FirstOrDefault();
        Console.WriteLine(new string(' ', depth * 2) + t.name + (label != null && label.text != null ? "  \"" + label.text + "\"" : ""));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
    }
}
