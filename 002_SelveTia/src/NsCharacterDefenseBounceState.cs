/*
 * Plays the defend-bounce reaction that holds a projectile and then sends it back. Enter starts
 * the clip and clears the target. Nothing advances until SetBounceTarget freezes a projectile.
 * After 0.2 seconds, Update releases the projectile at speed factor 3 with a voice line, then
 * returns the character to IDLE at the clip's length.
 */
using UnityEngine;

public class NsCharacterDefenseBounceState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterDefenseBounceState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type) { }

    private NsProjectileObject _targetProj;
    private float _animationLength;
    private float _accumTime;
    /// <summary>
    /// 0 means the projectile is still held, and 1 means it has been released and the state is
    /// waiting for the clip to end.
    /// </summary>
    private int _phase;

    public override bool Enter(object data)
    {
        _owner.aniManager.SetAnimation(AnimationIndex.DefendBounce, false);

        _animationLength = _owner.aniManager.GetAnimationLength();

        _accumTime = 0.0f;
        _targetProj = null;
        _phase = 0;

        return true;
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        // The timer only starts once a target is set, so both thresholds count from
        // SetBounceTarget, not from Enter.
        if (null == _targetProj)
        {
            return;
        }

        _accumTime += Time.deltaTime;

        if (_phase == 0 && _accumTime > 0.2f)
        {
            _targetProj.AdjustSpeed(3.0f);
            _targetProj.PlayMoveSound();

            var lastTimingResult = ((NsPlayScene)NsSingletonBehaviour<NsSceneManager>.instance.curScene).GetLastTimingResult();
            // A critical last timing result chooses the stronger voice line.
            if(lastTimingResult != null && lastTimingResult.isCritical)
            {
                NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/hero_voice_attackcrazy2");
            }
            else
            {
                NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/hero_voice_attack1");
            }

            ++_phase;
        }
        else if (_phase == 1 && _accumTime >= _animationLength)
        {
            // 끝!!
            _owner.stateManager.ChangeState(GameObjectState.IDLE);
        }
    }
    
    /// <summary>
    /// Must be called after Enter, because Enter resets _targetProj to null.
    /// </summary>
    public void SetBounceTarget(NsProjectileObject target)
    {
        // 타겟의 동작을 묶어둔다
        _targetProj = target;
        _targetProj.AdjustSpeed(0.0f);
    }
}
