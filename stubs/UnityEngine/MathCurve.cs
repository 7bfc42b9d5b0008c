// Stand-in for Unity's AnimationCurve and Keyframe (UnityEngine): Hermite curve evaluation.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        List<Keyframe> k = new List<Keyframe>();
        /// <summary>
        /// This property is read-only here; Unity's keys property also has a setter that replaces
        /// all keys.
        /// </summary>
        public Keyframe[] keys { get => k.ToArray(); }
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < k.Count && k[i].time < key.time) i++;
            if (i < k.Count && k[i].time == key.time) return -1;
            k.Insert(i, key);
            return i;
        }
        public float Evaluate(float t)
        {
            if (k.Count == 0) return 0f;
            if (t <= k[0].time) return k[0].value;
            if (t >= k[k.Count - 1].time) return k[k.Count - 1].value;
            int i = 1;
            while (k[i].time < t) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }
}
