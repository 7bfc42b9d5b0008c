// Stand-in for Unity's Resources and ResourceRequest (UnityEngine): reads EngineHost.ResourceFolders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] textExts = { ".bytes", ".txt", ".xml", ".csv", ".json" };
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() => cache.Clear();

        internal static string FindFile(string relPath, params string[] exts)
        {
            foreach (string folder in EngineHost.ResourceFolders)
                foreach (string ext in exts)
                {
                    string p = Path.Combine(folder, relPath + ext);
                    if (File.Exists(p)) return p;
                }
            foreach (string folder in EngineHost.ResourceFolders)
                foreach (string ext in exts)
                {
                    string p = FindIgnoreCase(folder, (relPath + ext).Split('/'));
                    if (p != null) return p;
                }
            return null;
        }

        static string FindIgnoreCase(string dir, string[] parts)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string next = null;
                IEnumerable<string> entries = i == parts.Length - 1 ? Directory.EnumerateFiles(dir) : Directory.EnumerateDirectories(dir);
                foreach (string e in entries)
                    if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { next = e; break; }
                if (next == null) return null;
                dir = next;
            }
            return dir;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (cache.TryGetValue((path, type), out Object hit) && hit) return hit;
            Object r = Make(path, type);
            if (r != null) cache[(path, type)] = r;
            return r;
        }

        static Object Make(string path, Type type)
        {
            bool any = type == typeof(Object);
            if (any || type == typeof(TextAsset))
            {
                string f = FindFile(path, textExts);
                if (f != null) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(path) };
            }
            if (any || type == typeof(GameObject))
            {
                string f = FindFile(path, ".layout");
                if (f != null) return Layout.Build(File.ReadAllText(f), path, true)[0];
            }
            // A concrete Object type with no file is made here as a new named instance (a
            // GameObject comes back hidden), unlike Unity, which returns null when nothing is
            // found at the path.
            if (any || type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            string n = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject)) return new GameObject(n, true) { hidden = true };
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            o.name = n;
            return o;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is finished before it is returned, unlike Unity, which loads over later
            // frames.
            ResourceRequest r = new ResourceRequest { asset = Load(path, type) };
            r.Complete();
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, unlike Unity.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
