// Stand-in for Unity's GameObject (UnityEngine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, hidden, keep;
        readonly Transform t;
        public Transform transform => t;
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            t = new Transform();
            t.go = this;
            comps.Add(t);
            Loop.objects.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy
        {
            get
            {
                Transform p = t.parent;
                return self && !hidden && (p == null || p.gameObject.activeInHierarchy);
            }
        }
        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            self = value;
            Loop.Reconcile(this);
        }
        /// <summary>
        /// Unity reports an error for a tag that is not defined; here any string is just compared.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
            {
                // Only the first two required types are added; Unity's RequireComponent also
                // carries a third.
                foreach (Type r in new[] { rc.m_Type0, rc.m_Type1 })
                    if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            }
            Component c = Attach(type);
            if (c is MonoBehaviour mb) Loop.Reconcile(mb);
            return c;
        }
        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Loop.components.Add(c);
            return c;
        }

        static bool Is(Component c, Type type) => !c.destroyed && type.IsInstanceOfType(c);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (Is(c, type)) return c;
            return null;
        }
        public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));
        public Component[] GetComponents(Type type) => comps.FindAll(c => Is(c, type)).ToArray();
        static T[] Cast<T>(Component[] a) => Array.ConvertAll(a, c => (T)(object)c);

        internal void Walk(Action<GameObject> f)
        {
            f(this);
            foreach (Transform c in t.children.ToArray()) c.gameObject.Walk(f);
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> r = new List<Component>();
            Walk(g =>
            {
                if (includeInactive || g.activeInHierarchy) foreach (Component c in g.comps) if (Is(c, type)) r.Add(c);
            });
            return r.ToArray();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component[] a = GetComponentsInChildren(type, includeInactive);
            return a.Length > 0 ? a[0] : null;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> r = new List<Component>();
            for (Transform p = t; p != null; p = p.parent)
                if (includeInactive || p.gameObject.activeInHierarchy) foreach (Component c in p.gameObject.comps) if (Is(c, type)) r.Add(c);
            return r.ToArray();
        }
        public Component GetComponentInParent(Type type)
        {
            Component[] a = GetComponentsInParent(type);
            return a.Length > 0 ? a[0] : null;
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        bool Send(string methodName, object value)
        {
            bool any = false;
            if (!activeInHierarchy) return false;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Loop.Find(mb.GetType(), methodName, value) != null)
                {
                    any = true;
                    Loop.Call(mb, methodName, value);
                }
            return any;
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject g in Loop.objects.ToArray()) if (!g.destroyed && g.t.parent == null && !g.hidden) yield return g;
        }
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                foreach (GameObject r in Roots())
                {
                    if (r.name != parts[0] || !r.activeInHierarchy) continue;
                    Transform f = parts.Length > 1 ? r.t.Find(parts[1]) : r.t;
                    if (f != null && f.gameObject.activeInHierarchy) return f.gameObject;
                }
                return null;
            }
            foreach (GameObject g in Loop.objects.ToArray()) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
        /// <summary>
        /// Unity throws for a tag that is not defined; this stub returns an empty array instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Loop.objects.FindAll(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
