/*
 * Implements the animation helper over Unity's legacy Animation component. Awake takes the
 * component's first state as the idle default. SetAnimation switches states either with Unity's
 * cross-fades or with a manual blend that ProcessBlending finishes frame by frame, moving weight
 * from the previous state to the new one. Update finds the end of the current clip by watching its
 * time go back between frames, or in reverse play go up or reach zero. The speed set through
 * SetAnimationSpeed is kept and applied to each state a later SetAnimation starts.
 */
using UnityEngine;

public class NsLegacyAnimationHelper : NsAnimationHelper
{
    /// <summary>
    /// What a manual cross-fade needs to finish: time left, the state being faded out and that
    /// state's wrap mode from before it was clamped.
    /// </summary>
    private struct BlendingInfo
    {
        public float blendingTime;
        public AnimationState prevState;
        public WrapMode prevWrapMode;

        /// <summary>
        /// Restores the saved wrap mode, undoing the ClampForever that PlayUsingBlending may set on
        /// the outgoing state.
        /// </summary>
        public void Reset()
        {
            blendingTime = 0.0f;
            if(null != prevState)
            {
                prevState.wrapMode = prevWrapMode;
            }
        }
    }

    public NsLegacyAnimationHelper() { }

    private Animation _animation;
    private AnimationState _currAnimInfo;
    /// <summary>
    /// The idle state from Awake, or after a same-clip replay the state the queued copy came from;
    /// SetAnimation blends out of it when it is set.
    /// </summary>
    private AnimationState _defaultCurrAnimInfo;
    /// <summary>
    /// Current state's time on the previous frame, compared in Update to spot the clip's end.
    /// </summary>
    private float _prevTime;
    private bool _isEndAnimation;
    private bool _isCurrentBackward;
    private float _speed;

    private BlendingInfo _blendingInfo;
    private float _fadeTime;

    void Awake()
    {
        _animation = GetComponent<Animation>();

        this._prevTime = 0.0f;
        _speed = 1.0f;
        this._isCurrentBackward = false;

        //Get current idle animation state
        System.Collections.IEnumerator state = this._animation.GetEnumerator();
        // The first state the component enumerates is taken as idle and set to play once.
        state.MoveNext();
        AnimationState aniState = (AnimationState)state.Current;

        aniState.wrapMode = WrapMode.Once;
        this._currAnimInfo = aniState;
        
        this._defaultCurrAnimInfo = this._currAnimInfo;

        _blendingInfo = new BlendingInfo();
        _blendingInfo.blendingTime = 0.0f;
        _blendingInfo.prevState = aniState;

        if (null == this._blendingInfo.prevState)
        {
            NsLog.Warning("[LegacyAnimationHelper] Cannot Get idle AnimationState!");
            return;
        }

        _blendingInfo.prevWrapMode = this._blendingInfo.prevState.wrapMode;
    }

    void Start()
    {

    }

    void Update()
    {
        // With no current state the idle default is restored and the clip reported as ended.
        if (null == this._currAnimInfo)
        {
            this._currAnimInfo = this._defaultCurrAnimInfo;

            this._isEndAnimation = true;
            return;
        }

        if (this._isCurrentBackward)
        {
            // Reverse play counts as ended once time grows again or hits zero; forward play once
            // time falls below last frame's, e.g. 0.95 then 0.02.
            this._isEndAnimation = (this._currAnimInfo.time > this._prevTime || this._currAnimInfo.time == 0.0f);
        }
        else
        {
            this._isEndAnimation = (this._currAnimInfo.time < this._prevTime);
        }

        this._prevTime = this._currAnimInfo.time;

        ProcessBlending();
    }

    public override bool SetAnimation(AnimationIndex index, float fadeTime, bool isPlayBackward = false)
    {
        return SetAnimation(index.ToString(), fadeTime, isPlayBackward);
    }

    public override bool SetAnimation(string name, float fadeTime, bool isPlayBackward = false)
    {
        //check animation clip is null
        if (null == _animation[name])
        {
            NsLog.Error("[LegacyAnimationHelper] animation clip is not exist. name: {0}", name);
            return false;
        }

        // End flag, direction and last time start over for the new clip.
        _prevTime = 0.0f;
        _isEndAnimation = false;
        _isCurrentBackward = isPlayBackward;

        // The previous blend source gets its wrap mode back before a new source is chosen.
        _blendingInfo.Reset();

        _blendingInfo.prevState = (null != _defaultCurrAnimInfo) ? _defaultCurrAnimInfo : _currAnimInfo;
        _blendingInfo.prevWrapMode = this._blendingInfo.prevState.wrapMode;

        this._currAnimInfo = this._animation[name];
        // A fade longer than the clip is cut to half its length, e.g. a 0.3 s clip with a 0.5 s
        // fade gets 0.15 s.
        if (this._currAnimInfo.length < fadeTime)
        {
            fadeTime = this._currAnimInfo.length * 0.5f;
        }

        // Both states get the stored speed and full weight; backward play then overrides the speed
        // with -1 and starts at the clip end.
        ResetAnimationState(ref _blendingInfo.prevState);
        ResetAnimationState(ref _currAnimInfo);

        //animation 재생 방식 setting
        bool isCustomBlending = false;

        isCustomBlending = true;

        if (isPlayBackward)
        {
            this._currAnimInfo.speed = -1.0f;
            this._currAnimInfo.time = this._currAnimInfo.length;
            this._prevTime = this._currAnimInfo.time;
            isCustomBlending = false;
        }

        _defaultCurrAnimInfo = null;

        // Forward replay of the current clip outside tool mode queues a copy with CrossFadeQueued;
        // the copy becomes current and the original is kept as the next blend source. Any other
        // forward change uses the manual blend.
        if (isCustomBlending == true)
        {
            if (_blendingInfo.prevState == this._currAnimInfo && NsSingletonBehaviour<NsMainScript>.instance._isTool == false)
            {
                _defaultCurrAnimInfo = this._currAnimInfo;
                this._currAnimInfo = this._animation.CrossFadeQueued(name, fadeTime, QueueMode.PlayNow);
            }
            else
            {
                PlayUsingBlending(name, fadeTime);
            }
        }
        else
        {
            // Backward play uses Unity's cross-fade, with no fade when the stored speed is below
            // 1, e.g. while paused at 0.
            if (_speed < 1.0f)
            {
                fadeTime = 0.0f;
            }

            this._animation.CrossFade(name, fadeTime);    
        }

        return true;
    }

    private void ResetAnimationState(ref AnimationState aniState)
    {
        aniState.speed = _speed;
        aniState.weight = 1.0f;
    }

    private void PlayUsingBlending(string name, float fadeTime)
    {
        // Same state as the blend source: just restart it, there is nothing to fade.
        if(_blendingInfo.prevState == this._currAnimInfo)
        {
            _animation.Play(name);
            return;
        }

        _fadeTime = fadeTime;
        _blendingInfo.blendingTime = fadeTime;

        // An outgoing state at normalized time 0 is held at 1, its last frame, while it fades.
        float previousTime = _blendingInfo.prevState.normalizedTime;
        if(previousTime == 0.0f)
        {
            previousTime = 1.0f;
        }

        _animation.Play(name);

        _currAnimInfo.weight = 0.0f;
        _blendingInfo.prevState.weight = 1.0f;

        _currAnimInfo.normalizedTime = (_isCurrentBackward) ? 1.0f : 0.0f;
        _blendingInfo.prevState.normalizedTime = previousTime;

        // A non-looping outgoing clip is clamped so it holds its last pose through the fade.
        if(_blendingInfo.prevState.wrapMode != WrapMode.Loop)
        {
            _blendingInfo.prevState.wrapMode = WrapMode.ClampForever;
        }

        _animation.Blend(_blendingInfo.prevState.name, 0.0f, fadeTime);
    }

    private void ProcessBlending()
    {
        // Zero means no manual fade is running.
        if (_blendingInfo.blendingTime == 0.0f)
        {
            return;
        }

        _blendingInfo.blendingTime -= Time.deltaTime;
        if (_blendingInfo.blendingTime > 0.0f)
        {
            // Linear fade: with a 0.2 s fade and 0.15 s left, the outgoing state weighs 0.75 and
            // the new one 0.25. Time.deltaTime drives it, so the fade does not follow the
            // animation speed.
            float blendWeight = (this._blendingInfo.blendingTime / _fadeTime);

            this._currAnimInfo.weight = 1.0f - blendWeight;
            if (null != _blendingInfo.prevState)
            {
                this._blendingInfo.prevState.weight = blendWeight;
            }
        }
        else
        {
            // Fade done: the new state takes full weight and blending stops until the next manual
            // blend.
            this._currAnimInfo.weight = 1.0f;
            this._blendingInfo.blendingTime = 0.0f;

            if (null != _blendingInfo.prevState)
            {
                this._blendingInfo.prevState.weight = 0.0f;
            }
        }
    }

    public override void SetAnimationSpeed(float speed)
    {
        // Kept for later SetAnimation calls; GetAnimationSpeed returns this value even while a
        // backward clip runs at -1.
        _speed = speed;

        if(null != _currAnimInfo)
        {
            _currAnimInfo.speed = speed;
        }   
    }

    public override float GetAnimationSpeed()
    {
        return _speed;
    }

    /// <summary>
    /// 지정한 AnimationState의 NormalizedTime을 설정
    /// </summary>
    /// <param name="name">"AnimationIndex.ToString()"</param>
    public override void SetNormalizedTime(string name, float normalizeTime)
    {
        // Works on any named state, not only the current one, and plays it after moving its time.
        AnimationState aniState = this._animation[name];
        if (null != aniState)
        {
            aniState.normalizedTime = normalizeTime;
            _animation.Play(name);
        }
    }

    public override void SetNormalizedTime(float normalizeTime)
    {
        if (null != _currAnimInfo)
        {
            this._currAnimInfo.normalizedTime = normalizeTime;
        }
    }

    public override void SetTime(float time)
    {
        if (null != _currAnimInfo)
        {
            this._currAnimInfo.time = time;
        }
    }

    public override float GetTime()
    {
        return (null != _currAnimInfo) ? this._currAnimInfo.time : 0.0f;
    }

    public override AnimationClip GetCurAniClip(AnimationIndex index)
    {
        AnimationState aniState = this._animation[index.ToString()];
        if (null != aniState)
        {
            return aniState.clip;
        }

        return null;
    }

    public override float GetNormalizeTime()
    {
        return (null != _currAnimInfo) ? this._currAnimInfo.normalizedTime : 0.0f;
    }

    public override float GetLength()
    {
        return (null != _currAnimInfo) ? this._currAnimInfo.length : 0.0f;
    }

    public override bool IsLoop()
    {
        // Unlike the null-guarded getters, this, GetAnimationLength() and GetCurrAniIndex() expect
        // a current state.
        if (this._currAnimInfo.wrapMode == WrapMode.Loop)
        {
            return true;
        }

        return false;
    }

    public override bool IsEndAnimation()
    {
        return this._isEndAnimation;
    }

    /// <summary>
    /// 지정한 AnimationState의 총 길이를 반환
    /// </summary>
    public override float GetAnimationLength(AnimationIndex index)
    {
        AnimationState aniState = this._animation[index.ToString()];
        if (null != aniState)
        {
            return aniState.clip.length;
        }

        return 0.0f;
    }

    public override float GetAnimationLength()
    {
        return this._currAnimInfo.length;
    }

    public override AnimationIndex GetCurrAniIndex()
    {
        // Parses the clip name, so a queued copy still maps to its clip; Idle is passed as the
        // fallback value.
        return NsStringUtil.ToEnum(this._currAnimInfo.clip.name, AnimationIndex.Idle);
    }

    public override bool IsExist(AnimationIndex index)
    {
        AnimationState aniState = this._animation[index.ToString()];
        if (null == aniState)
        {
            return false;
        }

        return true;
    }

	public override void RewindCurrent()
	{
		// Rewinds every state of the component, then plays the current one from its start.
		_animation.Rewind ();
		_animation.Play (_currAnimInfo.name);
	}

    public override void SetEnable(bool enable)
    {
        _animation.enabled = enable;
    }

    /// <summary>
    /// The parameter setters have no effect in this helper.
    /// </summary>
    public override void SetFloat(string name, float value)
    {
    }
    public override void SetInteger(string name, int value)
    {
    }
    public override void SetBool(string name, bool value)
    {
    }

    public override Vector3 GetDeltaPosition()
    {
        // No root-motion delta comes from this helper; callers get zero and an error log.
        NsLog.Error("[LegacyAnimationHelper] cannot get delta position!");
        return Vector3.zero;
    }

    public override void UpdateDeltaPosition()
    {

    }

    public override Vector3 GetCOMPosition()
    {
        return Vector3.zero;
    }
}
