/*
 * Plays back one clip's timeline beside the model animation. It is fed the model's clip time each
 * frame, fires the clip's tag events through its controller, raises an end flag and works out
 * root-motion deltas from the clip's X and Z curves. Start must run before Update to fill the tag
 * queue, and a looping track restarts itself on reaching its end. Seeking with SetTime or
 * SetNormalizedTime rebuilds the queue so tags after the new time can fire again.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsAnimationTrack
{
    private readonly NsAniInfo _aniInfo;
    private readonly NsAnimationTrackController _controller;
    /// <summary>
    /// Tags still to fire, in tag-list order; CheckTagEvent stops at the first tag still ahead, so
    /// a later-listed tag with an earlier time waits behind it.
    /// </summary>
    private Queue<NsTagEventInfo> _eventList;

    public float _elapsedTime;

    private Vector3 _prevPos;
    private Vector3 _deltaPos;
    private bool _isAniEnd;

    public NsAnimationTrack(NsAnimationTrackController controller, NsAniInfo info)
    {
        _eventList = new Queue<NsTagEventInfo>();
        _controller = controller;
        _aniInfo = info;
    }

    public Queue<NsTagEventInfo> eventList
    {
        get
        {
            return _eventList;
        }
    }

	public NsAniInfo aniInfo
	{
		get
		{
			return _aniInfo;
		}
	}

	public AnimationIndex index
	{
		get
		{
			return _aniInfo.index;
		}
	}

	public bool isLoop
	{
		get
		{
			return _aniInfo.isLoop;
		}
	}

	public string name
	{
		get
		{
			return _aniInfo.index.ToString();
		}
	}

	public float length
	{
		get
		{
			return _aniInfo.length;
		}
	}

	public bool isRootMotion
	{
		get
		{
			return _aniInfo.isRootMotion;
		}
	}

    public bool isAniEnd
    {
        get
        {
            return _isAniEnd;
        }
    }

    public void Update(float animationTime, float animationSpeed)
    {
        // Once ended, a non-looping track reports zero movement and ignores time until Start runs
        // again.
        if (_isAniEnd)
        {
            _deltaPos = Vector3.zero;
            return;
        }

        float prevElapsedTime = _elapsedTime;

        // Time past the clip length is wrapped, e.g. length 2.0 and time 5.3 give 1.3; a time
        // exactly equal to length is kept and counts as the end.
        if (animationTime > length)
        {
            _elapsedTime = animationTime % length;
        }
        else
        {
            _elapsedTime = animationTime;
        }

        if (prevElapsedTime > _elapsedTime)
        {
            // On a wrap, the tags up to the clip end fire before the end is handled.
            float wrappedTime = _elapsedTime;
            _elapsedTime = length;
            CheckTagEvent();
            _elapsedTime = wrappedTime;
        }
        else
        {
            CheckTagEvent();
        }

        // Worked wrap: length 2.0, previous time 1.8, new time 2.3 gives 0.3; tags up to 2.0 fire,
        // the end is flagged and the root-motion delta runs to the clip's end position.
        if (prevElapsedTime > _elapsedTime
            || _elapsedTime >= length)
        {
            _isAniEnd = true;
        }

        if (isRootMotion)
        {
            if (_isAniEnd)
            {
                _deltaPos = _aniInfo.endPos - _prevPos;
                _prevPos = _aniInfo.endPos;
            }
            else
            {
                Vector3 pos = GetPosition(_elapsedTime, animationSpeed);

                _deltaPos = pos - _prevPos;
                _prevPos = pos;
            }
        }

        if (_isAniEnd && isLoop)
        {
            // A loop restarts at 0 with a full tag queue but keeps this frame's delta; tags
            // between 0 and the wrapped time fire on the next Update.
            Vector3 endDelta = _deltaPos;
            _isAniEnd = false;
            Start();
            _deltaPos = endDelta;
        }
    }

    public void Start()
    {
        _elapsedTime = 0.0f;
        _prevPos = Vector3.zero;
        _deltaPos = Vector3.zero;
        _isAniEnd = false;

        _eventList.Clear();
        for (int i = 0; i < _aniInfo.tagEventList.Count; ++i)
        {
            NsTagEventInfo tagEvent = _aniInfo.tagEventList[i];
            _eventList.Enqueue(tagEvent);
        }
    }

    /// <summary>
    /// Fires and removes each queued tag whose time has been reached, stopping at the first one
    /// still ahead.
    /// </summary>
    public void CheckTagEvent()
    {
        while (0 < _eventList.Count)
        {
            NsTagEventInfo tagElem = _eventList.Peek();
            if (tagElem.time <= _elapsedTime)
            {
                _controller.OnAnimationTagEvent(tagElem);
                _eventList.Dequeue();
            }
            else
            {
                break;
            }
        }
    }

    public Vector3 GetDeltaPosition()
    {
        return _deltaPos;
    }

    public Vector3 GetPosition(float elapsedTime, float speed)
    {
        float cutTime = CutLoopTime(elapsedTime);


        Vector3 pos = Vector3.zero;

        pos.x = _aniInfo.curveX.Evaluate(cutTime);
        // Only X and Z come from the curves; height is always zero.
        pos.y = 0.0f;
        pos.z = _aniInfo.curveZ.Evaluate(cutTime);

        return pos;
    }

    public float GetNormalizedTime()
    {
        return _elapsedTime / length;
    }

    public void SetNormalizedTime(float normalizedTime)
    {
        // The tag queue is rebuilt in time order after a seek.
        RefreshTagEvent(length * normalizedTime);
        _elapsedTime = length * normalizedTime;
    }

    public void SetTime(float time)
    {
        RefreshTagEvent(time);
        _elapsedTime = time;
    }

    /// <summary>
    /// Looping: reduces into the clip, e.g. length 2.0 and 5.0 give 1.0; non-looping: clamps to
    /// length.
    /// </summary>
    private float CutLoopTime(float elapsedTime)
    {
        if (isLoop)
        {
            if (elapsedTime >= length)
            {
                int quotient = Mathf.FloorToInt(elapsedTime / length);
                return elapsedTime - (quotient * length);
            }
        }
        else
        {
            if (elapsedTime > length)
            {
                elapsedTime = length;
            }
        }

        return elapsedTime;
    }

    //Dequeue했던 이벤트를 다시 Queue에 넣어주는 함수
    private void RefreshTagEvent(float currTime)
    {
        // Example with tags at 0.5, 1.0 and 1.5 and only 1.5 pending: seeking to 0.8 queues 1.0
        // and 1.5, so 1.0 fires again; seeking to 1.6 keeps 1.5, which fires on the next check.
        List<NsTagEventInfo> pending = new List<NsTagEventInfo>(_eventList);
        _eventList.Clear();
        for (int i = 0; i < _aniInfo.tagEventList.Count; ++i)
        {
            NsTagEventInfo tagEvent = _aniInfo.tagEventList[i];
            float tagEventTime = tagEvent.time;
            // Tags at or after the new time, and tags that were still pending, are queued again in
            // list order.
            if (currTime <= tagEventTime || pending.Contains(tagEvent))
            {
                _eventList.Enqueue(tagEvent);
            }
        }
    }

    public float GetBlendingTime(AnimationIndex prevIndex)
    {
        // Blend time stored for leaving prevIndex; with no entry the default is 0.2 s.
        NsBlendingInfo blendingInfo = _aniInfo.blendingList.Find(
            delegate(NsBlendingInfo info)
            {
                return (info.index == prevIndex);
            });

        if(null == blendingInfo)
        {
            return 0.2f;
        }

        return blendingInfo.time;
    }

    /// <summary>
    /// Track이 교체될때 사용할 이펙트 제거
    /// </summary>
    public void ChangeTrack(int ownerId)
    {
        // Each effect tag's intParameter names a looping effect to stop for this owner, whether or
        // not that tag has fired yet.
        for(int i = 0; i < _aniInfo.tagEventList.Count; ++i)
        {
            NsTagEventInfo tagInfo = _aniInfo.tagEventList[i];
            if(tagInfo.tagParameter == AnimationTag.effect)
            {
                NsSingletonBehaviour<NsEffectManager>.instance.RemoveLoopingEffect(ownerId, tagInfo.intParameter);
            }
        }
    }

    /// <summary>
    /// 현재 시간 이후의 tag event 중 targetTag에 해당하는 tag event를 찾는다. 
    /// </summary>
    /// <returns>찾지 못하면 null</returns>
    public NsTagEventInfo GetNextTagEvent(AnimationTag targetTag)
    {
        // Scans in list order, so the first listed match at or after the elapsed time wins, not
        // always the earliest.
        NsTagEventInfo tagInfo;
        for (int i = 0; i < _aniInfo.tagEventList.Count; ++i)
        {
            tagInfo = _aniInfo.tagEventList[i];
            if (tagInfo.time >= _elapsedTime && tagInfo.tagParameter == targetTag)
            {
                return tagInfo;
            }
        }
        return null;
    }
}
