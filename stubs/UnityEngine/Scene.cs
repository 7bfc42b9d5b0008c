// Stand-in for Unity's SceneManager, Scene and LoadSceneMode (UnityEngine.SceneManagement).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName;
    }

    public static class SceneManager
    {
        static string active = "";
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        internal static void Reset()
        {
            active = "";
            pending.Clear();
        }
        public static Scene GetActiveScene() => new Scene { sceneName = active };
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, mode, null));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void ActivatePending()
        {
            bool blocked = false;
            foreach ((string name, LoadSceneMode mode, AsyncOperation op) p in pending.ToArray())
            {
                if (blocked || (p.op != null && !p.op.allowSceneActivation))
                {
                    if (p.op != null) p.op.progress = 0.9f;
                    blocked = true;
                    continue;
                }
                pending.Remove(p);
                Load(p.name, p.mode);
                p.op?.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in GameObject.Roots())
                    if (!g.keep) Loop.DestroyNow(g);
                active = name;
                Time.levelStart = Time.time;
            }
            // A name with no layout file still loads here: Single mode has already cleared the
            // roots and set the active name, and nothing is built. Unity instead reports an error
            // for a scene not in the build and loads nothing.
            string f = Resources.FindFile("Scenes/" + name, ".layout");
            if (f != null)
            {
                List<GameObject> roots = Layout.Build(File.ReadAllText(f), name, false);
                foreach (GameObject r in roots) Loop.Reconcile(r);
            }
        }
    }
}
