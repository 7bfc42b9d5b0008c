// Stand-in for Unity's Physics (UnityEngine): overlap events each frame, IgnoreCollision and Raycast on the live colliders.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics
    {
        /// <summary>
        /// Fixed in this stub, while Unity's Physics.gravity is a public property that scripts can
        /// set.
        /// </summary>
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }

        static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>(new PairComparer());
        static Dictionary<(Collider, Collider), bool> _touching = new Dictionary<(Collider, Collider), bool>(new PairComparer());

        static Physics()
        {
            EngineHost.Reseted += () =>
            {
                _ignored.Clear();
                _touching.Clear();
                AudioListener.volume = 1f;
                AudioListener.pause = false;
            };
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                _ignored.Add((collider1, collider2));
            }
            else
            {
                _ignored.Remove((collider1, collider2));
            }
        }

        internal static bool Ignored(Collider a, Collider b)
        {
            return _ignored.Count > 0 && _ignored.Contains((a, b));
        }

        internal static bool IsLive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        internal static List<Collider> Live()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (IsLive(c))
                {
                    list.Add(c);
                }
            }
            return list;
        }

        static partial void StepFrame()
        {
            List<Collider> live = Live();
            Bounds[] box = live.ConvertAll(c => c.bounds).ToArray();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>(new PairComparer());
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (box[i].Intersects(box[j]) && Reports(a, b, trigger) && !Ignored(a, b) && Overlap(a, b))
                    {
                        now[(a, b)] = trigger;
                    }
                }
            }
            foreach (KeyValuePair<(Collider, Collider), bool> p in now)
            {
                bool was = _touching.ContainsKey(p.Key);
                Send(p.Key.Item1, p.Key.Item2, p.Value, was ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<(Collider, Collider), bool> p in _touching)
            {
                if (!now.ContainsKey(p.Key))
                {
                    Send(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
                }
            }
            _touching = now;
        }

        // As in Unity: a trigger pair needs a rigidbody or character controller on one side, a solid pair a moving (non-kinematic) body.
        static bool Reports(Collider a, Collider b, bool trigger)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions) || (ra != null && ra == rb))
            {
                return false;
            }
            if (trigger)
            {
                return ra != null || rb != null || a is CharacterController || b is CharacterController;
            }
            return (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider to, Collider other, bool trigger, string phase)
        {
            if ((object)to == null || to == null || other == null && phase != "Exit")
            {
                return;
            }
            // Only the other collider is set on the Collision here, while Unity also fills in
            // contact points and relative velocity.
            object arg = trigger ? (object)other : new Collision { collider = other };
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
            to.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject)
            {
                body.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            // Rays are capped at 100000 units, so a farther collider is missed, while Unity's
            // default distance is unlimited.
            float range = Mathf.Min(maxDistance, 1e5f);
            Vector3 d = ray.direction.normalized;
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t;
                if (RayEntry(c, ray.origin, d, range, out t) && t < best)
                {
                    best = t;
                    hitInfo.collider = c;
                    hitInfo.distance = t;
                    hitInfo.point = ray.origin + d * t;
                    hitInfo.normal = (hitInfo.point - Closest(c, hitInfo.point - d * 1e-3f)).normalized;
                }
            }
            return hitInfo.collider != null;
        }

        // Distance from a point to a collider's solid (0 inside), and the nearest point of the solid.
        static Vector3 Closest(Collider c, Vector3 p)
        {
            if (c.IsBox)
            {
                Vector3 ctr, h;
                Quaternion q;
                c.Box(out ctr, out q, out h);
                return ClosestOnBox(ctr, q, h, p);
            }
            Vector3 a, b;
            float r;
            c.Capsule(out a, out b, out r);
            Vector3 s = ClosestOnSegment(a, b, p);
            Vector3 off = p - s;
            return off.magnitude <= r ? p : s + off.normalized * r;
        }

        static float Dist(Collider c, Vector3 p)
        {
            return (p - Closest(c, p)).magnitude;
        }

        // The distance to a convex solid is convex along a ray: find its minimum, then bisect for the entry point.
        static bool RayEntry(Collider c, Vector3 o, Vector3 d, float range, out float t)
        {
            float lo = 0f, hi = range;
            for (int i = 0; i < 120; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (Dist(c, o + d * m1) <= Dist(c, o + d * m2))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            t = (lo + hi) * 0.5f;
            if (Dist(c, o + d * t) > 1e-4f)
            {
                return false;
            }
            float a = 0f, b = t;
            // A ray that starts inside a collider reports a hit at distance 0 here, while Unity's
            // Raycast does not detect colliders that contain the ray origin.
            if (Dist(c, o) <= 1e-4f)
            {
                t = 0f;
                return true;
            }
            for (int i = 0; i < 60; i++)
            {
                float m = (a + b) * 0.5f;
                if (Dist(c, o + d * m) <= 1e-4f)
                {
                    b = m;
                }
                else
                {
                    a = m;
                }
            }
            t = b;
            return true;
        }

        static Vector3 ClosestOnBox(Vector3 c, Quaternion q, Vector3 h, Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(q) * (p - c);
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return c + q * l;
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = Vector3.Dot(ab, ab);
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a < 1e-12f && e < 1e-12f)
            {
                s = t = 0f;
            }
            else if (a < 1e-12f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        // The segment point nearest to the box (ternary search on a convex function) and the box point nearest to it.
        static void SegmentBox(Vector3 a, Vector3 b, Vector3 c, Quaternion q, Vector3 h, out Vector3 onSeg, out Vector3 onBox)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 50; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                Vector3 x1 = Vector3.Lerp(a, b, m1), x2 = Vector3.Lerp(a, b, m2);
                if ((x1 - ClosestOnBox(c, q, h, x1)).sqrMagnitude <= (x2 - ClosestOnBox(c, q, h, x2)).sqrMagnitude)
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            onSeg = Vector3.Lerp(a, b, (lo + hi) * 0.5f);
            onBox = ClosestOnBox(c, q, h, onSeg);
        }

        static bool BoxBox(Vector3 ca, Quaternion qa, Vector3 ha, Vector3 cb, Quaternion qb, Vector3 hb)
        {
            Vector3[] ua = { qa * Vector3.right, qa * Vector3.up, qa * Vector3.forward };
            Vector3[] ub = { qb * Vector3.right, qb * Vector3.up, qb * Vector3.forward };
            List<Vector3> axes = new List<Vector3>(ua);
            axes.AddRange(ub);
            foreach (Vector3 x in ua)
            {
                foreach (Vector3 y in ub)
                {
                    Vector3 n = Vector3.Cross(x, y);
                    if (n.sqrMagnitude > 1e-8f)
                    {
                        axes.Add(n.normalized);
                    }
                }
            }
            Vector3 t = cb - ca;
            foreach (Vector3 ax in axes)
            {
                float ra = ha.x * Mathf.Abs(Vector3.Dot(ua[0], ax)) + ha.y * Mathf.Abs(Vector3.Dot(ua[1], ax)) + ha.z * Mathf.Abs(Vector3.Dot(ua[2], ax));
                float rb = hb.x * Mathf.Abs(Vector3.Dot(ub[0], ax)) + hb.y * Mathf.Abs(Vector3.Dot(ub[1], ax)) + hb.z * Mathf.Abs(Vector3.Dot(ub[2], ax));
                if (Mathf.Abs(Vector3.Dot(t, ax)) > ra + rb)
                {
                    return false;
                }
            }
            return true;
        }

        internal static bool Overlap(Collider x, Collider y)
        {
            if (x.IsBox && y.IsBox)
            {
                Vector3 ca, ha, cb, hb;
                Quaternion qa, qb;
                x.Box(out ca, out qa, out ha);
                y.Box(out cb, out qb, out hb);
                return BoxBox(ca, qa, ha, cb, qb, hb);
            }
            Vector3 n;
            return Penetration(x.IsBox ? y : x, x.IsBox ? x : y, out n) >= 0f;
        }

        // For a capsule-shaped collider against another collider: how deep they overlap (negative: apart) and the direction that pushes the capsule out.
        internal static float Penetration(Collider capsule, Collider other, out Vector3 normal)
        {
            Vector3 a, b, p, o;
            float r, ro = 0f;
            capsule.Capsule(out a, out b, out r);
            Vector3 bc = Vector3.zero, bh = Vector3.zero;
            Quaternion bq = Quaternion.identity;
            if (other.IsBox)
            {
                other.Box(out bc, out bq, out bh);
                SegmentBox(a, b, bc, bq, bh, out p, out o);
            }
            else
            {
                Vector3 a2, b2;
                other.Capsule(out a2, out b2, out ro);
                SegmentSegment(a, b, a2, b2, out p, out o);
            }
            Vector3 d = p - o;
            float dist = d.magnitude;
            if (dist > 1e-5f)
            {
                normal = d / dist;
                return r + ro - dist;
            }
            if (!other.IsBox)
            {
                normal = Vector3.up;
                return r + ro;
            }
            // The capsule's core is inside the box: leave through the nearest face.
            Vector3 l = Quaternion.Inverse(bq) * (p - bc);
            Vector3 gap = new Vector3(bh.x - Mathf.Abs(l.x), bh.y - Mathf.Abs(l.y), bh.z - Mathf.Abs(l.z));
            Vector3 axis;
            float depth;
            if (gap.x <= gap.y && gap.x <= gap.z)
            {
                axis = Vector3.right * (l.x < 0f ? -1f : 1f);
                depth = gap.x;
            }
            else if (gap.y <= gap.z)
            {
                axis = Vector3.up * (l.y < 0f ? -1f : 1f);
                depth = gap.y;
            }
            else
            {
                axis = Vector3.forward * (l.z < 0f ? -1f : 1f);
                depth = gap.z;
            }
            normal = bq * axis;
            return depth + r;
        }
    }
}
