/*
 * Runs the NPC toward the player until it is within range of the attack it selects on entry. It
 * then returns 4 when the Attack slot's cooldown is zero, and idles otherwise. If the player was
 * already inside that range at OnEnter, every Process call returns 7 instead. A dead player yields
 * 0, and fever mode leaves the state untouched.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_ChargeToPlayerRetreatOverRange : FFAiFunctor
{
	/// <summary>
	/// Squared so it can be compared with squared horizontal distance without a root. For example,
	/// range 2 stores 4.
	/// </summary>
	float m_sqrOwnerAttackRange;
	bool m_isChangeToRetreat;
	
	// 생성자
	public FFAiFunc_ChargeToPlayerRetreatOverRange ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		SkillSlot attackSlotIndex = ((NsNPCObject)owner).SelectAiAttack( player.position );
		NsSkillSlot ownerAttackSlot = owner.skillManager.GetSkillSlot( attackSlotIndex );
		
		m_sqrOwnerAttackRange = ownerAttackSlot.script.skillRange * ownerAttackSlot.script.skillRange;
		
		Vector3 direction = NsMath.DirectionIngnoreY( owner.position, player.position );
		// Decided once on entry and never cleared, so Process keeps returning 7 for this entry.
		m_isChangeToRetreat = direction.sqrMagnitude < m_sqrOwnerAttackRange;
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
		if ( direction.sqrMagnitude <= m_sqrOwnerAttackRange )
		{
			// The cooldown is read from the Attack slot, whichever slot supplied the range.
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
