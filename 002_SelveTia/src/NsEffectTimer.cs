using UnityEngine;

// Ends a non-looping effect: when its lifetime has passed, or, bound to an animation, when that
// animation ends or changes. Not started (looping or tool effects) it never ends.
public class NsEffectTimer
{
    private NsAnimationManager _aniManager;
    private AnimationIndex _aniIndex;
    private float _lifeTime;
    private float _elapsed;
    private bool _isUnscaled;
    private bool _isStarted;

    public void Initialize(NsAnimationManager aniManager, float lifeTime, AnimationIndex aniIndex, bool isUnaffectedByTimeScale)
    {
        _aniManager = aniManager;
        _lifeTime = lifeTime;
        _aniIndex = aniIndex;
        _isUnscaled = isUnaffectedByTimeScale;
        _elapsed = 0f;
        _isStarted = true;
    }

    // A re-shown effect jumps to the time it has run so far.
    public void Enable(NsBaseEffect effect)
    {
        if (_isStarted && null != effect)
        {
            effect.PlayBackTime(_elapsed, _elapsed, true);
        }
    }

    // True once the effect is over.
    public bool Update()
    {
        if (false == _isStarted)
        {
            return false;
        }

        _elapsed += _isUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;

        if (null != _aniManager && AnimationIndex.None != _aniIndex)
        {
            if (_aniManager.GetCurrAniIndex() != _aniIndex || _aniManager.IsEndAnimation())
            {
                _isStarted = false;
                return true;
            }
            return false;
        }

        if (_elapsed >= _lifeTime)
        {
            _isStarted = false;
            return true;
        }
        return false;
    }
}
