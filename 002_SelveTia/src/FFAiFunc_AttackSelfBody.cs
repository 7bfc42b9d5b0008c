/*
 * Starts the NPC's last selected attack. If the player is 3 or more units away, it also forces the
 * owner toward the player, timed to the animation's first attack tag. Process returns 3 once the
 * attack animation ends.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FFAiFunc_AttackSelfBody : FFAiFunctor
{
	// 생성자
	public FFAiFunc_AttackSelfBody ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		NsAttackStateInfo attackInfo;
		attackInfo.slotIndex = ((NsNPCObject)owner).GetLastSelectedAiAttack();
		attackInfo.skillID = -1;
		owner.stateManager.ChangeState( GameObjectState.ATTACK, attackInfo );
		
		Vector3 direction = player.position - owner.position;
		// Despite the name, this is plain distance, not squared, so the 3.0 threshold is in world
		// units.
		float sqrAttackDist = direction.magnitude;
		
		// 가까이 있는데 뜬금없이 뛸 필요가 없다.
		if ( 3.0f > sqrAttackDist )
			return;
				
		NsAnimationTrack currAniTrack = owner.aniManager.trackAniManager.currTrack;
		List<NsTagEventInfo> tagList = currAniTrack.aniInfo.tagEventList;
		float attackTime = NsTimingTimeCalculator.CalculateFirstAttackTime( tagList, NsTimingTimeCalculator.TagType.Attack );
		// Shortens the lunge by twice both collision radii. For example, 6 apart with radii 0.5
		// and 1 leaves 3.
		float distance = sqrAttackDist - ( owner.property.col_radius + player.property.col_radius ) * 2;
		owner.SetForceUniformDir( direction.normalized, distance, 1, attackTime , 0 );		// 내가 강제로 플레이어한테 뛰어듬
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		// 공격이 끝났다.
		if ( owner.aniManager.IsEndAnimation() == true )
		{
			return 3;
		}
		
		return PROCESS_RETURN_STATE_NONE;
	}
}
