/*
 * Walks the NPC toward the player until the player comes within its sight radius, measured
 * horizontally, and then returns 2. OnEnter starts walking only when the player is out of sight.
 * Process keeps steering and restores the walking MOVE state whenever another state has replaced
 * it.
 */
using UnityEngine;

// 주위를 걷는다.
[System.Serializable]
public class FFAiFunc_FindPlayerSimple : FFAiFunctor
{
	float m_sqrOwnerSight;
	
	// 생성자
	public FFAiFunc_FindPlayerSimple ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		m_sqrOwnerSight = owner.property.sight * owner.property.sight;
		Vector3 direction = NsMath.DirectionIngnoreY( owner.position, player.position );
		if( direction.sqrMagnitude > m_sqrOwnerSight )
		{
			// 첫 임시로 타게팅을 한후 발견 전까지 쳐다보고 있을 필요가 없다.
			NsMoveStateInfo moveInfo;
			moveInfo.animation = NsMoveStateInfo.AnimationType.Walk;
			moveInfo.isBackward = false;
			owner.stateManager.ChangeState( GameObjectState.MOVE, moveInfo );
			owner.SetTargetDirMove( direction.normalized, false );
		}
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		Vector3 direction = NsMath.DirectionIngnoreY( owner.position, player.position );
		// Inclusive comparison. With sight 5, a player exactly 5 units away counts as found.
		if ( direction.sqrMagnitude <= m_sqrOwnerSight )
		{
			return 2;
		}
		else
		{
			if ( owner.stateManager.GetCurrStateType() != GameObjectState.MOVE )
			{
				NsMoveStateInfo moveInfo;
				moveInfo.animation = NsMoveStateInfo.AnimationType.Walk;
				moveInfo.isBackward = false;
				owner.stateManager.ChangeState( GameObjectState.MOVE, moveInfo );
			}
			// Passes false here, unlike the charge functors, which pass true while running.
			owner.SetTargetDirMove( direction.normalized, false );
		}
		
		return PROCESS_RETURN_STATE_NONE;
	}
}
