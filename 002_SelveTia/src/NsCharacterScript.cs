using System;
using UnityEngine;

/// <summary>
/// 캐릭터 스크립트
/// </summary>
[System.Serializable]
public class NsCharacterScript
{
	// 인덱스
	[NsEditorUIAttribute("INDEX", true, isDisable = true)]
	public int index;

	// 프리팹 이름
	[NsEditorUIAttribute("PREFAB", true, width = 200f)]
	public string prefabName;

	// 게임 오브젝트 이름.
	public string objectName;

	// 난이도
	[NsEditorUIAttribute("DIFFICULTY", true)]
	public int difficulty;

	// 이동 속도
	[NsEditorUIAttribute("MOVE_SPEED", true)]
	public float moveSpeed;

	// 이동 속도 - 달리기.
	[NsEditorUIAttribute("MOVE_SPEED_RUN", true)]
	public float moveSpeedRun;

	// 충돌체 반지름 값
	[NsEditorUIAttribute("충돌체 반지름", true)]
	public float col_radius;

	// 충돌체 높이
	[NsEditorUIAttribute("충돌체 높이", true)]
	public float col_height;

	/// <summary>
	/// Holds an index into the skill list table rather than a skill itself.
	/// </summary>
	[NsEditorUIAttribute("SKILL_INDEX", true, tooltip = "SkillList.xml 내의 인덱스")]
	public int skillIndex;

	// 스킬셋
	[NsEditorUILinkAttribute("SKILLSET", typeof(NsCharacterScript), "OnSkillSetLink", tooltip = "스킬 슬롯")]
	public int skillSet = -1;

	// HP
	[NsEditorUIAttribute("HP", true)]
	public float hp;

	// 강인함
	[NsEditorUIAttribute("FORCE_REGIST", true)]
	public float forceRegist;

	// UI에서 보여지는 이름
	[NsEditorUIAttribute("UI_NAME", true, tooltip = "UI에 표시되는 이름의 kEY값(TextScript.xml참고)", width = 100f)]
	public string uiNameKey;

	// UI에서 보여지는 아이콘
	[NsEditorUIAttribute("UI_ICON", true, tooltip = "캐릭터 2D 아이콘 파일 경로(Texture/UI/부터)", width = 150f)]
	public string uiIconFileName;

	// 캐릭터 타입
	[NsEditorUIAttribute("CHARACTER_TYPE", true)]
	public CharacterType characterType;

	// 몬스터 AI 프리팹 이름
	[NsEditorUIAttribute("AI_PREFAB", true, width = 150f)]
	public string aiPrefabName;

	// 몬스터 AI 공격 스크립트 인덱스
	[NsEditorUIAttribute("AI_ATTACK_SCRIPT", true, width = 100f)]
	public int aiAttackScriptIndex;

	// 데미지 포스 적용 여부
	[NsEditorUIAttribute("DAMAGE_FORCE", true, tooltip = "피격 포스 적용 여부")]
	public bool applyDamageForce;

	// 아이템 드랍 테이블
	[NsEditorUILinkAttribute("DROP_ITEM_TABLE_INDEX", typeof(NsCharacterScript), "OnItemTableEditorLink", tooltip = "아이템 드랍 테이블")]
	public int itemDropTableIndex;

	// 리스트에 등록 가능한지 여부
	[NsEditorUIAttribute("Selectable", true, tooltip = "대기방에서 선택가능 여부")]
	public bool isSelectable;

	// 캐릭터가 공격할 수 있는 최대 사정범위 거리
	[NsEditorUIAttribute("ATTACK_RANGE", true)]
	public float attackRange;

    // 애니메이션의 로컬포지션 위치가 (0, 0, 0)이 아닌 음수일 경우만 입력해서 사용
    [NsEditorUIAttribute("INITIAL_HEIGHT_POS", true)]
    public float initialHeightPos;

    // 몬스터 AI에서, 상태가 변경되는 다음 스톱까지의 시간
    [NsEditorUIAttribute("AI_THINK_TIME", true, tooltip = "다음 행동을 결정하기 위한 간격 시간")]
	public float thinkingIntervalTime;

	// 몬스터 AI에서 다른 상태로 변경 가능한지 여부 확률(0~1)
	[NsEditorUIAttribute("AI_STATE_CHANGE_RATE", true, tooltip = "상태 변경 조건에 만족했을때 변경할 확률. 최대 1")]
	public float stateChangeRate;

	// 몬스터 AI에서 타겟(플레이어)를 찾아낼 시야 거리
	[NsEditorUIAttribute("AI_SIGHT", true, tooltip = "플레이어를 찾아내는 최대 시야거리")]
	public float sight;

	// 이름
	[NsEditorUIAttribute("NAME", true, width = 100f)]
	public string name = string.Empty;


	/// <summary>
	/// These defaults hold only for records made directly; the parser replaces most of them with
	/// its own fallbacks. For example, col_radius and hp both become 0 when their attribute is
	/// missing.
	/// </summary>
	public NsCharacterScript() 
	{
		// Collision radius 0.5 and height 2 describe a capsule about one unit wide and two units
		// tall.
		this.col_radius = 0.5f;
		this.col_height = 2f;
		this.hp = 100f;
		this.characterType = CharacterType.Player;
		this.applyDamageForce = true;
		this.isSelectable = false;
		this.attackRange = 1f;
		this.initialHeightPos = 0f;
		this.thinkingIntervalTime = 0f;
		// A rate of 1 means a state change always happens once its condition is met.
		this.stateChangeRate = 1f;
		this.sight = 5.0f;
	}
}
