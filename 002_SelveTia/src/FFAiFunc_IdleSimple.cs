/*
 * Keeps the NPC idle. Every thinkingIntervalTime seconds of scaled time, it rolls a random chance
 * to return 1.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_IdleSimple : FFAiFunctor
{
	// 생성자
	public FFAiFunc_IdleSimple ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		m_currentIntervalTime = 0.0f;
		owner.stateManager.ChangeState( GameObjectState.IDLE, null );
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player  )
	{
		// While the player is dead the timer is not advanced, so no roll happens.
		if ( player.IsDead() == true )
			return PROCESS_RETURN_STATE_NONE;
			
		m_currentIntervalTime += Time.deltaTime;
				
		if ( m_currentIntervalTime >= owner.property.thinkingIntervalTime )
		{
			m_currentIntervalTime = 0.0f;
			// stateChangeRate acts as a probability, so 0.3 gives about a 30% chance per check.
			// The timer was already reset whether or not the roll succeeds.
			if ( owner.property.stateChangeRate >= Random.Range( 0.0f, 1.0f ) )
			{
				return 1;
			}
		}
		
		return PROCESS_RETURN_STATE_NONE;
	}
}
