/*
 * Runs the NPC's chosen attack, playing the skill's notice animation first when the skill has one.
 * OnEnter takes the last AI-selected slot and either enters NOTICEATTACK or attacks at once.
 * Process waits for each animation to end, then moves from the notice animation to the attack, or
 * forces the next combo skill into the same slot. It returns 0 once no combo follows.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_AttackPlayerSimple : FFAiFunctor
{
	/// <summary>
	/// Set while the notice animation plays, so that the next ended animation starts the real
	/// attack rather than a combo lookup.
	/// </summary>
	bool m_isNoticeAttackState;
	SkillSlot m_currentAttack;
	
	// 생성자
	public FFAiFunc_AttackPlayerSimple ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		m_currentAttack = ((NsNPCObject)owner).GetLastSelectedAiAttack();
		NsSkillSlot skillSlot = owner.skillManager.GetSkillSlot( m_currentAttack );
		if ( owner.aniManager.IsExist( skillSlot.script.aniIndexNotice ) == true )
		{
			m_isNoticeAttackState = true;
			
			NsNoticeAttackStateInfo noticeStateInfo;
			noticeStateInfo.noticeIndex = skillSlot.script.aniIndexNotice;
			owner.stateManager.ChangeState( GameObjectState.NOTICEATTACK, noticeStateInfo );
		}
		else
		{
			m_isNoticeAttackState = false;
			BeginAttackState( owner, m_currentAttack );
		}
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		if ( owner.aniManager.IsEndAnimation() == true )
		{
			if ( m_isNoticeAttackState == true )
			{
				m_isNoticeAttackState = false;
				BeginAttackState( owner, m_currentAttack );
			}
			else
			{
				// 다른 기술을 사용한다.
				int skillIndex = owner.skillManager.GetNextComboSkillIndex();
				// A value of -1 means no follow-up combo exists, so the functor finishes by
				// returning 0.
				if ( skillIndex != -1 )
				{
					owner.skillManager.SetForceNextComboToCurrentSlot( skillIndex );
					BeginAttackState( owner, m_currentAttack );
				}
				else
				{
					return 0;
				}
			}
		}
		
		return PROCESS_RETURN_STATE_NONE;
	}
	
	void BeginAttackState ( NsCharacterObject owner, SkillSlot slotIndex )
	{
		NsAttackStateInfo attackInfo;
		attackInfo.slotIndex = slotIndex;
		attackInfo.skillID = -1;
		owner.stateManager.ChangeState( GameObjectState.ATTACK, attackInfo );
		
		NsSkillSlot skillSlot = owner.skillManager.GetSkillSlot( slotIndex );
		NsSkillScript currSkillScript = skillSlot.script;
		// A reserved skill ID replaces the slot's own script when deciding whether this is a break
		// attack. A break attack is reported to the current play scene.
		if ( skillSlot.reservedSkillID != -1 )
			currSkillScript = NsSingletonManaged<NsScriptManager>.instance.GetSkillScript( skillSlot.reservedSkillID );
		
		if ( currSkillScript.isBreakAttack == true )
		{
			NsPlayScene currScene = NsSingletonBehaviour<NsSceneManager>.instance.curScene as NsPlayScene;
			currScene.SetNpcBreakAttack( owner );
		}
	}
}
