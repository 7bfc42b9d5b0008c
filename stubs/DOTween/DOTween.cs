// Stand-in for DOTween's DOTween entry class, its eases and its per-frame runner (DG.Tweening).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Runs every tween from the Update of one [DOTween] object, stepping by scaled or unscaled
    /// delta time and never in LateUpdate or FixedUpdate. Ease and LogBehaviour hold only part of
    /// DOTween's values.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, OutSine, OutQuad, InCubic, OutCubic, OutQuart, InCirc, OutCirc, OutElastic, InBack, InBounce, OutBounce
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public class DOTween
    {
        public static bool defaultAutoKill = true;

        static DOTweenComponent _runner;

        static DOTween()
        {
            // DOTween has nothing like this: when EngineHost raises Reseted, the runner reference
            // is dropped, so the next Add builds a new [DOTween] object.
            EngineHost.Reseted += () => _runner = null;
        }

        /// <summary>
        /// All three arguments are ignored here, and a DOTween is returned, unlike DOTween, which
        /// applies these settings and returns its init settings interface.
        /// </summary>
        public static DOTween Init(bool? recycleAllByDefault, bool? useSafeMode, LogBehaviour? logBehaviour)
        {
            Runner();
            return new DOTween();
        }

        /// <summary>
        /// Both capacities are ignored in this stub, while DOTween uses them to size its tween
        /// pools.
        /// </summary>
        public DOTween SetCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            return this;
        }

        static DOTweenComponent Runner()
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }
            return _runner;
        }

        internal static void Add(Tween t)
        {
            Runner().tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            if (_runner != null) _runner.tweens.Remove(t);
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float s = 0f;
            return new Tweener(null, duration, () => s = getter(), f => setter((f == 1f) ? endValue : s + (endValue - s) * f));
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Vector(null, getter, setter, endValue, duration);
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            Color s = default;
            return new Tweener(null, duration, () => s = getter(), f => setter((f == 1f) ? endValue : s + (endValue - s) * f));
        }

        public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            Color s = default;
            return new Tweener(null, duration, () => s = getter(), f =>
            {
                Color c = getter();
                c.a = (f == 1f) ? endValue : s.a + (endValue - s.a) * f;
                setter(c);
            });
        }

        internal static Tweener Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 s = default;
            return new Tweener(target, duration, () => s = getter(), f => setter((f == 1f) ? endValue : s + (endValue - s) * f));
        }

        public static Tweener Punch(Func<Vector3> getter, Action<Vector3> setter, Vector3 direction, float duration, int vibrato, float elasticity)
        {
            Vector3 s = default;
            Tweener t = new Tweener(null, duration, () => s = getter(), f =>
            {
                float w = Mathf.Sin(f * Mathf.PI * Math.Max(2, (int)(vibrato * duration)));
                setter((f == 1f) ? s : s + direction * ((w < 0f ? w * elasticity : w) * (1f - f)));
            });
            t.ease = Ease.Linear;
            return t;
        }

        /// <summary>
        /// The randomness argument is ignored in this stub, while DOTween uses it to vary the shake
        /// direction.
        /// </summary>
        public static Tweener Shake(Func<Vector3> getter, Action<Vector3> setter, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 s = default;
            Vector3[] points = new Vector3[Math.Max(2, (int)(vibrato * duration)) + 1];
            Tweener t = new Tweener(null, duration, () =>
            {
                s = getter();
                int n = points.Length - 1;
                for (int i = 1; i < n; i++)
                {
                    points[i] = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * (fadeOut ? 1f - (float)i / n : 1f);
                }
            }, f =>
            {
                float p = f * (points.Length - 1);
                int i = Math.Min((int)p, points.Length - 2);
                setter((f == 1f) ? s : s + points[i] + (points[i + 1] - points[i]) * (p - i));
            });
            t.ease = Ease.Linear;
            return t;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static bool IsTweening(object targetOrId)
        {
            return _runner != null && _runner.tweens.Exists(t => t.target == targetOrId && t.active);
        }

        internal static int Kill(object target, bool complete)
        {
            if (_runner == null) return 0;
            List<Tween> found = _runner.tweens.FindAll(t => t.target == target);
            foreach (Tween t in found) t.KillTween(complete);
            return found.Count;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.OutQuart: t -= 1f; return 1f - t * t * t * t;
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
                case Ease.OutElastic: return (t <= 0f) ? 0f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                default: return t;
            }
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                // Errors are always caught and the tween killed, whatever useSafeMode was given to
                // Init, unlike DOTween, which does this only in safe mode.
                try
                {
                    t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween safe mode: tween killed after an error: " + e);
                    t.KillTween();
                }
            }
        }
    }
}
