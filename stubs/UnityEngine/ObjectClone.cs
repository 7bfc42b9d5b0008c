// Stand-in for Unity's Instantiate: deep copy of a hierarchy, its components and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        internal static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)original.ShallowCopy();
                copy.destroyed = false;
                Dictionary<object, object> m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                CopyFields(original, copy, m, false);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = Shell(src, null, map, pairs);
            foreach ((Component a, Component b) in pairs) CopyFields(a, b, map);
            root.name = src.name + "(Clone)";
            Transform t = root.transform;
            t.position = src.transform.position;
            t.rotation = src.transform.rotation;
            root.hidden = false;
            Loop.Reconcile(root);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject g = new GameObject(src.name, true) { hidden = parent == null };
            g.self = src.activeSelf;
            g.layer = src.layer;
            g.tag = src.tag;
            Transform st = src.transform, t = g.transform;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[src] = g;
            map[st] = t;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = g.Attach(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform ch in st.children) Shell(ch.gameObject, t, map, pairs);
            return g;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsValueType ? t.Namespace == "UnityEngine" || t.IsSerializable : t.IsSerializable && !t.IsAbstract && !t.IsGenericType;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, bool fresh = true)
        {
            for (Type t = src.GetType(); !core.Contains(t); t = t.BaseType)
            {
                bool game = t.Assembly != engine;
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if ((fresh && f.IsInitOnly) || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (game && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, Value(f.GetValue(src), map));
                }
            }
        }

        internal static object Value(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the clone, while Unity's serialization fills a null field
            // of a serializable class type with a new instance.
            if (v == null || v is string || v is ValueType) return v;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) n.Add(Value(o, map));
                return n;
            }
            if (t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                object n = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                // Objects reached through fields keep shared references shared here, since each
                // one is recorded once in the map; Unity's default serialization gives every field
                // its own copy unless the field uses SerializeReference.
                map[v] = n;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(All))
                        if (!f.IsLiteral) f.SetValue(n, typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : Value(f.GetValue(v), map));
                return n;
            }
            if (v is ICollection)
            {
                foreach (Type i in t.GetInterfaces())
                {
                    ConstructorInfo c = t.GetConstructor(new[] { i });
                    if (c != null && i.IsGenericType) return c.Invoke(new[] { v });
                }
            }
            return v;
        }
    }
}
