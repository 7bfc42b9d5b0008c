// Stand-in for Unity's Transform (UnityEngine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform par;
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value.normalized; }
        public Vector3 localScale { get => ls; set => ls = value; }
        /// <summary>
        /// Only a setter here; Unity's localEulerAngles can also be read.
        /// </summary>
        public Vector3 localEulerAngles { set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => par != null ? par.TransformPoint(lp) : lp; set => lp = par != null ? par.InverseTransformPoint(value) : value; }
        public Quaternion rotation { get => par != null ? par.rotation * lr : lr; set => localRotation = par != null ? Quaternion.Inverse(par.rotation) * value : value; }
        /// <summary>
        /// No setter here, unlike Unity's eulerAngles.
        /// </summary>
        public Vector3 eulerAngles { get => rotation.eulerAngles; }
        public Vector3 lossyScale => par != null ? Vector3.Scale(par.lossyScale, ls) : ls;
        /// <summary>
        /// No setter here, unlike Unity's forward, which can be assigned.
        /// </summary>
        public Vector3 forward { get => rotation * Vector3.forward; }

        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root { get { Transform r = this; while (r.par != null) r = r.par; return r; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par) return;
            Vector3 wp = position, sc = lossyScale;
            Quaternion wr = rotation;
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                if (p != null) { Vector3 s = p.lossyScale; ls = new Vector3(Div(sc.x, s.x), Div(sc.y, s.y), Div(sc.z, s.z)); }
                else ls = sc;
            }
            if (!destroyed) Loop.Reconcile(go);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;
        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray()) c.SetParent(null);
        }
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
        public Transform FindChild(string n) => Find(n);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lr * Vector3.Scale(ls, p) + lp;
            return par != null ? par.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = par != null ? par.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }
}
