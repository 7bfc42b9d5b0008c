// Stand-in for Unity's audio (UnityEngine): AudioSource plays silently, staying isPlaying until its clip's length has passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float _length = 1f;
        public float length { get { return _length; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        float _time, _oneShot;
        bool _playing;

        public bool isPlaying { get { return _playing || _oneShot > 0f; } }
        /// <summary>
        /// Write-only in this stub; Unity's AudioSource.time can also be read.
        /// </summary>
        public float time { set { _time = value; } }

        public void Play()
        {
            _playing = clip != null;
            _time = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                _oneShot = Mathf.Max(_oneShot, clip.length);
            }
        }

        public void Stop()
        {
            _playing = false;
            _oneShot = 0f;
            _time = 0f;
        }

        protected internal override void EngineTick(float deltaTime)
        {
            float dt = deltaTime * Mathf.Abs(pitch);
            _oneShot = Mathf.Max(0f, _oneShot - dt);
            if (!_playing || clip == null || AudioListener.pause)
            {
                return;
            }
            _time += dt;
            if (_time >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    _time %= clip.length;
                }
                else
                {
                    _playing = false;
                    _time = 0f;
                }
            }
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
