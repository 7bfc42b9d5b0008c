/*
 * Turns the decrypted CharacterScript XML into NsCharacterScript objects. LoadScriptList clears
 * the caller's list, hands each INFO element under INFO_LIST to Load, and appends the result in
 * document order. Load can also be called on its own for a single element, and it sets every field
 * from an attribute with a fallback given per field.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 캐릭터 스크립트파서
/// </summary>
public class NsCharacterScriptParser
{
	/// <summary>
	/// 스크립트 로드
	/// </summary>
	public static void LoadScriptList(ref List<NsCharacterScript> scriptList)
	{
		scriptList.Clear();

		// 스크립트 로드
		System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/GameObject/CharacterScript");

		// 제일 부모 노드
		System.Xml.XmlElement root = doc.DocumentElement;

		// CharacterScript 노드 리스트
		System.Xml.XmlNodeList nodeList = root.SelectNodes("INFO_LIST/INFO");

		foreach (System.Xml.XmlNode eachNode in nodeList)
		{
			System.Xml.XmlElement elem = eachNode as System.Xml.XmlElement;
			// SelectNodes on INFO_LIST/INFO yields only element nodes, so the cast above hands
			// Load a real element rather than null.
			NsCharacterScript script = Load(elem);
			scriptList.Add(script);
		}
	}


	/// <summary>
	/// xml element 로부터 스크립트 로드
	/// </summary>
	public static NsCharacterScript Load(System.Xml.XmlElement elem)
	{
		// The object initializer runs after the constructor and assigns every field the
		// constructor defaults, so those constructor values never reach the result. HP is parsed
		// with fallback 0 instead of the constructor's 100, COL_RADIUS with 0 instead of 0.5,
		// CHARACTER_TYPE with None instead of Player, and DAMAGE_FORCE with false instead of true.
		NsCharacterScript script = new NsCharacterScript
		{
			index = NsStringUtil.ToInt(elem.GetAttribute("INDEX"), 0),
			name = elem.GetAttribute("NAME"),
			prefabName = elem.GetAttribute("PREFAB"),
			objectName = elem.GetAttribute("OBJECT_NAME"),
			difficulty = NsStringUtil.ToInt(elem.GetAttribute("DIFFICULTY"), 1),
			skillIndex = NsStringUtil.ToInt(elem.GetAttribute("SKILL_INDEX"), 0),
			moveSpeed = NsStringUtil.ToFloat(elem.GetAttribute("MOVE_SPEED"), 0),
			moveSpeedRun = NsStringUtil.ToFloat(elem.GetAttribute("MOVE_SPEED_RUN"), 0),
			col_radius = NsStringUtil.ToFloat(elem.GetAttribute("COL_RADIUS"), 0),
			col_height = NsStringUtil.ToFloat(elem.GetAttribute("COL_HEIGHT"), 0),
			skillSet = NsStringUtil.ToInt(elem.GetAttribute("SKILLSET"), 0),
			hp = NsStringUtil.ToFloat(elem.GetAttribute("HP"), 0),
			forceRegist = NsStringUtil.ToFloat(elem.GetAttribute("FORCE_REGIST"), 0.1f),
			uiNameKey = elem.GetAttribute("UI_NAME"),// string 그냥 대입.
			uiIconFileName = elem.GetAttribute("UI_ICON"),// string 그냥 대입.
			characterType = NsStringUtil.ToEnum<CharacterType>(elem.GetAttribute("CHARACTER_TYPE"), CharacterType.None),
			aiPrefabName = elem.GetAttribute("AI_PREFAB"),// string 그냥 대입.
			aiAttackScriptIndex = NsStringUtil.ToInt(elem.GetAttribute("AI_ATTACK_SCRIPT"), 0),
			applyDamageForce = NsStringUtil.ToBoolean(elem.GetAttribute("DAMAGE_FORCE"), false),
			itemDropTableIndex = NsStringUtil.ToInt(elem.GetAttribute("DROP_ITEM_TABLE_INDEX"), -1),
			isSelectable = NsStringUtil.ToBoolean(elem.GetAttribute("UI_SELECTABLE"), false),
			attackRange = NsStringUtil.ToFloat(elem.GetAttribute("ATTACK_RANGE"), 1f),
			initialHeightPos = NsStringUtil.ToFloat(elem.GetAttribute("INITIAL_HEIGHT_POS"), 0f),
			thinkingIntervalTime = NsStringUtil.ToFloat(elem.GetAttribute("AI_THINK_TIME"), 0f),
			stateChangeRate = NsStringUtil.ToFloat(elem.GetAttribute("AI_STATE_CHANGE_RATE"), 1f),
			sight = NsStringUtil.ToFloat(elem.GetAttribute("AI_SIGHT"), 5f),
		};

		return script;
	}
}
