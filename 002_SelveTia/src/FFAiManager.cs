/*
 * Drives an NPC's behaviour as a state machine. There is one functor per AIType; every frame the
 * current functor's Process returns either a new state or PROCESS_RETURN_STATE_NONE, and
 * ChangeAiState then runs OnExit on the old functor and OnEnter on the new one. SelectAttack picks
 * a skill from the attack script using the owner's HP rate and its squared distance to the target.
 * Owner and target are held as weak references, and Initialize must run before the first Update
 * because Update dereferences them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// AI 조종 담당
/// </summary>
public class FFAiManager : MonoBehaviour
{
    [SerializeField]
    private AIType m_initialState = AIType.Idle;
    
    [SerializeField]
    private FFAiFunctor[] m_functors = new FFAiFunctor[ Enum.GetValues( typeof( AIType ) ).Length ];

    AIType m_currentState;

    WeakReference m_owner;
    WeakReference m_targetPlayer;
    public NsCharacterObject targetPlayer { get { return m_targetPlayer != null ? m_targetPlayer.Target as NsCharacterObject : null; } }

    float m_updateIntervalTime;
    float m_currentUpdateTime;

    NsAIAttackScript m_attackScript;
    int m_attackOrderIndex;
    SkillSlot m_selectedSkill;
    SkillSlot m_oldSelectedSkill;
    byte m_numSameAttack;

    public SkillSlot selectedSkill { get { return m_selectedSkill; } }

    void Start()
    {
        // With an interval of 0 the check in Update never returns early, so the current functor
        // runs every frame.
        m_updateIntervalTime = 0.0f; //따로 딜레이 처리를 안하니 간격을 줄이면 몬스터가 너무 빨라짐. 0~150. 을 해도 기존 몬스터들의 0.2와 비슷한 액션 속도
        m_currentUpdateTime = 0.0f;
        m_attackOrderIndex = 0;
    }

    /// <summary>
    /// 최초 초기화에서만 호출
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="attackScriptIndex"></param>
    public void Initialize( NsCharacterObject owner, int attackScriptIndex )
    {
        m_owner = new WeakReference( owner );
        m_targetPlayer = new WeakReference( null );

        m_attackScript = NsSingletonManaged< NsScriptManager >.instance.GetAiAttackScript( attackScriptIndex );
        
        // Forcing is needed because m_currentState still holds the enum's default value. Without
        // it, an initial state equal to that default would never get OnEnter.
        ChangeAiState( m_initialState, true );
    }

    public void SetTargetPlayer( NsCharacterObject player )
    {
        // Requires Initialize, which creates the weak reference. The target may later be collected
        // and then read as null.
        m_targetPlayer.Target = player;
    }

    void Update()
    {
        m_currentUpdateTime += Time.deltaTime;
        if( m_currentUpdateTime < m_updateIntervalTime )
        {
            return;
        }

        // 현재 상태 업데이트. 리턴되는 AIType이 none이 아닌 경우 상태를 변경하여야한다.
        int updateType = m_functors[(int)m_currentState].Process( m_owner.Target as NsCharacterObject, m_targetPlayer.Target as NsCharacterObject );

        if( FFAiFunctor.PROCESS_RETURN_STATE_NONE != updateType )
        {
            ChangeAiState( (AIType)updateType );
        }
    }

    public virtual void ChangeAiState( AIType state, bool isForceChange = false )
    {
        // Returns without any change when the state is already current and the call is not forced,
        // or when no functor is assigned to the current state.
        if( ( m_currentState == state && isForceChange == false ) || 
            null == m_functors[(int)m_currentState] )
        {
            return;
        }
        
        NsCharacterObject owner = m_owner.Target as NsCharacterObject;
        NsCharacterObject targetPlayer = m_targetPlayer.Target as NsCharacterObject;

        NsLog.Log("{0} ai state changed : from {1} to {2}", owner.name, m_currentState.ToString(), state.ToString());

        // Exit runs on the old functor before m_currentState is replaced, so each functor sees its
        // own exit and enter in that order.
        m_functors[(int)m_currentState].OnExit( owner, targetPlayer );
        m_currentState = state;
        m_functors[(int)m_currentState].OnEnter( owner, targetPlayer );
    }

    /// <summary>
    /// 공격 스크립트에 맞는 공격을 골라서 리턴합니다. 선택 방식은 스크립트 따라 결정됩니다.
    /// </summary>
    /// <param name="hpRate"></param>
    /// <param name="sqrDistance"></param>
    /// <returns></returns>
    public SkillSlot SelectAttack(float hpRate, float sqrDistance)
    {
        // Without an attack script, the plain Attack slot is used.
        if (m_attackScript == null)
        {
            return SkillSlot.Attack;
        }
        List<NsAIAttackScript.NsAIAttackInfo> attackList;

     
        // A script with zero or one entry skips all filtering.
        if ( m_attackScript.attackList.Count <= 1 )
		{
			attackList = m_attackScript.attackList;            
		}
        else
        {
            // Keeps the entries whose hpRateCheck is at or above the current HP rate. A zero
            // distanceUnder or distanceOver disables that test for the entry. Distances are
            // compared squared. For example, with sqrDistance 9, an entry with distanceUnder 4 (16
            // ≥ 9) is caught, distanceOver 2 (4 ≤ 9) is channeled, and distanceOver 5 (25 ≤ 9) is
            // excluded.
            var searchList = m_attackScript.attackList.FindAll(info => info.hpRateCheck >= hpRate );

            var catched = searchList.FindAll(info =>
            {
                if (NsMath.Approximately(info.distanceUnder, 0.0f, float.Epsilon))
                {
                    return false;
                }
                return (info.distanceUnder * info.distanceUnder >= sqrDistance);
            });

            var channeled = searchList.FindAll(info => 
            {
                if (NsMath.Approximately(info.distanceOver, 0.0f, float.Epsilon))
                {
                    return false;
                }
                return (info.distanceOver * info.distanceOver <= sqrDistance);
            });

            attackList = catched.Union(channeled).ToList();
            // If no entry matches on distance, the selection falls back to all entries that passed
            // the HP check.
            if (attackList.Count == 0)
            {
                attackList = searchList;
            }
            // OrderBy sorts ascending, so lower priority values come first. This order is what
            // Order mode walks and what the repetition guard scans.
            attackList = attackList.OrderBy(info => {return info.priority;}).ToList();

            
		}
        if (attackList.Count == 0)
        {
            return SkillSlot.Attack;
        }
        SkillSlot skillSlot = SkillSlot.Attack;
		switch ( m_attackScript.selectionType )
		{
		case NsAIAttackScript.AIAttackSelectionType.Order:
			// The index persists across calls and wraps to 0 once it reaches the current list
			// length. That length can change from call to call as the filters change.
			if ( m_attackOrderIndex >= attackList.Count )
			{
				m_attackOrderIndex = 0;
			}
			skillSlot = attackList[m_attackOrderIndex++].skillSlot;
			break;
		case NsAIAttackScript.AIAttackSelectionType.Random:
			// The integer Random.Range excludes its upper bound, so the result is a valid index
			// from 0 to Count-1.
			int rand = UnityEngine.Random.Range(0, attackList.Count);
			skillSlot = attackList[rand].skillSlot;
			break;
		default:
			break;
		}
        
        m_oldSelectedSkill = m_selectedSkill;
        m_selectedSkill = skillSlot;

        // The guard limits repeats of one skill. For the picks A, A, A, the counter reaches 1
        // after the second pick and 2 after the third. At 2 the first list entry with a different
        // skill replaces A and the counter resets. If every entry uses the same skill, the
        // selection stays unchanged.
        if (m_oldSelectedSkill == m_selectedSkill)
        {
            ++m_numSameAttack;

            if (m_numSameAttack > 1)
            {
                for (int i = 0; i < attackList.Count; i++)
                {
                    if (attackList[i].skillSlot != m_selectedSkill)
                    {
                        m_selectedSkill = attackList[i].skillSlot;
                        skillSlot = m_selectedSkill;
                        m_numSameAttack = 0;
                        break;
                    }
                }
            }
        }
        else
        {
            m_numSameAttack = 0;
        }

        return skillSlot;
    }

	public void ClearAttackOrder()
	{
		m_attackOrderIndex = 0;
	}

}
