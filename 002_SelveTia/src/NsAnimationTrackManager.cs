/*
 * Drives an owner's script-defined tracks. It borrows a track controller from a shared pool keyed
 * by script index, picks the track for the clip being played and advances it each frame with the
 * time and speed read from the animation helper. Tag events from the track reach the registered
 * listener through OnAnimationTagEvent. InitSetting must come before the other members, since it
 * supplies the pool, helper and first controller; after any controller change there is no current
 * track until SetAnimation runs.
 */
using UnityEngine;

public class NsAnimationTrackManager
{
	public delegate void AnimationTrackEventListener(NsTagEventInfo tagEvent);

	private AnimationTrackEventListener _listener;

    private NsAnimationTrack _currTrack;
    private NsAnimationScript _script;

    /// <summary>
    /// Null when the owner has no NsBaseObject; effect cleanup on a track change is then skipped.
    /// </summary>
    private NsBaseObject _owner;
    private NsAnimationTrackController _controller;
    private NsAnimationPoolManager _poolManager;
    private float _speed;

    private NsAnimationHelper _animation;
   
    public NsAnimationTrackManager(GameObject owner)
    {
        _owner = owner.GetComponent<NsBaseObject>();
    }

	public NsAnimationScript script
	{
		get
		{
            return _script;
		}
	}

	public NsAnimationTrack currTrack
	{
		get
		{
            return _currTrack;
		}
	}

    public void Destroy()
    {
        // Destroy and Deactive do the same: give the controller back to its pool under the current
        // script index and forget it.
        if (null != _controller)
        {
            _poolManager.DeactiveObject(_script.index, _controller);
            _controller = null;
        }
    }

    public void Deactive()
    {
        if (null != _controller)
        {
            _poolManager.DeactiveObject(_script.index, _controller);
            _controller = null;
        }
    }

    public void InitSetting(NsAnimationScript aniScript, NsAnimationHelper animation)
    {
        // Listeners are cleared so a reused manager keeps no callbacks from an earlier setup.
        this._listener = null;

        this._poolManager = NsSingletonManaged<NsClientObjectManager>.instance.aniPoolManager;
        this._speed = 1.0f;

        this._animation = animation;

        ChangeController(aniScript);
    }

    public void ChangeController(NsAnimationScript aniScript)
    {
        if (null == aniScript)
        {
            return;
        }

        // The old controller goes back under the old script's index before _script is replaced, so
        // it lands in the right pool.
        if (null != this._controller)
        {
            _poolManager.DeactiveObject( this._script.index, this._controller );
        }
        this._controller = _poolManager.ActiveObject(aniScript.index);
        if (null == this._controller)
        {
            // No controller to hand out: the pool for this index is created with one slot, or
            // resized to one if it exists, and asked again.
            this._poolManager.Create(aniScript.index, 1, aniScript);
            this._controller = this._poolManager.ActiveObject(aniScript.index);
        }

        this._controller.SetManager(this);
        this._currTrack = null;
        this._script = aniScript;
    }

    public void Update()
    {
        if (null == this._currTrack)
        {
            return;
        }

        // Uses the helper's own clock, so the track follows the model's clip time rather than
        // counting frames.
        this._currTrack.Update(this._animation.GetTime(), this._animation.GetAnimationSpeed());
    }

    public bool SetAnimation(AnimationIndex index)
    {
        NsAnimationTrack animationTrack = this.GetAnimationTrack(index);
        if (null == animationTrack)
        {
            return false;
        }

        // Looping effects of the outgoing track are removed before switching, even when the same
        // clip is set again; the new track then restarts from 0.
        if( null != _owner)
        {
            if(null != _currTrack)
            {
                _currTrack.ChangeTrack(_owner.gameID);
            }
        }

        _currTrack = animationTrack;
        _currTrack.Start();

        return true;
    }

    public NsAnimationTrack GetAnimationTrack(AnimationIndex index)
    {
        NsAnimationTrack animationTrack = _controller.GetAnimationTrack(index);

        if (null == animationTrack)
        {
            NsLog.Warning("[Animation] Cannot find AnimationTrack. name: {0}, aniName: {1}", _script.name, index);
        }

        return animationTrack;
    }

    public bool IsExist(AnimationIndex index)
    {
        NsAnimationTrack track = _controller.GetAnimationTrack(index);

        if (null == track)
        {
            return false;
        }

        return true;
    }

	public void RegisterListener(AnimationTrackEventListener listener)
	{
        this._listener += listener;
	}

	public void OnAnimationTagEvent(NsTagEventInfo tagEvent)
	{
        if (null == _listener)
        {
            return;
        }

        _listener.Invoke(tagEvent);
	}

    public Vector3 GetDeltaPosition()
    {
        // Needs a current track, as do GetBlendingTime and GetPositionAtTime; the other queries
        // return defaults when there is none.
        return _currTrack.GetDeltaPosition();
    }

	public bool IsRootMotion()
	{
		if(null == _currTrack)
		{
			return false;
		}
		
		return _currTrack.isRootMotion;
	}

	public bool IsEndAnimation()
	{
		if (null == _currTrack)
		{
			return false;
		}

		return _currTrack.isAniEnd;
	}

    public void SetNormalizedTime(float normalizedTime)
    {
        if(null == _currTrack)
        {
            return;
        }

        _currTrack.SetNormalizedTime(normalizedTime);
    }

    public void SetTime(float time)
    {
        if (null == _currTrack)
        {
            return;
        }

        _currTrack.SetTime(time);
    }

	public AnimationIndex GetCurrAniIndex()
	{
		if(null == _currTrack)
		{
			return AnimationIndex.None;
		}

		return _currTrack.index;
	}

    public float GetBlendingTime(AnimationIndex prevIndex)
    {
        return _currTrack.GetBlendingTime(prevIndex);
    }

    public void SetAnimationSpeed(float speed)
    {
        // Only stored and passed on by GetPositionAtTime; Update takes the helper's speed instead.
        _speed = speed;
    }

    public float GetAnimationSpeed()
    {
        return _speed;
    }

    public Vector3 GetPositionAtTime(float elapsedTime)
    {
        return _currTrack.GetPosition(elapsedTime, _speed);
    }
}
