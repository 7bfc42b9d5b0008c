/*
 * Fronts one object's animation. It drives a model-side manager that plays the clips and, when a
 * script is given, a track manager that follows the same clip time to fire tag events and report
 * root motion. InitSetting must run first: it finds or adds the NsModelAnimationManager on the
 * model and, with a script, binds the track manager and routes its tags into OnTagEvent. Each
 * Update advances the track, copies its root-motion flag to the model and raises one synthetic
 * aniEnd tag per played clip. A list of clips can be queued, and each aniEnd starts the next one
 * before listeners are told.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsAnimationManager
{
	public delegate void AnimationTagEventListener(GameObject owner, NsTagEventInfo tagEvent);
    private readonly GameObject _owner;

    private NsAnimationTrackManager _trackAniManager;
    private NsModelAnimationManager _modelAniManager;
    private bool _isTrack;
    private bool _isEnableBlending;
    /// <summary>
    /// Clips still to play after the current one; the params overload fills it and each aniEnd
    /// takes the next entry.
    /// </summary>
    private Queue<AnimationIndex> _reservedAniList;
    private AnimationTagEventListener _listener;
	private bool _isEndTagInvoked;
	private bool _isEnabled;


    /// <summary>
    /// The model manager stays unset here, so Update, SetAnimation and SetEnable need InitSetting
    /// or ChangeModel to have run first.
    /// </summary>
    public NsAnimationManager(GameObject owner)
    {
        this._owner = owner;
        this._trackAniManager = new NsAnimationTrackManager(owner);
        this._isTrack = false;
        this._isEnabled = true;

        this._reservedAniList = new Queue<AnimationIndex>();
        _isEnableBlending = true;
		_isEndTagInvoked = false;
    }

	public NsAnimationTrackManager trackAniManager
	{
		get
		{
            return _trackAniManager;
		}
	}
    public NsModelAnimationManager modelAniManager
    {
        get
        {
            return _modelAniManager;
        }
    }
	public void Destroy()
	{
		_trackAniManager.Destroy ();
	}

    /// <summary>
    /// Drops queued clips, hands the track controller back to its pool and removes every registered
    /// listener, so a reused owner starts without stale callbacks.
    /// </summary>
    public void Deactive()
    {
        _reservedAniList.Clear();
        _trackAniManager.Deactive();

        _isTrack = false;
        _listener = null;
    }

    public void SetEnable(bool enable)
    {
        this._isEnabled = enable;
        this._modelAniManager.SetEnable(enable);
    }

    public bool InitSetting(NsAnimationScript script, GameObject model)
    {
        this._modelAniManager = model.GetComponent<NsModelAnimationManager>();
        if (null == this._modelAniManager)
        {
            this._modelAniManager = model.AddComponent<NsModelAnimationManager>();
        }

        if(script != null)
        {
            this._isTrack = true;
            _trackAniManager.InitSetting(script, _modelAniManager.helper);
            this._trackAniManager.RegisterListener(this.OnTagEvent);
        }

        return true;
    }

    public void ChangeModel(NsAnimationScript script, GameObject model)
    {
        this._reservedAniList.Clear();

        // Searches the whole owner hierarchy, and adds a manager to the given model only when none
        // is found; a null script leaves the current controller and track mode as they were.
        _modelAniManager = _owner.GetComponentInChildren<NsModelAnimationManager>();
        if (null == _modelAniManager)
        {
            _modelAniManager = model.AddComponent<NsModelAnimationManager>();
        }

        if (script != null)
        {
            _isTrack = true;
            _trackAniManager.ChangeController(script);
        }
    }

    public void Update(float deltaTime)
    {
        if(_isEnabled == false)
        {
            return;
        }

        if (this._isTrack)
        {
            this._trackAniManager.Update();
			// Read every frame because the current track, and with it the root-motion setting,
			// changes whenever a clip is set.
			_modelAniManager.isRootMotion =_trackAniManager.IsRootMotion ();
        }

		// The end is reported once: after the tag is sent, later frames skip this block until
		// SetAnimationInternal clears the flag for a new clip.
		if(!_isEndTagInvoked && IsEndAnimation())
		{
			_isEndTagInvoked = true;
			NsTagEventInfo tag = new NsTagEventInfo ();
			tag.Reset ();
			tag.time = 0.0f;
			tag.tagParameter = AnimationTag.aniEnd;
			OnTagEvent (tag);
		}
	}

    public bool SetAnimation(AnimationIndex index, bool isBackward = false)
    {
        this._reservedAniList.Clear();
        return SetAnimationInternal(index, isBackward);
    }

    /// <summary>
    /// indexList가 가진 animation을 순차적으로 제생
    /// </summary>
    public bool SetAnimation(params AnimationIndex[] indexList)
    {
        // None entries are skipped; if nothing remains a warning is logged and false returned,
        // else the first queued clip starts at once. Example: (Attack, None, Idle) queues Attack
        // and Idle, plays Attack, and Idle starts on Attack's aniEnd.
        _reservedAniList.Clear();

        for (int i = 0; i < indexList.Length; ++i)
        {
            if (indexList[i] == AnimationIndex.None)
            {
                continue;
            }

            _reservedAniList.Enqueue(indexList[i]);
        }

        if (_reservedAniList.Count == 0)
        {
            NsLog.Warning("animation indecies is empty. name: {0}",_owner.name);
            return false;
        }

        return SetAnimationInternal(AnimationIndex.None);
    }

    private bool SetAnimationInternal(AnimationIndex index = AnimationIndex.None, bool isBackward = false)
    {
		_isEndTagInvoked = false;
        // None means take the next clip from the reserved queue, which must then hold at least one
        // entry.
        if (index == AnimationIndex.None)
        {
            index = _reservedAniList.Dequeue();
        }

        if (IsExist(index) == false)
        {
            NsLog.Warning("there is no animation. name: {0}", index);
            return false;
        }

        // Default cross-fade is 0.2 s; with a track the per-clip blend table overrides it, and
        // disabled blending forces 0.
        float blendingTime = 0.2f;

        if (this._isTrack)
        {
            // Taken before the track switches, because the blend time is looked up by the clip
            // being left.
            AnimationIndex prevIndex = this._trackAniManager.GetCurrAniIndex();
            bool isSucessed = this._trackAniManager.SetAnimation(index);
            if (isSucessed == false)
            {
                NsLog.Warning("Fail to set animation. name: {0}", index);
                return false;
            }

            blendingTime = _trackAniManager.GetBlendingTime(prevIndex);
        }

        if(_isEnableBlending == false)
        {
            blendingTime = 0.0f;
        }

        // Each new clip starts at normal speed, ending any pause or speed-control tag left from
        // the previous clip.
        SetAnimationSpeed(1.0f);

        return this._modelAniManager.SetAnimation(index, blendingTime, isBackward);
    }

    public bool IsEndAnimation()
    {
        return this._modelAniManager.IsEndAnimation();
    }

    public void SetNormalizedTime(string name, float normalizedTime)
    {
        if (this._isTrack)
        {
            _trackAniManager.SetNormalizedTime(normalizedTime);
        }

        _modelAniManager.SetNormalizedTime(name, normalizedTime);
    }

    public void SetNormalizedTime(float normalizedTime)
    {
        if (this._isTrack)
        {
            this.trackAniManager.SetNormalizedTime(normalizedTime);
        }

        this.modelAniManager.SetNormalizedTime(normalizedTime);
    }

    public void SetTime(float time)
    {
        if (this._isTrack)
        {
            this.trackAniManager.SetTime(time);
        }

        this.modelAniManager.SetTime(time);
    }

    public float GetTime()
    {
        return this.modelAniManager.GetTime();
    }

    public float GetNormalizedTime()
    {
        return this._modelAniManager.GetNormalizeTime();
    }

    public AnimationIndex GetCurrAniIndex()
    {
        return this._modelAniManager.GetCurrAniIndex();
    }

    public bool IsExist(AnimationIndex index)
    {
        return this._modelAniManager.IsExist(index);
    }

    public float GetAnimationLength(AnimationIndex index)
    {
        return this._modelAniManager.GetAnimationLength(index);
    }

    public float GetAnimationLength()
    {
        return _modelAniManager.GetAnimationLength();
    }

    public void SetAnimationSpeed(float speed)
    {
        this._modelAniManager.SetAnimationSpeed(speed);
    }

    public float GetAnimationSpeed()
    {
        return this._modelAniManager.GetAnimatoinSpeed();
    }

    public void RegisterListener(AnimationTagEventListener listener)
    {
        this._listener += listener;
    }

    /// <summary>
    /// With no listener registered this returns before acting, so queued clips and speed tags are
    /// then not handled either. Otherwise aniEnd with a non-empty queue starts the next clip and,
    /// on success, is relabelled queuedAniEnd so listeners can tell a chain step from a final end;
    /// speed-control tags set the model speed from floatParameter and later back to 1.
    /// </summary>
    public void OnTagEvent(NsTagEventInfo tagEvent)
    {
        if (null == this._listener)
        {
            return;
        }

        switch (tagEvent.tagParameter)
        {
            case AnimationTag.aniEnd:
                if (this._reservedAniList.Count > 0)
                {
                    bool isSuccess = this.SetAnimationInternal();
                    if (isSuccess == true)
                    {
                        tagEvent.tagParameter = AnimationTag.queuedAniEnd;
                    }
                }
                break;

            case AnimationTag.speedcontroll_start:
                this.SetAnimationSpeed(tagEvent.floatParameter);
                break;

            case AnimationTag.speedcontroll_end:
                this.SetAnimationSpeed(1.0f);
                break;
        }

        this._listener.Invoke(this._owner, tagEvent);
    }

    /// <summary>
    /// Pausing is speed 0; Unpause takes the speed to resume with, since the previous one is not
    /// kept.
    /// </summary>
    public void Pause()
    {
        this.SetAnimationSpeed(0.0f);
    }

    public void Unpause(float speed)
    {
        this.SetAnimationSpeed(speed);
    }
    public void SetEnableBlending(bool isEnable)
    {
        _isEnableBlending = isEnable;
    }

    public void RewindCurrent()
    {
        _modelAniManager.RewindCurrent();
    }

    public NsTagEventInfo FindNextTag(AnimationTag targetTag)
    {
        // Needs a current track; returns the first listed matching tag at or after the track's
        // elapsed time, or null.
        return _trackAniManager.currTrack.GetNextTagEvent( targetTag);
    }

    public float GetCurrentRemainTime()
    {
        // Example: a 2.0 s clip at time 0.5 leaves 1.5 s.
        return _modelAniManager.GetAnimationLength() - _modelAniManager.GetTime();
    }
}
