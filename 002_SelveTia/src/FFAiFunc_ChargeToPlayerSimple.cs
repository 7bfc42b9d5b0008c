/*
 * Runs the NPC toward the player until it is within range of the attack the AI selects on entry,
 * measured horizontally. It then returns 4 once the Attack slot's cooldown is zero. OnEnter
 * already sets MOVE or IDLE to match the starting distance. Process repeats the check each call
 * and only changes state when it differs. It returns 0 if the player dies, and does nothing during
 * fever mode.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_ChargeToPlayerSimple : FFAiFunctor
{
	float m_sqrOwnerAttackRange;
	
	// 생성자
	public FFAiFunc_ChargeToPlayerSimple ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		SkillSlot attackSlotIndex = ((NsNPCObject)owner).SelectAiAttack( player.position );
		NsSkillSlot ownerAttackSlot = owner.skillManager.GetSkillSlot( attackSlotIndex );
		float ownerAttackRange = ownerAttackSlot.script.skillRange;
		
		m_sqrOwnerAttackRange = ownerAttackRange * ownerAttackRange;
		
		Vector3 direction = NsMath.DirectionIngnoreY( owner.position, player.position );
		// For example, range 3 gives 9. A player 4 units away gives 16, which exceeds 9, so the
		// NPC starts running.
		if ( direction.sqrMagnitude > m_sqrOwnerAttackRange )
		{
			NsMoveStateInfo moveInfo;
			moveInfo.animation = NsMoveStateInfo.AnimationType.Run;
			moveInfo.isBackward = false;
			owner.stateManager.ChangeState( GameObjectState.MOVE, moveInfo );
			owner.SetTargetDirMove( direction.normalized, true );
		}
		else
		{
			owner.stateManager.ChangeState( GameObjectState.IDLE, null );
			// Stops any steering left over from earlier, since the NPC starts inside range.
			owner.CancelDirMove();
		}
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		if ( player.IsDead() == true )
			return 0;
			
		if ( owner.isFeverMode == true )
			return PROCESS_RETURN_STATE_NONE;
		
		Vector3 direction = NsMath.DirectionIngnoreY( owner.position, player.position );
		if ( direction.sqrMagnitude <= m_sqrOwnerAttackRange )
		{
			NsSkillSlot skillSlot = owner.skillManager.GetSkillSlot( SkillSlot.Attack );
			if ( skillSlot.coolRemainTime == 0 )		// on cool
			{
				return 4;
			}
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
			// The direction is refreshed on every call while moving, so the run follows a player
			// who keeps moving.
			owner.SetTargetDirMove( direction.normalized, true );
		}
		 
		return PROCESS_RETURN_STATE_NONE;
	}
}
