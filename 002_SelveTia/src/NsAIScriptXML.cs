/// <summary>
/// Defines the vocabulary of a behavior-tree AI script. AIBehaviorNodeType lists the node kinds:
/// composites, decorators, actions and conditionals. AIBehaviorReturnCode gives the three results a
/// node can report, and the smaller enums give the option values that nodes take. NsAIScriptXML
/// holds the script's XML element and attribute names; most element names are the node kind in
/// upper snake case, as Action_FindNearTarget and ACTION_FIND_NEAR_TARGET. Each kind's
/// NsAIGenericMenu attribute pairs a category with a label and a Korean text stating its results.
/// </summary>
public enum AIBehaviorNodeType {

	/// <summary>
	/// None sits at -1 so Root is 0 and the kinds count up without gaps; Max is then 14, the number
	/// of kinds from Root through Conditional_DistanceOfTarget.
	/// </summary>
	None = -1,

	// BT_ROOT
	[NsAIGenericMenu(AIBehaviorNodeCategoryType.None, "Root", "")]
	Root,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Composites, "Sequence", "자식 노드를 차례대로 실행하며, 자식노드 중 하나가 실패하면 바로 실행을 멈추고 Failure를 리턴한다.\n모든 자식노드가 성공하면 Success을 리턴한다.")]
	Sequence,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Composites, "Selector", "자식 노드를 차례대로 실행하며, 자식노드 중 하나가 성공하면 바로 실행을 멈추고 Success을 리턴한다.\n모든 자식노드가 실패하면 Failure를 리턴한다.")]
	Selector,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Decorators, "Timer", "타이머에 의해 자식노드를 수행한다. 아직 지정된 시간이 안됐으면 Running을 리턴한다.\n지정된 시간이 경과되면 자식노드의 결과값을 리턴한다. ")]
	Timer,

	/// <summary>
	/// The braced placeholders are the exact strings of ATTRIB_CHANGER_CASE_RETURN_CODE and
	/// ATTRIB_CHANGER_RESULT_RETURN_CODE, so renaming either constant leaves this text out of step
	/// with them.
	/// </summary>
	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Decorators, "Changer", "자식 노드 결과값이 {CASE_RETURN_CODE}이면 {RESULT_RETURN_CODE}로 바꾼다.")]
	Changer,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Actions, "Attack", "현재 방향으로 공격 input을 생성한다.")]
	Action_Attack,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Actions, "Attack To Target", "타겟이 지정돼 있으면, 타겟을 향해 공격 input을 생성한다. 생성 성공시 Success를 리턴한다.\n지정된 타겟이 없으면 Fail을 리턴한다.\n타겟이 입력범위에 위치하지 않으면 Fail을 리턴한다.")]
	Action_AttackToTarget,

	/// <summary>
	/// The example uses the attribute strings TARGET, TEAM_TYPE, RANGE and EXCLUDED_STATE_LIST from
	/// the ATTRB_ constants; Player and Enemy are members of AITargetObjectType and
	/// AITargetTeamType, and DEAD|RESPAWN joins two GameObjectState names with a pipe.
	/// </summary>
	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Actions, "Find Near Target", "가장 가까운 타겟 하나를 지정한다. 성공시 Success를 리턴한다.\n아래 조건에 일치하지 객체가 없으면 Fail을 리턴한다.\n ex) TARGET=\"Player\" TEAM_TYPE=\"Enemy\" RANGE=\"10\" EXCLUDED_STATE_LIST=\"DEAD|RESPAWN\" \n=> (ai를 수행하는 npc가 레드팀이라고 가정)\n=> npc와 범위 10내에 있는 블루팀 플레이어 중에서\n   DEAD 또는 RESPAWN 상태가 아닌 플레이어 중 가장 가까운 플레이어를 타겟으로 지정하고 Success를 리턴한다.")]
	Action_FindNearTarget,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Actions, "Move To Target", "타겟이 있으면 타겟 오브젝트를 향해 이동 input을 생성한다. 생성 성공시 Success를 리턴한다.\n지정된 타겟이 없으면 Fail을 리턴한다.\n")]
	Action_MoveToTarget,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Actions, "Move To My GenPoint", "자기 젠포인트를 향해 이동 input을 생성한다.")]
	Action_MoveToMyGenPoint,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Actions, "Only Look at Target", "타겟이 있으면 타겟 오브젝트를 향해 회전한다 성공시 Success를 리턴한다.\n지정된 타겟이 없으면 Fail을 리턴한다.")]
	Action_LookAtTarget,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Actions, "Clear Target", "타겟 정보를 클리어한다. Success를 리턴한다.")]
	Action_ClearTarget,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Conditionals, "Is State", "검사 대상이 특정 상태이면 Suceess를 리턴한다.\n검사 대상이 유효하지 않으면 Fail을 리턴한다.")]
	Conditional_IsState,

	[NsAIGenericMenu(AIBehaviorNodeCategoryType.Conditionals, "Distance of", "해당 대상과 거리를 비교해, 조건에 맞으면 Success를 리턴한다.\n검사 대상이 유효하지 않으면 Fail을 리턴한다.")]
	Conditional_DistanceOfTarget,

	Max,
}

/// <summary>
/// Failure is 0, so default(AIBehaviorReturnCode) and an unassigned field read as Failure; Running
/// marks a node that has not finished, such as a Timer whose time has not yet passed.
/// </summary>
public enum AIBehaviorReturnCode
{
	Failure,
	Success,
	Running,
}

public enum AIConditionalBoolean
{
	False,
	True,
}

public enum AIConditionSubject
{
	Owner,
	Target,
}

public enum AIConditionComparer
{
	/// <summary>
	/// Each comparer carries its operator as NsUIText; the And forms include equality, so with a
	/// limit of 10 a distance of 10 passes AndOver and AndUnder but fails Over and Under.
	/// </summary>
	[NsUIText(">=")]
	AndOver,

	[NsUIText("<=")]
	AndUnder,

	[NsUIText(">")]
	Over,

	[NsUIText("<")]
	Under,
}

public enum AIConditionDistanceObject
{
	CurrentTarget,
	MyGenPoint,
}

public enum AITargetObjectType
{
	Player,
	Npc,
}

public enum AITargetTeamType
{
	None,
	MyTeam,
	Enemy,
}

public enum AIType
{
	/** Idle type */
	Idle,

	/** Find Player type */
	FindPlayer,

	/** Notice Player type */
	NoticePlayer,

	/** Charge To Player type */
	ChargeToPlayer,

	/** Attack type */
	Attack,

	/** Damage type */
	Damage,

	/** Spawn type */
	Spawn,

	/** Retreat type */
	Retreat,
}

public static class NsAIScriptXML
{
	//---------------------------------------------------------------------------
	// ROOT
	//---------------------------------------------------------------------------

	public const string ELEM_ROOT		= "ROOT";

	// AI_LIST
	public const string ELEM_AI_LIST	= "AI_LIST";
	public const string ELEM_AI			= "AI";

	public const string ATTRIB_INDEX		= "INDEX";
	public const string ATTRIB_NAME			= "NAME";
	public const string ATTRIB_DESCRIPTION	= "DESCRIPTION";

	// AGGRO
	public const string ELEM_AGGRO						= "AGGRO";
	public const string ATTRIB_UPDATE_TIME				= "UPDATE_TIME";
	public const string ELEM_AGGRO_CONDITIONAL_LIST		= "AGGRO_CONDITIONAL_LIST";
	public const string ELEM_AGGRO_CONDITIONAL			= "AGGRO_CONDITIONAL";
	public const string ATTRIB_AGGRO_TYPE				= "TYPE";
	public const string ATTRIB_TARGET_OBJECT_TYPE		= "TARGET_OBJECT_TYPE";
    public const string ATTRIB_TARGET_TEAM_TYPE			= "TARGET_TEAM_TYPE";

	// BT_ROOT
	public const string ELEM_BEHAVIOR_TREE				= "BEHAVIOR_TREE";
	/// <summary>
	/// BT_ROOT stands for AIBehaviorNodeType.Root and is the only node element whose name does not
	/// follow the upper-snake-case form of its enum member.
	/// </summary>
	public const string ELEM_BT_ROOT					= "BT_ROOT";
	public const string ELEM_SEQUENCE					= "SEQUENCE";
	public const string ELEM_SELECTOR					= "SELECTOR";
	public const string ELEM_TIMER						= "TIMER";
	public const string ATTRIB_INTERVAL_TIME			= "INTERVAL_TIME";
	public const string ELEM_CHANGER					= "CHANGER";
	public const string ATTRIB_CHANGER_CASE_RETURN_CODE	= "CASE_RETURN_CODE";
    public const string ATTRIB_CHANGER_RESULT_RETURN_CODE	= "RESULT_RETURN_CODE";
	public const string ELEM_ACTION_ATTACK				= "ACTION_ATTACK";
	public const string ELEM_ACTION_ATTACK_TO_TARGET	= "ACTION_ATTACK_TO_TARGET";
	/// <summary>
	/// Some attribute constants use the ATTRB_ prefix instead of ATTRIB_; both prefixes name
	/// attributes, so search for both when looking one up.
	/// </summary>
	public const string ATTRB_SKILL_SLOT_INDEX			= "SKILL_SLOT_INDEX";
	public const string ATTRB_INPUT_RANGE				= "INPUT_RANGE";
	public const string ELEM_ACTION_FIND_NEAR_TARGET	= "ACTION_FIND_NEAR_TARGET";
	public const string ATTRB_TARGET					= "TARGET";
	public const string ATTRB_TEAM_TYPE					= "TEAM_TYPE";
	public const string ATTRB_RANGE						= "RANGE";
	public const string ATTRB_EXCLUDED_STATE			= "EXCLUDED_STATE_LIST";
	public const string ELEM_ACTION_MOVE_TO_TARGET		= "ACTION_MOVE_TO_TARGET";
	public const string ELEM_ACTION_MOVE_TO_MY_GEN_POINT= "ACTION_MOVE_TO_MY_GEN_POINT";
	public const string ELEM_ACTION_LOOK_AT_TARGET		= "ACTION_LOOK_AT_TARGET";
	public const string ELEM_ACTION_CLEAR_TARGET		= "ACTION_CLEAR_TARGET";
	public const string ELEM_CONDITIONAL_IS_STATE		= "CONDITIONAL_IS_STATE";
	public const string ATTRIB_CONDITION_SUBJECT		= "SUBJECT";
	public const string ATTRIB_IS_EQUAL					= "IS_EQUAL";
	public const string ATTRIB_STATE					= "STATE";
	public const string ELEM_CONDITIONAL_DISTANCE_OF_TARGET	= "CONDITIONAL_DISTANCE_OF_TARGET";
	public const string ATTRIB_COMPARER					= "COMPARER";
}
