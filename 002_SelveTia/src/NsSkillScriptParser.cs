/*
 * Reads the encrypted skill XML files into skill bundles and skill sets. LoadAllSkill first reads
 * the SkillList index of list IDs and file names, then loads one bundle per entry through
 * LoadSkillBundle. That method builds each skill with LoadSkill, which in turn builds each event
 * action with CreateActionInfoXml. LoadSkillSet separately reads SkillSetScript into a map keyed
 * by set index. Both public loaders clear their target collection before filling it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class NsSkillScriptParser
{
	//---------------------------------------------------------------------------------------------
	public static void LoadAllSkill(ref List<NsSkillBundle> bundleList)
	{
		// Clearing first drops bundles from any earlier load; new bundles are appended in the
		// order their entries appear in SkillList.
		bundleList.Clear();
		List<NsSkillListInfo> skillInfoList = new List< NsSkillListInfo >();

		LoadSkillInfo(ref skillInfoList);

		XmlDocument xmlDoc = new XmlDocument();
		for(int i = 0;i < skillInfoList.Count;i++)
		{
			NsSkillListInfo info = skillInfoList[i];
			NsSkillBundle bundle = LoadSkillBundle(info, xmlDoc);
			bundleList.Add(bundle);
		}
	}

	//---------------------------------------------------------------------------------------------
	public static void LoadSkillInfo(ref List<NsSkillListInfo> skillList)
	{
		XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Skill/SkillList");
		
		XmlElement xmlRoot = doc.DocumentElement;
		// With no root element the method logs and returns with skillList unchanged, so
		// LoadAllSkill then adds no bundles.
		if(null == xmlRoot)
		{
			NsLog.Error("Cannot Load SkillList Xml.");
			return;
		}
		
		XmlNode rootNode = null;
		
		// INFO_LIST must exist under the root, or the SelectNodes call on the null result throws.
		rootNode = xmlRoot.SelectSingleNode("INFO_LIST");

		XmlNodeList nodeList = rootNode.SelectNodes("INFO");
		for(int i = 0;i < nodeList.Count;i++)
		{
			XmlElement element = nodeList[i] as XmlElement;
			
			// Assigning fields to a local declared without new compiles only because
			// NsSkillListInfo is a struct, so Add stores a copy of it.
			NsSkillListInfo info;
			info.listID = NsStringUtil.ToInt(element.GetAttribute("LIST_ID"), 0);
			info.fileName = element.GetAttribute("NAME");

			skillList.Add(info);
		}
	}

	//---------------------------------------------------------------------------------------------
	public static NsSkillBundle LoadSkillBundle(NsSkillListInfo info, XmlDocument xmlDoc = null)
	{
		// The path is the skill folder followed by the NAME attribute from the list entry.
		string filePath = string.Format("{0}{1}", "ScriptEncrypted/Skill/", info.fileName);

		xmlDoc = NsSecurity.LoadXmlDecrypt(filePath);

		NsSkillBundle bundle = new NsSkillBundle();
		bundle.info = info;

		XmlElement xmlRoot = xmlDoc.DocumentElement;
		
		XmlNode rootNode = xmlRoot.SelectSingleNode("INFO_LIST");
		
		XmlNodeList nodeList = rootNode.SelectNodes("INFO");

		// Skills keep document order inside the bundle; duplicate IDs are not checked here and
		// surface only when NsScriptManager.SetSkillMap adds them to a dictionary.
		for(int i = 0;i < nodeList.Count;i++)
		{
			XmlElement element = nodeList[i] as XmlElement;
			
			NsSkillScript skill = LoadSkill(element);
			bundle.skillList.Add(skill);
		}
	
		return bundle;
	}

//---------------------------------------------------------------------------------------------
//---------------------------------------------------------------------------------------------
	public static NsSkillScript LoadSkill(XmlElement elemNode)
	{
		NsSkillScript script = new NsSkillScript();

		script.skillID =					NsStringUtil.ToInt(elemNode.GetAttribute("ID"), 0);
		script.name =						elemNode.GetAttribute("NAME");

		script.aniIndexStart =				NsStringUtil.ToEnum<AnimationIndex>(elemNode.GetAttribute("ANIMATION_START"), AnimationIndex.None);
		script.aniIndexIng =				NsStringUtil.ToEnum<AnimationIndex>(elemNode.GetAttribute("ANIMATION_ING"), AnimationIndex.None);
		script.aniIndexEnd =				NsStringUtil.ToEnum<AnimationIndex>(elemNode.GetAttribute("ANIMATION_END"), AnimationIndex.None);
		script.aniIndexNotice =				NsStringUtil.ToEnum<AnimationIndex>(elemNode.GetAttribute("NOTICE_ANIMATION"), AnimationIndex.None);

		script.coolTime =					NsStringUtil.ToFloat(elemNode.GetAttribute("COOLTIME"), 0);		//< 쿨타임
		script.inputTime =					NsStringUtil.ToFloat(elemNode.GetAttribute("INPUT_TIME"), 0);	// 입력 딜레이
		script.ignoreInputTime =			NsStringUtil.ToFloat(elemNode.GetAttribute("IGNORE_INPUT_TIME"), 0);	// 타격같은 게 들어오면 시간되도 받지 않는다

		script.colliderShape =				NsStringUtil.ToEnum<ColliderShape>(elemNode.GetAttribute("COLLIDER_SHAPE"), ColliderShape.None);
		script.colliderInfo0X =				NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_0"), 0);
		script.colliderInfo0Y =				NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_1"), 0);
		script.colliderInfo0Z =				NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_2"), 0);
		script.colliderInfo1X =				NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_3"), 0);
		script.colliderInfo1Y =				NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_4"), 0);
		script.colliderInfo1Z =				NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_5"), 0);

		script.skillRange =					NsStringUtil.ToFloat(elemNode.GetAttribute("RANGE"), 0);

		script.isMoveable =					NsStringUtil.ToBoolean(elemNode.GetAttribute("IS_MOVABLE"), false);				// 스킬 설정 상태에서 움직일 수 있다
		script.isFixRotate =				NsStringUtil.ToBoolean(elemNode.GetAttribute("FIX_ROTATE"), false);				// 스킬 모션 동안 회전을 고정한다
		script.isColliderFollow =			NsStringUtil.ToBoolean(elemNode.GetAttribute("IS_COLLIDER_FOLLOW"), false);		// 충돌이벤트 처리시 충돌체 위치 갱신 여부
		script.isAllowDuplicateCollision =	NsStringUtil.ToBoolean(elemNode.GetAttribute("IS_ALLOW_DUPLICATE_COLLISION"), false);
		script.isBreakAttack =				NsStringUtil.ToBoolean(elemNode.GetAttribute("IS_BREAK_ATTACK"), false);		// 타격을 받을시 취소될 수 있는 지 여부

		script.descStringKey =				elemNode.GetAttribute("DESC_STRING_KEY");

		script.buffIndex =					NsStringUtil.ToInt(elemNode.GetAttribute("BUFF_INDEX"), -1);						// 스킬 버프
		script.hitEffectIndex =				NsStringUtil.ToInt(elemNode.GetAttribute("HIT_EFFECT_INDEX"), -1);					// 히트 시 이펙트
		// damageIndex and the two camera indexes use 0 as their fallback value, while buffIndex
		// and hitEffectIndex use -1.
		script.damageIndex =				NsStringUtil.ToInt(elemNode.GetAttribute("DAMAGE_INDEX"), 0);					// 스킬 데미지 인덱스
		script.skillCameraIndex =			NsStringUtil.ToInt(elemNode.GetAttribute("SKILL_CAMERA"), 0);
		script.collisionCameraIndex =		NsStringUtil.ToInt(elemNode.GetAttribute("COLLISION_CAMERA"), 0);

		script.iconFileName =				elemNode.GetAttribute("UI_ICON");

		script.teleportX =					NsStringUtil.ToFloat(elemNode.GetAttribute("TELEPORT_X"), 0);
		script.teleportZ =					NsStringUtil.ToFloat(elemNode.GetAttribute("TELEPORT_Z"), 0);
		script.teleportAngle =   			NsStringUtil.ToFloat(elemNode.GetAttribute("TELEPORT_ANGLE"), 0);

		// Arrow is the fallback passed for SKILL_AREA_TYPE, rather than a none value.
		script.skillAreaType =				NsStringUtil.ToEnum<NsSkillAreaType>(elemNode.GetAttribute("SKILL_AREA_TYPE"), NsSkillAreaType.Arrow);

		script.sound =						elemNode.GetAttribute("SKILL_SOUND");

		//------------------------------------------------------------------------------
		XmlNode eventListNode = elemNode.SelectSingleNode("EVENT_LIST");

		// EVENT_LIST is optional; a skill without one keeps every action list empty.
		if(null != eventListNode)
		{
			XmlNodeList nodeList = eventListNode.SelectNodes("EVENT");

			for(int i = 0;i < nodeList.Count; i++)
			{
				XmlElement element = nodeList[i] as XmlElement;

				SkillEventType eventType = NsStringUtil.ToEnum<SkillEventType>(element.GetAttribute("TYPE"), SkillEventType.None);

				// Actions are appended to the list preallocated for that event type, so two EVENT
				// elements with the same TYPE merge into one list in document order.
				List<NsSkillActionInfo> actionList = script.GetActionList(eventType);
				XmlNode actionNode = element.SelectSingleNode("ACTION_LIST");				
				// Each EVENT must contain ACTION_LIST; otherwise actionNode is null and
				// SelectNodes throws.
				XmlNodeList actionNodeList = actionNode.SelectNodes("ACTION");
				
				for(int j = 0;j < actionNodeList.Count;j++)
				{
					XmlElement actElement = actionNodeList[j] as XmlElement;
					
					NsSkillActionInfo normalMove = CreateActionInfoXml(actElement);
					
					// A null action info is skipped rather than stored.
					if(null != normalMove)
					{
						actionList.Add(normalMove);
					}
				}
			}
		}
		
		return script;
	}

	//---------------------------------------------------------------------------------------------
	static NsSkillActionInfo CreateActionInfoXml(XmlElement elemNode)
	{
		SkillActionType actionType = NsStringUtil.ToEnum<SkillActionType>(elemNode.GetAttribute("TYPE"), SkillActionType.None);

		// Create builds the subtype for the action type; only ActiveSkill and ActiveBuff then read
		// their INDEX attribute, and any other type is returned as created.
		NsSkillActionInfo actionInfo = NsSkillActionInfo.Create(actionType);

		switch (actionType)
		{
		case SkillActionType.ActiveSkill :
			NsActiveSkillInfo activeSkllInfo = actionInfo as NsActiveSkillInfo;
			activeSkllInfo.skillID = NsStringUtil.ToInt(elemNode.GetAttribute("INDEX"), 0);
			break;

		case SkillActionType.ActiveBuff :
			NsActiveBuffInfo buffInfo = actionInfo as NsActiveBuffInfo;
			buffInfo.buffGroupIndex = NsStringUtil.ToInt(elemNode.GetAttribute("INDEX"), 0);
			break;
		}

		return actionInfo;
	}

	//---------------------------------------------------------------------------------------------
	public static void LoadSkillSet(ref Dictionary< int, NsSkillSetScript > skillSetMap)
	{
		skillSetMap.Clear();

		XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Skill/SkillSetScript");

		XmlElement xmlRoot = doc.DocumentElement;
		// INFO elements are read from the root's first child node, whatever its name, so that node
		// must be the container.
		XmlNode rootNode = xmlRoot.FirstChild;

		XmlNodeList nodeList = rootNode.SelectNodes("INFO");
		for(int i = 0;i < nodeList.Count;i++)
		{
			XmlElement element = nodeList[i] as XmlElement;
			
			NsSkillSetScript skillSet = new NsSkillSetScript();
			skillSet.index = NsStringUtil.ToInt(element.GetAttribute("INDEX"), 0);
			skillSet.name = element.GetAttribute("NAME");

			// Positions 0 to 10 are filled in a fixed attribute order: ATTACK, four SKILL, five
			// SPECIAL, then PLAYER_SKILL0. slotSkills must hold at least 11 entries, and a missing
			// attribute falls back to 0, the same value an unfilled slot has.
			skillSet.slotSkills[0] = NsStringUtil.ToInt(element.GetAttribute("ATTACK"), 0);
			skillSet.slotSkills[1] = NsStringUtil.ToInt(element.GetAttribute("SKILL0"), 0);
			skillSet.slotSkills[2] = NsStringUtil.ToInt(element.GetAttribute("SKILL1"), 0);
			skillSet.slotSkills[3] = NsStringUtil.ToInt(element.GetAttribute("SKILL2"), 0);
			skillSet.slotSkills[4] = NsStringUtil.ToInt(element.GetAttribute("SKILL3"), 0);

			skillSet.slotSkills[5] = NsStringUtil.ToInt(element.GetAttribute("SPECIAL0"), 0);
			skillSet.slotSkills[6] = NsStringUtil.ToInt(element.GetAttribute("SPECIAL1"), 0);
			skillSet.slotSkills[7] = NsStringUtil.ToInt(element.GetAttribute("SPECIAL2"), 0);
			skillSet.slotSkills[8] = NsStringUtil.ToInt(element.GetAttribute("SPECIAL3"), 0);
			
			skillSet.slotSkills[9] = NsStringUtil.ToInt(element.GetAttribute("SPECIAL4"), 0);

			skillSet.slotSkills[10] = NsStringUtil.ToInt(element.GetAttribute("PLAYER_SKILL0"), 0);
			
			// Dictionary.Add throws on a repeated INDEX, stopping the load partway.
			skillSetMap.Add(skillSet.index, skillSet);
		}
	}
}
