using System;
using System.IO;
using System.Reflection;
using PlayFab;
using UnityEngine;
using Xunit;

// Starts the game behind the licence: the test's own "License" title data and its own tables
// (tests/Data/ScriptEncrypted/**, encrypted at run time into a temp resources folder, with the map scenes).
public static class GameRun
{
    public const string Licence = "test-licence";
    static string _tables;

    // The folder holding tests/Data, found from the test build's folder upwards.
    public static string DataFolder()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string p = Path.Combine(dir.FullName, "tests", "Data");
            if (Directory.Exists(p))
                return p;
        }
        throw new DirectoryNotFoundException("tests/Data");
    }

    // Each tests/Data/ScriptEncrypted file, encrypted with the licence key, at <temp>/ScriptEncrypted/<path>.bytes;
    // the other tests/Data files (the map scenes that the map table names) as they are.
    public static string Tables()
    {
        NsSecurity.SetKey(Licence);
        if (_tables != null)
            return _tables;
        string src = DataFolder();
        string root = Path.Combine(Path.GetTempPath(), "gamerun-tables-" + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
        {
            string rel = Path.GetRelativePath(src, file);
            bool table = rel.StartsWith("ScriptEncrypted");
            string dest = Path.Combine(root, table ? Path.ChangeExtension(rel, ".bytes") : rel);
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            byte[] bytes = File.ReadAllBytes(file);
            File.WriteAllBytes(dest, table ? NsSecurity.EncryptDES(bytes) : bytes);
        }
        return _tables = root;
    }

    // As a new process: the last game's objects gone first, no key (only the server's login gives it),
    // no managed singletons, stand-in server reset, a new persistent data folder.
    public static void Fresh()
    {
        EngineHost.Reset();
        typeof(NsSecurity).GetField("_key", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (Type t in typeof(NsScriptManager).Assembly.GetTypes())
        {
            Type b = t.BaseType;
            if (b != null && b.IsGenericType && !t.IsGenericTypeDefinition && b.GetGenericTypeDefinition() == typeof(NsSingletonManaged<>))
                b.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        PlayFabStandIn.Reset();
        if (Directory.Exists(EngineHost.PersistentDataPath) && Path.GetFileName(EngineHost.PersistentDataPath).StartsWith("gamerun-data-"))
            Directory.Delete(EngineHost.PersistentDataPath, true);
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "gamerun-data-" + Guid.NewGuid().ToString("N"));
    }

    // A fresh game behind the licence (its "License" title data) with the test tables.
    public static void Start(bool licensed = true)
    {
        string tables = Tables();
        Fresh();
        if (licensed)
            PlayFabStandIn.SetTitleData("License", Licence);
        Player.Start(new[] { tables });
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands)
            Player.Execute(c, Console.Out);
    }

    public static void WaitUntil(Func<bool> cond, float maxSeconds)
    {
        int frames = (int)(maxSeconds * 60f);
        for (int i = 0; i < frames; ++i)
        {
            if (cond())
                return;
            EngineHost.Step();
        }
        if (!cond())
            Assert.Fail("condition not met within " + maxSeconds + " s");
    }
}
