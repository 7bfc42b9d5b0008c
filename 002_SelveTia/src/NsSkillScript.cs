/*
 * Defines the in-memory form of one skill, a skill set that places skill IDs into slots, and a
 * bundle that groups the skills read from one list file; the editor attributes describe how each
 * field is shown, NsSkillScriptParser fills the fields from XML, and NsScriptManager indexes
 * skills by skillID and skill sets by index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class NsSkillScript
{	
	// 스킬 ID
	[NsEditorUIAttribute("ID", true, isDisable = true)]
	public int skillID;

	// 스킬 이름
	[NsEditorUIAttribute("NAME", true, width = 100f)]
	public string name;

	// 스킬이 시작됬을 때 재생할 애니메이션
	[NsEditorUIAttribute("ANIMATION_START", true)]
	public AnimationIndex	aniIndexStart;

	// 스킬 시전 중에 반복재생할 애니메이션
	[NsEditorUIAttribute("ANIMATION_ING", true)]
	public AnimationIndex	aniIndexIng;

	// 스킬 시전이 종료될 때 재생할 애니메이션
	[NsEditorUIAttribute("ANIMATION_END", true)]
	public AnimationIndex	aniIndexEnd;

	// 스킬 사용시 상대 캐릭터에 설정된 Notice 상태의 캐릭터들의 Animation.
	[NsEditorUIAttribute("NOTICE_ANIMATION", true)]
	public AnimationIndex aniIndexNotice;

	// 스킬 사용 후 다음 스킬을 사용가능하게 될때까지의 시간
	[NsEditorUIAttribute("COOLTIME", true)]
	public float		coolTime;

	// 스킬 시전 중에 새로운 스킬입력에 반응하는 최소시점
	[NsEditorUIAttribute("INPUT_TIME", true)]
	public float 		inputTime;

	// 스킬 시전 중에 새로운 스킬입력이 씹히는 최대시간
	[NsEditorUIAttribute("IGNORE_INPUT_TIME", true)]
	public float		ignoreInputTime;

	// 충돌체 모양
	[NsEditorUIAttribute("COLLIDER_SHAPE", true, tooltip = "충돌체 모양")]
	public ColliderShape		colliderShape;

	// 충돌체 타입에 따라 바뀌는 정보
	[NsEditorUICustomAttribute("Collider Info 0", typeof(NsSkillScript), "ShowColliderInfo0Editor", tooltip = "충돌체 타입에 따라 바뀌는 정보")]
	public float		colliderInfo0X;

	[NsEditorUICustomAttribute("Collider Info 1", typeof(NsSkillScript), "ShowColliderInfo0Editor", tooltip = "충돌체 타입에 따라 바뀌는 정보")]
	public float		colliderInfo0Y;

	[NsEditorUICustomAttribute("Collider Info 2", typeof(NsSkillScript), "ShowColliderInfo0Editor", tooltip = "충돌체 타입에 따라 바뀌는 정보")]
	public float		colliderInfo0Z;

	// 충돌체 타입에 따라 바뀌는 정보
	[NsEditorUICustomAttribute("Collider Info 3", typeof(NsSkillScript), "ShowColliderInfo1Editor", tooltip = "충돌체 타입에 따라 바뀌는 정보")]
	public float		colliderInfo1X;

	[NsEditorUICustomAttribute("Collider Info 4", typeof(NsSkillScript), "ShowColliderInfo1Editor", tooltip = "충돌체 타입에 따라 바뀌는 정보")]
	public float		colliderInfo1Y;

	[NsEditorUICustomAttribute("Collider Info 5", typeof(NsSkillScript), "ShowColliderInfo1Editor", tooltip = "충돌체 타입에 따라 바뀌는 정보")]
	public float		colliderInfo1Z;

	// 스킬 적용 사정거리
	[NsEditorUIAttribute("RANGE", true)]
	public float 		skillRange;

	// 스킬 사운드 파일이름
	[NsEditorUIAttribute("SKILL_SOUND", true, width = 100f)]
	public string		sound;

	// 스킬 시전 중에 이동가능한지?
	[NsEditorUIAttribute("IS_MOVABLE", true)]
	public bool			isMoveable;

	// 캐릭터 회전고정 여부
	[NsEditorUIAttribute("FIX_ROTATE", true)]
	public bool		    isFixRotate;
    
    // 충돌체 추적 여부
    [NsEditorUIAttribute("IS_COLLIDER_FOLLOW", true)]
    public bool		    isColliderFollow;

	// 중복 충돌 허용 여부
	[NsEditorUIAttribute("IS_ALLOW_DUPLICATE_COLLISION", true)]
	public bool			isAllowDuplicateCollision;

	// 피격시 현재동작을 멈추고 스킬을 재생할지에 대한 여부
	[NsEditorUIAttribute("IS_BREAK_ATTACK", true)]
	public bool			isBreakAttack;

	// 스킬 설명 스트링 키
	[NsEditorUIAttribute("DESC_STRING_KEY", true)]
	public string		descStringKey;

	// 캐릭터에 적용할 버프 인덱스
	[NsEditorUIAttribute("BUFF_INDEX", true)]
	public int 			buffIndex;

	[NsEditorUILinkAttribute("HIT_EFFECT_INDEX", typeof(NsSkillScript), "OnEffectIndexLink")]
	public int 			hitEffectIndex;

	[NsEditorUILinkAttribute("DAMAGE_INDEX", typeof(NsSkillScript), "OnDamageIndexLink")]
	public int 			damageIndex;

	[NsEditorUILinkAttribute("SKILL_CAMERA", typeof(NsSkillScript), "OnCameraShakeLink", tooltip = "스킬 사용시 카메라 shake")]
	public int 			skillCameraIndex;

	[NsEditorUILinkAttribute("COLLISION_CAMERA", typeof(NsSkillScript), "OnCameraShakeLink", tooltip = "스킬 적중시 카메라 shake")] 
	public int 			collisionCameraIndex;

	// 스킬 사용 슬롯에 쓰일 아이콘 파일명
	[NsEditorUIAttribute("스킬 아이콘 파일 경로(Texture/UI/부터)", true, width = 150f)]
	public string		iconFileName;


	[NsEditorUIAttribute("TELEPORT_X", true)]
	public float		teleportX;

	[NsEditorUIAttribute("TELEPORT_Z", true)]
	public float		teleportZ;

	[NsEditorUIAttribute("TELEPORT_ANGLE", true)]
	public float		teleportAngle;

	[NsEditorUIAttribute("SKILL_AREA_TYPE", true, tooltip = "스킬 영역 표시 타입")]
	public NsSkillAreaType	skillAreaType;

	
	//	스킬 이벤트 맵
	public Dictionary<SkillEventType, List<NsSkillActionInfo>> eventMap;
	
	
	/// <summary>
	/// The link-style indexes start at -1 as the unset value, while numeric tuning fields start at
	/// 0 and strings start empty.
	/// </summary>
	public NsSkillScript ()
	{
		skillID = -1;
		name = string.Empty;
		aniIndexStart = AnimationIndex.None;
		aniIndexIng = AnimationIndex.None;
		aniIndexEnd = AnimationIndex.None;
		aniIndexNotice = AnimationIndex.None;
		coolTime = 0;
		inputTime = 0;
		ignoreInputTime = 0;
		colliderShape = ColliderShape.None;
		colliderInfo0X = 0;
		colliderInfo0Y = 0;
		colliderInfo0Z = 0;

		colliderInfo1X = 0;
		colliderInfo1Y = 0;
		colliderInfo1Z = 0;

		isMoveable = false;
		isFixRotate = false;
        isColliderFollow = false;
		isAllowDuplicateCollision = false;
		isBreakAttack = false;
		buffIndex = -1;
		hitEffectIndex = -1;
		damageIndex = -1;
		skillCameraIndex = -1;
		collisionCameraIndex = -1;
		iconFileName = string.Empty;
		teleportX = 0;
		teleportZ = 0;
		teleportAngle = 0;

		sound = string.Empty;

		eventMap = new Dictionary<SkillEventType, List<NsSkillActionInfo>>();

		// Every SkillEventType from 0 up to, but not including, Max gets its own empty list, so
		// the parser can append to GetActionList's result without a presence check.
		for(int i=0; i<(int)SkillEventType.Max; ++i)
		{
			eventMap.Add((SkillEventType)i, new List<NsSkillActionInfo>());
		}
	}

	public Vector3 GetColliderInfo0()
	{
		// Packs the first group of three collider values into one vector; how it is read depends
		// on colliderShape.
		return new Vector3(colliderInfo0X, colliderInfo0Y, colliderInfo0Z);
	}

	public Vector3 GetColliderInfo1()
	{
		return new Vector3(colliderInfo1X, colliderInfo1Y, colliderInfo1Z);
	}

	public AnimationIndex[] GetAnimationIndex()
	{
		// The array is sized by SkillAnimationNode.Max, and the three assignments below fill
		// Enter, Ing and Exit; any other slot keeps the enum's default value, and aniIndexNotice
		// is not included.
		AnimationIndex[] result = new AnimationIndex[(int)(SkillAnimationNode.Max)];
		result[(int)SkillAnimationNode.Enter] = aniIndexStart;
		result[(int)SkillAnimationNode.Ing] = aniIndexIng;
		result[(int)SkillAnimationNode.Exit] = aniIndexEnd;

		return result;
	}

	public List<NsSkillActionInfo> GetActionList (SkillEventType eventType)
	{
		// Uses the dictionary indexer, so an event type outside the range the constructor filled
		// throws KeyNotFoundException.
		return eventMap[eventType];
	}
}

public class NsSkillSetScript
{
	public int					index;
	public string				name = string.Empty;

	public int[]				slotSkills;		// 스킬 슬롯에 할당된 스킬 아이디   // SkillSlot 갯수 만큼

	public NsSkillSetScript()
	{
		// One entry per slot up to MaxAllSkillSlot, all 0 until the parser fills them.
		slotSkills = new int[(int)SkillSlot.MaxAllSkillSlot];
	}

	public SkillSlot FindSlot(int skillIndex)
	{
		// Returns the first slot holding skillIndex; for example, slotSkills {101, 205, ...}
		// searched for 205 gives (SkillSlot)1. MaxAllSkillSlot is the not-found value, and because
		// unfilled slots are 0, searching for 0 hits the first empty slot.
		for (int i = 0; i < slotSkills.Length; ++i)
		{
			if (slotSkills[i] == skillIndex)
				return (SkillSlot)i;
		}
		
		return SkillSlot.MaxAllSkillSlot;
	}
}

public class NsSkillBundle
{
	public NsSkillListInfo			info;
	public List<NsSkillScript>		skillList;
	
	public NsSkillBundle()
	{
		skillList = new List<NsSkillScript>();
	}
	
	public void Reset()
	{
		// Empties the skill list but keeps info.
		skillList.Clear();
	}
}
