// Stand-in for Unity's player loop: message calls, lifecycle, coroutines, deferred destroys; EngineHost drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Physics
    {
        static partial void StepFrame();
        internal static void Step() => StepFrame();
    }

    public static class EngineHost
    {
        public static List<string> ResourceFolders { get; } = new List<string>();
        public static Dictionary<Type, Func<string, Func<string, GameObject>, object>> ValueParsers { get; } = new Dictionary<Type, Func<string, Func<string, GameObject>, object>>();
        public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ue-persistent");
        public static int Frame => Time.frameCount;
        public static bool QuitRequested { get; set; }
        public static event Action Reseted;
        public static void Reset()
        {
            foreach (GameObject g in Loop.objects.ToArray()) if (g.transform.parent == null) Loop.DestroyNow(g);
            foreach (GameObject g in Loop.objects) g.destroyed = true;
            foreach (Component c in Loop.components) c.destroyed = true;
            Loop.objects.Clear();
            Loop.components.Clear();
            Loop.routines.Clear();
            Loop.destroyQueue.Clear();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reset();
            Random.Reset();
            QuitRequested = false;
            Reseted?.Invoke();
        }
        public static void Step() => Loop.Frame();
        public static void Run(float seconds)
        {
            int n = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.Step));
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }
        public static void KeyDown(KeyCode k) => Input.Press(k);
        public static void MouseButtonDown(int button) => Input.Press(KeyCode.Mouse0 + button);
        public static void SendToAll(string message, object arg = null)
        {
            foreach (Component c in Loop.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.go.activeInHierarchy) Loop.Call(mb, message, arg);
        }
    }

    internal static class Loop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, object arg)
        {
            int kind = arg == null ? 0 : 1;
            if (methods.TryGetValue((type, name, kind), out MethodInfo m)) return m;
            MethodInfo m0 = null, m1 = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0) m0 ??= mi;
                    else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) m1 ??= mi;
                }
            }
            return methods[(type, name, kind)] = arg == null ? m0 ?? m1 : m1 ?? m0;
        }

        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name, arg);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
        }

        static void Message(MonoBehaviour mb, string name)
        {
            if (Find(mb.GetType(), name, null) == null) return;
            if (Call(mb, name, null) is IEnumerator e) StartCoroutine(mb, e);
        }

        internal static void Reconcile(GameObject root)
        {
            root.Walk(g =>
            {
                foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour mb) Reconcile(mb);
            });
        }

        internal static void Reconcile(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            GameObject g = mb.go;
            if (g.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            bool on = !mb.destroyed && mb.enabled && g.activeInHierarchy;
            if (on && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Message(mb, "OnEnable");
            }
            else if (!on && mb.onEnabled)
            {
                mb.onEnabled = false;
                Message(mb, "OnDisable");
            }
            if (!g.activeInHierarchy || mb.destroyed) StopCoroutines(mb, c => true);
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject g)
            {
                List<GameObject> all = new List<GameObject>();
                g.Walk(all.Add);
                foreach (GameObject x in all)
                    foreach (Component c in x.comps.ToArray())
                        if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                foreach (GameObject x in all)
                    foreach (Component c in x.comps.ToArray()) Kill(c);
                g.transform.parent?.children.Remove(g.transform);
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    objects.Remove(x);
                }
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); }
                Kill(c);
                c.go?.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, r => true);
                if (mb.awoken) Message(mb, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb, root = routine };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in routines.ToArray())
                if (c.owner == (object)mb && which(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    more = false;
                    c.stack.Clear();
                    c.stack.Push(e);
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        foreach (Coroutine w in routines.ToArray())
                            if (w.waitOn == c && !w.done) { w.waitOn = null; w.ready = null; Advance(w); }
                        return;
                    }
                    continue;
                }
                object y = e.Current;
                c.yieldFrame = Time.frameCount;
                c.ready = null;
                c.endOfFrame = false;
                switch (y)
                {
                    case CustomYieldInstruction cy:
                        c.ready = () => !cy.keepWaiting;
                        break;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    case WaitForSeconds ws:
                        float at = Time.time + ws.seconds;
                        c.ready = () => Time.time >= at;
                        break;
                    case WaitForEndOfFrame _:
                        c.endOfFrame = true;
                        break;
                    case Coroutine other:
                        if (other.done) continue;
                        c.waitOn = other;
                        c.ready = () => other.done;
                        break;
                    case AsyncOperation op:
                        c.ready = () => op.isDone;
                        break;
                    default:
                        break;
                }
                return;
            }
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.go.activeInHierarchy;

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame || c.owner.destroyed) continue;
                if (endOfFrame || (c.yieldFrame != Time.frameCount && (c.ready == null || c.ready()))) Advance(c);
            }
        }

        static void Each(string message, Action<MonoBehaviour> extra = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !Runs(mb)) continue;
                extra?.Invoke(mb);
                if (!mb.destroyed && message != null && mb.go.activeInHierarchy) Message(mb, message);
            }
        }

        internal static void Frame()
        {
            Time.Advance();
            Input.Sync();
            SceneManagement.SceneManager.ActivatePending();
            Each(null, mb =>
            {
                if (!mb.started) { mb.started = true; Message(mb, "Start"); }
            });
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !c.go.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
                try { c.EngineTick(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
            // FixedUpdate runs exactly once per frame here, whatever the frame length, while Unity
            // runs it zero or more times per frame to keep a fixed timestep.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update", mb =>
            {
                if (!mb.started) { mb.started = true; Message(mb, "Start"); }
            });
            RunRoutines(false);
            Each("LateUpdate");
            RunRoutines(true);
            foreach ((Object o, float at) d in destroyQueue.ToArray())
            {
                if (d.at > Time.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.o);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool endOfFrame, done;
        internal Coroutine waitOn;
        internal int yieldFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool finished;
        public bool isDone => finished;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete()
        {
            finished = true;
            progress = 1f;
        }
    }
}
