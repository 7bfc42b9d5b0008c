/*
 * Plays a character's hit reaction. Enter switches an NPC's AI to the damage state, restarts or
 * starts the Hit animation, and cancels movement. It can also apply knockback from the damage
 * script named in NsDamagedStateInfo. Update then waits out the longer of the Hit clip length and
 * the knockback time, and moves to DEAD when HP is zero or less, otherwise to IDLE.
 */
using UnityEngine;

public class NsCharacterDamagedState : NsObjectBaseState<NsCharacterObject> {
    private float       _playTime;           // 애니메이션 플레이 시간.
    private float       _currentPlayTime;    // 애니메이션을 플레이 한 시간.
    public NsCharacterDamagedState(NsCharacterObject owner, GameObjectState type)
	: base(owner, type) {

    }

    public override bool Enter(object data) {
        if(_owner.gameObjectType == GameObjectType.NPC) {
            NsNPCObject npc = (NsNPCObject)_owner;
            npc.aimanager.ChangeAiState(AIType.Damage, false);
        }

        // A hit landing while Hit already plays rewinds the clip instead of setting it again, so
        // repeated hits restart the reaction.
        if (_owner.aniManager.GetCurrAniIndex() == AnimationIndex.Hit) {
            _owner.aniManager.RewindCurrent();
        }
        else {
            _owner.aniManager.SetAnimation(AnimationIndex.Hit, false);
        }
        _owner.CancelTargetPos(false);
        _owner.CancelDirMove();

        _playTime           = _owner.aniManager.GetAnimationLength(AnimationIndex.Hit);
        _currentPlayTime    = 0f;

        if (null != data) {
            NsDamagedStateInfo info = (NsDamagedStateInfo)data;

             NsDamageScript damageScript = NsSingletonManaged<NsScriptManager>.instance.GetDamageScript(info.damageIndex);
             if (null != damageScript) {
                // Knockback applies only when the owner's property allows it. A nonzero forceY or
                // forceZ pushes away from the attacker's position; otherwise the push is uniform
                // along the attacker's view direction.
                if( _owner.property.applyDamageForce) {
                    if (0.0f != damageScript.forceY || 0.0f != damageScript.forceZ) {
                        _owner.SetForcePower(damageScript.forceY, damageScript.forceZ, info.attacker.position, false);
                    }
                    else {
                        _owner.SetForceUniformDir(info.attacker.viewDir, damageScript.forceDistance, damageScript.forceHeight, damageScript.forceTime, damageScript.forceAccel);
                    }
                }
                // The state lasts at least as long as the force, even when the force itself was
                // not applied. For example, a 0.5 s Hit clip with forceTime 0.8 keeps the state
                // for 0.8 s.
                _playTime = _playTime > damageScript.forceTime ? _playTime : damageScript.forceTime;
             }
        }

        return true;
    }

    public override void Exit() {
        
    }

    public override void Update() {
        _currentPlayTime    += Time.deltaTime;
        if (_currentPlayTime >= _playTime) { 
            // HP is read only once the timer runs out, so a lethal hit still plays the full
            // reaction before DEAD.
            if (0.0f >= _owner.GetStatusValue(StatusType.HP)) {
                _owner.stateManager.ChangeState(GameObjectState.DEAD, null);
            }
            else {
                _owner.stateManager.ChangeState(GameObjectState.IDLE, null);
            }
        }
    }
}
