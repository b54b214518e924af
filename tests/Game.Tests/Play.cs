using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the host does, from a fresh engine, fresh game statics and a PlayerPrefs file of
/// the test's own, and drives it with the host's commands.
/// </summary>
public static class Play
{
    static Dictionary<FieldInfo, object> initial;

    /// <summary>With keepSave the game starts again on the save file it wrote before.</summary>
    public static void Start(string scene, Action save = null, bool keepSave = false)
    {
        Fresh();
        if (!keepSave)
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"));
        Engine.Reset();
        if (save != null) save();
        ScenesList.Register();
        Application.LoadLevel(scene);
        Engine.Step();
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Do(c);
    }

    /// <summary>The active object whose path ends with the given one, such as "Popup/Setting"; null if none.</summary>
    public static GameObject Active(string path)
    {
        foreach (GameObject root in Engine.Roots)
        {
            GameObject found = Active(root.transform, root.name, path);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject Active(Transform t, string at, string path)
    {
        if (!t.gameObject.activeSelf) return null;
        if (at == path || at.EndsWith("/" + path)) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = Active(t.GetChild(i), at + "/" + t.GetChild(i).name, path);
            if (found != null) return found;
        }
        return null;
    }

    public static TaltetixFacade Sdk { get { return TaltetixFacade.Instance; } }

    /// <summary>Puts the game's and the SDK's statics back to what they were before any test ran.</summary>
    static void Fresh()
    {
        IEnumerable<FieldInfo> fields = typeof(Global).Assembly.GetTypes()
            .Concat(typeof(TaltetixFacade).Assembly.GetTypes().Where(t => t.Namespace == null))
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsInitOnly && !f.IsLiteral);
        if (initial == null) initial = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
        foreach (var pair in initial) pair.Key.SetValue(null, Copy(pair.Value));
    }

    static object Copy(object v)
    {
        if (v is Array) return ((Array)v).Clone();
        if (v != null && v.GetType().IsGenericType && v is System.Collections.ICollection)
            return Activator.CreateInstance(v.GetType(), v);
        return v;
    }
}
