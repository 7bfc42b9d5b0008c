/*
 * Follows the same charge, attack or idle flow as the range-based variant, but picks retreat
 * differently. Retreat is chosen on entry unless the squared horizontal distance matches the
 * squared attack range within 0.001. Once chosen, every Process call returns 7. A dead player
 * yields 0, fever mode changes nothing, and otherwise it returns 4 when in range with the Attack
 * slot off cooldown.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_ChargeToPlayerSelectRetreat : FFAiFunctor
{
	float m_sqrOwnerAttackRange;
	bool m_isChangeToRetreat;
	
	// 생성자
	public FFAiFunc_ChargeToPlayerSelectRetreat ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		SkillSlot attackSlotIndex = ((NsNPCObject)owner).SelectAiAttack( player.position );
		NsSkillSlot ownerAttackSlot = owner.skillManager.GetSkillSlot( attackSlotIndex );
		
		m_sqrOwnerAttackRange = ownerAttackSlot.script.skillRange * ownerAttackSlot.script.skillRange;
		
		Vector3 direction = NsMath.DirectionIngnoreY( owner.position, player.position );
		// For example, range 3 gives 9. A player whose squared distance is 9.0005 counts as
		// matching, so no retreat happens. At 8 or 10 the functor retreats.
		m_isChangeToRetreat = !NsMath.Approximately( direction.sqrMagnitude, m_sqrOwnerAttackRange, 0.001f );
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		if ( player.IsDead() == true )
			return 0;
			
		if ( owner.isFeverMode == true )
			return PROCESS_RETURN_STATE_NONE;
		
		if ( m_isChangeToRetreat == true )
			return 7;
		
		Vector3 direction = NsMath.DirectionIngnoreY( owner.position, player.position );
		// Inclusive, so a player exactly at range counts as reached.
		if ( direction.sqrMagnitude <= m_sqrOwnerAttackRange )
		{
			NsSkillSlot skillSlot = owner.skillManager.GetSkillSlot( SkillSlot.Attack );
			if ( skillSlot.coolRemainTime == 0 )		// on cool
				return 4;
			else
			{
				if ( owner.stateManager.GetCurrStateType() != GameObjectState.IDLE )
					owner.stateManager.ChangeState( GameObjectState.IDLE, null );
			}
		}
		else
		{
			// 뛰어들자
			if ( owner.stateManager.GetCurrStateType() !=  GameObjectState.MOVE )
			{
				NsMoveStateInfo moveInfo;
				moveInfo.animation = NsMoveStateInfo.AnimationType.Run;
				moveInfo.isBackward = false;
				owner.stateManager.ChangeState( GameObjectState.MOVE, moveInfo );
			}
			
			owner.SetTargetDirMove( direction.normalized, true );
		}
		 
		return PROCESS_RETURN_STATE_NONE;
	}
}
