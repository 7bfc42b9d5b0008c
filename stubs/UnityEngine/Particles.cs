// Stand-in for Unity's particles and trails (UnityEngine): ParticleSystem plays for its duration unless looping; legacy emitters keep their flags; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public float startLifetime = 5f;
        float _time;
        bool _playing = true;

        public void Play(bool withChildren)
        {
            _playing = true;
            ForChildren(withChildren, p => p._playing = true);
        }

        /// <summary>
        /// Stops only this system, while Unity's Stop() also stops child systems by default.
        /// </summary>
        public void Stop()
        {
            _playing = false;
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            Advance(t, restart);
            ForChildren(withChildren, p => p.Advance(t, restart));
            _playing = false;
            ForChildren(withChildren, p => p._playing = false);
        }

        void ForChildren(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (p != this)
                    {
                        act(p);
                    }
                }
            }
        }

        void Advance(float t, bool restart)
        {
            _time = (restart ? 0f : _time) + t;
            if (_time >= duration)
            {
                if (loop && duration > 0f)
                {
                    _time %= duration;
                }
                else
                {
                    _time = duration;
                    _playing = false;
                }
            }
        }

        protected internal override void EngineTick(float deltaTime)
        {
            if (_playing)
            {
                Advance(deltaTime, false);
            }
        }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public float maxEnergy = 3f;

        /// <summary>
        /// Does nothing in this stub, while Unity's legacy emitter advanced its particles by the
        /// given time.
        /// </summary>
        public void Simulate(float deltaTime)
        {
        }
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }
}
