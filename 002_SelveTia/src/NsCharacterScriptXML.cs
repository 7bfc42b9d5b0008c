/// <summary>
/// Element and attribute names of character script XML, with one INFO element per character.
/// </summary>
public static class NsCharacterScriptXML
{
	//---------------------------------------------------------------------------
	// ROOT
	//---------------------------------------------------------------------------

	public const string ELEM_ROOT		= "ROOT";

	// INFO_LIST
	public const string ELEM_INFO_LIST	= "INFO_LIST";
	public const string ELEM_INFO		= "INFO";


	//---------------------------------------------------------------------------
	// ATTRIB
	//---------------------------------------------------------------------------

	public const string ATTRIB_INDEX				= "INDEX";
	public const string ATTRIB_NAME					= "NAME";
	public const string ATTRIB_PREFAB				= "PREFAB";
	public const string ATTRIB_DIFFICULTY			= "DIFFICULTY";			// 난이도
	public const string ATTRIB_OBJECT_NAME			= "OBJECT_NAME";		// 오브젝트 이름
	public const string ATTRIB_SKILL_INDEX			= "SKILL_INDEX";
	public const string ATTRIB_MOVE_SPEED			= "MOVE_SPEED";
	public const string ATTRIB_MOVE_SPEED_RUN		= "MOVE_SPEED_RUN";
	public const string ATTRIB_COL_RADIUS			= "COL_RADIUS";
	public const string ATTRIB_COL_HEIGHT			= "COL_HEIGHT";
	public const string ATTRIB_SKILLSET				= "SKILLSET";
	public const string ATTRIB_HP					= "HP";
	/// <summary>
	/// FORCE_REGIST is meant only for client tests in the map editor and in replay.
	/// </summary>
	public const string ATTRIB_FORCEREGIST			= "FORCE_REGIST";		// 클라이언트 테스트용(Map Editor, Replay)
	/// <summary>
	/// UI_NAME is blank for dummy characters created at runtime. Projectiles also appear in the
	/// replay list.
	/// </summary>
	public const string ATTRIB_UI_NAME				= "UI_NAME";			// replay UI 에서 캐릭터 리스트에 표시되는 이름 (동적으로 생성된 더미 캐릭터는 빈칸 // 투사체도 캐릭터 리스트에서 보여줌)
	public const string ATTRIB_UI_ICON				= "UI_ICON";			// replay UI 에서 캐릭터 리스트에 표시되는 아이콘
	public const string ATTRIB_UI_SELECTABLE		= "UI_SELECTABLE";		// replay UI의 character_target에서 이 객체가 Targetable 인지
	public const string ATTRIB_CHARACTER_TYPE		= "CHARACTER_TYPE";		// 캐릭터 타입(Player, NPC, Tower)
	/// <summary>
	/// DAMAGE_FORCE scales the external force on the character: 1 is normal, 2 doubles it and 0.5
	/// halves it.
	/// </summary>
	public const string ATTRIB_DAMAGE_FORCE			= "DAMAGE_FORCE";		// 이 캐릭터에게 가해지는 에너지 총량에 대한 비율(1이 기본이고, 2면 2배의 외력이 가해지고 0.5면 절반으로 줄어드는 효과를 나타냄)
	public const string ATTRIB_AI					= "AI_PREFAB";			// NPC에서 사용될 AI Prefab 지정 ([3.1.306 version])
	public const string ATTRIB_AI_ATTACK_SCRIPT		= "AI_ATTACK_SCRIPT";	// NPC에서 사용될 Attack AI 지정(string, attack AI가 없으면 아무것도 지정 x) ([3.1.306 version])
	/// <summary>
	/// Drop tables have expired, but the attribute is kept because payback_npc_info.xml and
	/// npc.bytes still carry it and must not be changed.
	/// </summary>
	public const string ATTRIB_ITEM_DROP_TABLE_INDEX= "DROP_ITEM_TABLE_INDEX";// 아이템 DropTableIndex, 전체 만료되었지만 payback_npc_info.xml, npc.bytes파일은 건드리지 말라고 함(SW-1462)
	public const string ATTRIB_ATTACK_RANGE			= "ATTACK_RANGE";		// 몬스터 어택 가능 타겟 검색 거리
	/// <summary>
	/// INITIAL_HEIGHT_POS sets a default base height so that monster widgets stay in place on
	/// uneven ground.
	/// </summary>
	public const string ATTRIB_INITIAL_HEIGHT_POS	= "INITIAL_HEIGHT_POS";	// 몬스터 Base 위치의 Default Height (평평하지 않은 지형에서 몬스터 위젯등이 이상해지는 일 방지 목적)
	public const string ATTRIB_AI_THINK_TIME 		= "AI_THINK_TIME";		// AI 생각 시간
	public const string ATTRIB_AI_STATE_CHANGE_RATE = "AI_STATE_CHANGE_RATE";// AI STATE 변경 주기 값(maybe frame count)
	/// <summary>
	/// Sight past walls is usable only in replay and in the map editor.
	/// </summary>
	public const string ATTRIB_AI_SIGHT				= "AI_SIGHT";			// AI 벽넘어.. 시야 계산 (리플레이/맵에디터에서만 사용할 수 있음)
}
