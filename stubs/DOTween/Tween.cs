// Stand-in for DOTween's Tween, Tweener, Sequence and their setting extensions (DG.Tweening).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens advance through Goto, which replays each passed loop from its end back to its start.
    /// Every loop therefore restarts, and there is no LoopType choice as in DOTween. Sequence
    /// offers only Append and Join, with no Insert, Prepend, interval or callback calls.
    /// </summary>
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, autoKill = DOTween.defaultAutoKill, started, playing = true, active = true, completed;
        internal Sequence parent;
        internal TweenCallback onComplete, onKill;

        internal float FullDuration { get { return (loops < 0) ? float.PositiveInfinity : duration * loops; } }

        internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        internal virtual void Startup() { }

        internal abstract void Render(float loopPosition);

        int LoopIndex(float p)
        {
            if (duration <= 0f) return 0;
            return (p >= FullDuration) ? loops - 1 : (int)(p / duration);
        }

        internal void Goto(float p)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            if (p > full) p = full;
            int from = LoopIndex(position), to = LoopIndex(p);
            for (; from < to; from++)
            {
                Render(duration);
                Render(0f);
            }
            position = p;
            Render(Math.Max(0f, p - to * duration));
            if (p >= full)
            {
                if (!completed)
                {
                    completed = true;
                    if (parent == null) playing = false;
                    onComplete?.Invoke();
                }
            }
            else
            {
                completed = false;
            }
        }

        internal void Tick(float dt)
        {
            if (!active || !playing) return;
            if (TargetGone)
            {
                KillTween();
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(position + dt);
            if (completed && autoKill) KillTween();
        }

        internal void KillTween(bool complete = false)
        {
            if (!active || parent != null) return;
            if (complete && loops >= 0 && !completed) Goto(FullDuration);
            active = false;
            playing = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }

        /// <summary>
        /// Takes no changeDelayTo argument, unlike DOTween's Restart.
        /// </summary>
        public void Restart(bool includeDelay = true)
        {
            if (!active || parent != null) return;
            if (started) Goto(0f);
            position = 0f;
            completed = false;
            elapsedDelay = includeDelay ? 0f : delay;
            playing = true;
        }

        /// <summary>
        /// Returns nothing here, so it can't be chained, unlike DOTween's Pause, which returns the
        /// tween. Play below differs in the same way.
        /// </summary>
        public void Pause()
        {
            playing = false;
        }

        public void Play()
        {
            if (active && !completed) playing = true;
        }

        public bool IsActive()
        {
            return active;
        }

        public bool IsPlaying()
        {
            return active && playing;
        }

        public float Elapsed(bool includeLoops = true)
        {
            return includeLoops ? position : position - LoopIndex(position) * duration;
        }
    }

    public class Tweener : Tween
    {
        Action startup;
        Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (!TargetGone) startup();
        }

        internal override void Render(float loopPosition)
        {
            if (TargetGone) return;
            apply((duration <= 0f || loopPosition >= duration) ? 1f : DOTween.Evaluate(ease, loopPosition / duration));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _items = new List<Tween>();
        readonly List<float> _starts = new List<float>();
        float _lastInsert, _rendered;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(_lastInsert, t);
        }

        Sequence Insert(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return this;
            DOTween.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            _lastInsert = at;
            _items.Add(t);
            _starts.Add(at + t.delay);
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
            return this;
        }

        internal override void Render(float loopPosition)
        {
            float q = (duration <= 0f || loopPosition >= duration) ? loopPosition : DOTween.Evaluate(ease, loopPosition / duration) * duration;
            bool back = q < _rendered;
            _rendered = q;
            int n = _items.Count;
            for (int i = 0; i < n; i++)
            {
                int k = back ? n - 1 - i : i;
                Tween t = _items[k];
                float local = (q >= duration) ? t.FullDuration : Math.Clamp(q - _starts[k], 0f, t.FullDuration);
                if ((t.started || q >= _starts[k]) && (!t.started || local != t.position)) t.Goto(local);
            }
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.KillTween(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = (loops == 0) ? 1 : loops;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }
}
