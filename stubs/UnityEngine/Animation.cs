// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip (UnityEngine): states advance in time, fade their weights, stop or loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { PlayNow = 2 }

    public class AnimationClip : Object
    {
        internal float _length = 1f;
        public float length { get { return _length; } }
        public WrapMode wrapMode;

        // Blank art: a clip named by a layout as "Name[:seconds][:loop]" (1 s by default).
        internal static AnimationClip Parse(string spec)
        {
            string[] p = spec.Split(':');
            AnimationClip clip = new AnimationClip { name = p[0].Trim() };
            for (int i = 1; i < p.Length; i++)
            {
                float f;
                if (p[i].Trim() == "loop")
                {
                    clip.wrapMode = WrapMode.Loop;
                }
                else if (float.TryParse(p[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
                {
                    clip._length = f;
                }
            }
            return clip;
        }
    }

    [System.Serializable]
    public class AnimationState
    {
        internal Animation owner;
        internal float targetWeight = 1f, fadeSpeed;
        internal bool stopAtZero, queuedClone;
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public float weight;
        public bool enabled;
        public int layer;
        WrapMode _wrap;
        public WrapMode wrapMode
        {
            get { return _wrap != WrapMode.Default ? _wrap : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip.wrapMode; }
            set { _wrap = value; }
        }
        public float length { get { return clip.length; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal void Stop()
        {
            enabled = false;
            time = 0f;
            weight = 0f;
            fadeSpeed = 0f;
        }

        /// <summary>
        /// Clips carry no curves, so advancing a state only moves its time and weight and never
        /// poses the object, unlike Unity.
        /// </summary>
        internal void Advance(float dt)
        {
            if (fadeSpeed > 0f)
            {
                weight = Mathf.MoveTowards(weight, targetWeight, fadeSpeed * dt);
                if (weight == targetWeight)
                {
                    fadeSpeed = 0f;
                    if (stopAtZero && weight == 0f)
                    {
                        Stop();
                        return;
                    }
                }
            }
            time += dt * speed;
            WrapMode w = wrapMode;
            if (w == WrapMode.Loop || w == WrapMode.PingPong)
            {
                return;
            }
            if (w == WrapMode.ClampForever)
            {
                time = Mathf.Clamp(time, 0f, length);
            }
            else if (time >= length || time < 0f || (speed < 0f && time == 0f))
            {
                Stop();
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public WrapMode wrapMode;
        public bool playAutomatically = true;
        public AnimationClip clip;
        [SerializeField] string[] clips = null;
        List<AnimationState> _states;
        [System.NonSerialized] bool _started;

        List<AnimationState> States
        {
            get
            {
                if (_states == null)
                {
                    _states = new List<AnimationState>();
                    if (clips != null)
                    {
                        foreach (string spec in clips)
                        {
                            AddClip(AnimationClip.Parse(spec), null);
                        }
                    }
                    if (clip != null && this[clip.name] == null)
                    {
                        AddClip(clip, clip.name);
                    }
                    if (clip == null && _states.Count > 0)
                    {
                        clip = _states[0].clip;
                    }
                }
                return _states;
            }
        }

        public AnimationState this[string name]
        {
            get { return States.Find(s => s.name == name); }
        }

        public bool isPlaying { get { return States.Exists(s => s.enabled); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            States.RemoveAll(s => s.name == (newName ?? clip.name));
            _states.Add(new AnimationState { owner = this, clip = clip, name = newName ?? clip.name });
        }

        public IEnumerator GetEnumerator()
        {
            return States.ToArray().GetEnumerator();
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            if (st == null)
            {
                return false;
            }
            foreach (AnimationState s in States)
            {
                if (s != st && s.layer == st.layer)
                {
                    s.Stop();
                }
            }
            Start(st, 1f, 0f, false);
            return true;
        }

        static void Start(AnimationState st, float target, float fade, bool stopAtZero)
        {
            st.enabled = true;
            st.targetWeight = target;
            st.stopAtZero = stopAtZero;
            if (fade <= 0f)
            {
                st.weight = target;
                st.fadeSpeed = 0f;
            }
            else
            {
                st.fadeSpeed = Mathf.Abs(target - st.weight) / fade;
            }
        }

        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState st = this[animation];
            if (st == null)
            {
                return;
            }
            foreach (AnimationState s in States)
            {
                if (s != st && s.layer == st.layer && s.enabled)
                {
                    Start(s, 0f, fadeLength, true);
                }
            }
            Start(st, 1f, fadeLength, false);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            AnimationState src = this[animation];
            if (src == null)
            {
                return null;
            }
            // The queue argument is ignored and the clone always starts fading in at once, which
            // matches only PlayNow in Unity. CompleteOthers, where Unity waits for the other
            // states to finish, is not offered.
            AnimationState copy = new AnimationState { owner = this, clip = src.clip, name = animation + " - Queued Clone", layer = src.layer, speed = src.speed, queuedClone = true };
            copy.wrapMode = src.wrapMode;
            States.Add(copy);
            foreach (AnimationState s in States)
            {
                if (s != copy && s.layer == copy.layer && s.enabled)
                {
                    Start(s, 0f, fadeLength, true);
                }
            }
            Start(copy, 1f, fadeLength, false);
            return copy;
        }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState st = this[animation];
            if (st != null)
            {
                Start(st, targetWeight, fadeLength, false);
            }
        }

        public void Rewind()
        {
            States.ForEach(s => s.time = 0f);
        }

        /// <summary>
        /// Does nothing in this stub. In Unity, Sample applies every enabled state's current time
        /// and weight to the animated objects at once.
        /// </summary>
        public void Sample()
        {
        }

        protected internal override void EngineTick(float deltaTime)
        {
            if (!_started)
            {
                _started = true;
                if (playAutomatically && !isPlaying)
                {
                    Play();
                }
            }
            foreach (AnimationState s in States.ToArray())
            {
                if (s.enabled)
                {
                    s.Advance(deltaTime);
                    if (!s.enabled && s.queuedClone)
                    {
                        _states.Remove(s);
                    }
                }
            }
        }
    }
}
