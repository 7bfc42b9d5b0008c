// Stand-in for Unity's Animator and its controller types (UnityEngine): one layer of named states with time, transitions and parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { UnscaledTime = 2 }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> _clips = new List<AnimationClip>();
    }

    public class AnimationClipPair
    {
        public AnimationClip originalClip;
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController
        {
            set
            {
                _clips.Clear();
                if (value != null)
                {
                    _clips.AddRange(value._clips);
                }
            }
        }

        public AnimationClipPair[] clips
        {
            get { return _clips.ConvertAll(c => new AnimationClipPair { originalClip = c }).ToArray(); }
        }
    }

    public struct AnimatorStateInfo
    {
        internal float _time, _length;
        internal bool _loop;
        internal int _hash;
        public int fullPathHash { get { return _hash; } }
        public float normalizedTime { get { return _length > 0f ? _time / _length : 0f; } }
        public float length { get { return _length; } }
        public bool loop { get { return _loop; } }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        // Blank art: the controller's states named by a layout as "Name[:seconds][:loop]"; the first is the default state.
        [SerializeField] string[] states = null;
        [System.NonSerialized] RuntimeAnimatorController _controller;
        [System.NonSerialized] AnimationClip _current;
        float _time, _transition;
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (_controller == null)
                {
                    _controller = new RuntimeAnimatorController();
                    if (states != null)
                    {
                        foreach (string s in states)
                        {
                            _controller._clips.Add(AnimationClip.Parse(s));
                        }
                    }
                    _current = _controller._clips.Count > 0 ? _controller._clips[0] : null;
                }
                return _controller;
            }
        }

        /// <summary>
        /// Always zero in this stub; Unity reports how far root motion moved the avatar in the last
        /// evaluation.
        /// </summary>
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Vector3 bodyPosition { get { return transform.position; } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (_current == null)
            {
                return new AnimatorStateInfo();
            }
            // The layer index is ignored. The hash is the string hash of the bare state name,
            // unlike Unity's fullPathHash, which hashes the layer-qualified path.
            return new AnimatorStateInfo { _time = _time, _length = _current.length, _loop = _current.wrapMode == WrapMode.Loop, _hash = _current.name.GetHashCode() };
        }

        public bool IsInTransition(int layerIndex)
        {
            return _transition > 0f;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip clip = runtimeAnimatorController._clips.Find(c => c.name == stateName);
            if (clip == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            _current = clip;
            _time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * clip.length;
            _transition = 0f;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            AnimationClip clip = runtimeAnimatorController._clips.Find(c => c.name.GetHashCode() == stateNameHash);
            if (clip != null)
            {
                Play(clip.name, layer, normalizedTime);
            }
        }

        // Advances the current state by the given seconds at once, as a manual update does.
        public void Update(float deltaTime)
        {
            _time += deltaTime * speed;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTime)
        {
            float from = _current != null ? _current.length : 0f;
            // The state switches at once and only IsInTransition reflects the blend. In Unity, the
            // source state stays current until the transition ends.
            Play(stateName, layer, normalizedTime);
            _transition = normalizedTransitionDuration * from;
        }

        /// <summary>
        /// Parameters are only stored here, and no transition reads them, unlike an Animator
        /// Controller in Unity.
        /// </summary>
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public void SetBool(string name, bool value) { _bools[name] = value; }

        protected internal override void EngineTick(float deltaTime)
        {
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime) * speed;
            if (runtimeAnimatorController != null && _current != null)
            {
                _time += dt;
            }
            _transition = Mathf.Max(0f, _transition - dt);
        }
    }
}
