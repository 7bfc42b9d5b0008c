// Stand-in for Unity's colliders, Rigidbody and CharacterController (UnityEngine): shapes in world space from the transforms.
namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedBelow = 4 }

    public abstract class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public Bounds bounds
        {
            get
            {
                if (IsBox)
                {
                    Vector3 c, h;
                    Quaternion q;
                    Box(out c, out q, out h);
                    Vector3 x = q * new Vector3(h.x, 0f, 0f), y = q * new Vector3(0f, h.y, 0f), z = q * new Vector3(0f, 0f, h.z);
                    Vector3 e = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
                    return new Bounds(c, e * 2f);
                }
                Vector3 a, b;
                float r;
                Capsule(out a, out b, out r);
                Bounds bb = new Bounds((a + b) * 0.5f, new Vector3(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y), Mathf.Abs(a.z - b.z)));
                bb.Expand(r * 2f);
                return bb;
            }
        }

        // A capsule is a segment a-b with radius r (a sphere when a == b); a box is centre c, rotation q, half extents h.
        internal virtual bool IsBox { get { return false; } }
        internal virtual void Capsule(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0f; }
        internal virtual void Box(out Vector3 c, out Quaternion q, out Vector3 h) { c = transform.position; q = Quaternion.identity; h = Vector3.zero; }

        internal Vector3 WorldCenter(Vector3 center) { return transform.TransformPoint(center); }

        internal static float MaxAbs(float x, float y) { return Mathf.Max(Mathf.Abs(x), Mathf.Abs(y)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override bool IsBox { get { return true; } }
        internal override void Box(out Vector3 c, out Quaternion q, out Vector3 h)
        {
            Vector3 s = transform.lossyScale;
            c = WorldCenter(center);
            q = transform.rotation;
            h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override void Capsule(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            a = b = WorldCenter(center);
            r = Mathf.Abs(radius) * MaxAbs(MaxAbs(s.x, s.y), s.z);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override void Capsule(out Vector3 a, out Vector3 b, out float r)
        {
            MakeCapsule(this, center, radius, height, direction, out a, out b, out r);
        }

        internal static void MakeCapsule(Collider col, Vector3 center, float radius, float height, int dir, out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = col.transform.lossyScale;
            float along = dir == 0 ? s.x : dir == 2 ? s.z : s.y;
            r = Mathf.Abs(radius) * (dir == 0 ? MaxAbs(s.y, s.z) : dir == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z));
            float half = Mathf.Max(0f, Mathf.Abs(height * along) * 0.5f - r);
            Vector3 axis = col.transform.rotation * (dir == 0 ? Vector3.right : dir == 2 ? Vector3.forward : Vector3.up);
            Vector3 c = col.WorldCenter(center);
            a = c - axis * half;
            b = c + axis * half;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;

        internal override void Capsule(out Vector3 a, out Vector3 b, out float r)
        {
            CapsuleCollider.MakeCapsule(this, center, radius, height, 1, out a, out b, out r);
        }

        // Moves the transform, then pushes the capsule out of every solid collider it overlaps.
        public CollisionFlags Move(Vector3 motion)
        {
            // Unlike Unity, the motion is not swept, so a large step can pass through thin
            // colliders, and slopeLimit and stepOffset are never used. Each overlap is resolved
            // once, in collider order, so a later push can reopen an earlier overlap.
            transform.position += motion;
            CollisionFlags flags = CollisionFlags.None;
            if (enabled && gameObject.activeInHierarchy)
            {
                foreach (Collider other in Physics.Live())
                {
                    if (other == this || other.isTrigger || Physics.Ignored(this, other))
                    {
                        continue;
                    }
                    Vector3 n;
                    float depth = Physics.Penetration(this, other, out n);
                    if (depth <= 0f)
                    {
                        continue;
                    }
                    transform.position += n * depth;
                    flags |= n.y > 0.5f ? CollisionFlags.Below : n.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
                }
            }
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        Vector3 _force;

        public Vector3 position { get { return transform.position; } }

        // Asleep once its mass-normalised kinetic energy is under Unity's default threshold and no force waits.
        public bool IsSleeping()
        {
            // Unity puts a body to sleep only after it has stayed under the threshold for a while;
            // here it counts as asleep on the first such frame.
            return _force == Vector3.zero && 0.5f * (velocity.sqrMagnitude + angularVelocity.sqrMagnitude) < 0.005f;
        }

        public void AddForce(Vector3 force)
        {
            _force += force;
        }

        /// <summary>
        /// No contact handling here: the body moves by its velocity through every collider and
        /// detectCollisions is never read. Unity resolves collisions for a non-kinematic Rigidbody.
        /// </summary>
        protected internal override void EngineTick(float deltaTime)
        {
            if (isKinematic)
            {
                _force = Vector3.zero;
                return;
            }
            velocity += (_force / Mathf.Max(mass, 1e-6f) + (useGravity ? Physics.gravity : Vector3.zero)) * deltaTime;
            velocity *= Mathf.Clamp01(1f - drag * deltaTime);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * deltaTime);
            _force = Vector3.zero;
            transform.position += velocity * deltaTime;
            if (angularVelocity != Vector3.zero)
            {
                transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * deltaTime)) * transform.rotation;
            }
        }
    }

    public class CharacterJoint : Component
    {
        public bool enableProjection;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }
}
