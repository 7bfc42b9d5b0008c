/*
 * Loads game mode settings and rule tooltips from decrypted XML into dictionaries owned by the
 * caller. Load clears its map, builds one NsGameModeScript per INFO keyed by INDEX, and fills each
 * mode's ruleMap from its RULE_LIST. LoadRuleTooltip does not clear its map. Both return true
 * whenever they return; a duplicate key or a missing list node ends them with an exception.
 */
using System.Collections.Generic;
using System.Xml;

public class NsGameModeScriptParser
{
	#region 함수

	/// <summary>
	/// game ModeScript.xml 파일의 InfoList를 파싱한다. 	
	/// </summary>
	public static bool Load(ref Dictionary<int, NsGameModeScript> gameModeMap)
	{
		// 인포 리스트 초기화
		gameModeMap.Clear();

		// 스크립트 로드
		System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/GameMode/GameModeScript");

		// 제일 부모 노드
		System.Xml.XmlElement root = doc.DocumentElement;

		// INFO_LIST 노드
		System.Xml.XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

		// INFO 노드 리스트
		XmlNodeList nodeList = infoListNode.SelectNodes("INFO");

		for (int i = 0; i < nodeList.Count; ++i)
		{
			System.Xml.XmlElement elem = nodeList[i] as System.Xml.XmlElement;

			// GameMode 스크립트 생성
			NsGameModeScript script = new NsGameModeScript();
			script.index = NsStringUtil.ToInt(elem.GetAttribute("INDEX"), 0);
			script.name = elem.GetAttribute("NAME");
			script.isTeam = NsStringUtil.ToBoolean(elem.GetAttribute("IS_TEAM"), false);
			script.uiScene = NsStringUtil.ToEnum<UIsceneType>(elem.GetAttribute("UI_SCENE_NAME"), UIsceneType.PlayUIScene);
			script.maxUser = NsStringUtil.ToUInt(elem.GetAttribute("MAX_USER"), 0);
			script.killCount = NsStringUtil.ToUInt(elem.GetAttribute("KILL_COUNT"), 0);
			script.gameTime = NsStringUtil.ToFloat(elem.GetAttribute("GAME_TIME"), 0);
			script.maxPoint = NsStringUtil.ToInt(elem.GetAttribute("MAX_POINT"), 0);
			script.maxLife = NsStringUtil.ToInt(elem.GetAttribute("MAX_LIFE"), 0);
			script.isNpcRandGen = NsStringUtil.ToBoolean(elem.GetAttribute("IS_NPC_RAND_GEN"), false);

			// 룰 리스트
			System.Xml.XmlNode ruleListNode = elem.SelectSingleNode("RULE_LIST");

			// 룰
			XmlNodeList rulePosList = ruleListNode.SelectNodes("RULE");
			// Each RULE maps NAME, parsed as a GameRule, to VALUE. RULE_LIST must exist, and Add
			// throws if two RULEs resolve to the same rule, including two names that both end up
			// at the TEAM_MATCH fallback.
			for (int idx = 0; idx < rulePosList.Count; ++idx)
			{
				System.Xml.XmlElement ruleElem = rulePosList[idx] as System.Xml.XmlElement;

				GameRule ruleType = NsStringUtil.ToEnum<GameRule>(ruleElem.GetAttribute("NAME"), GameRule.TEAM_MATCH);
				bool isEnable = NsStringUtil.ToBoolean(ruleElem.GetAttribute("VALUE"), false);
				script.ruleMap.Add(ruleType, isEnable);
			}

			// A repeated INDEX throws on Add, after the earlier modes are already in the map.
			gameModeMap.Add(script.index, script);
		}

		return true;
	}

	/// <summary>
	/// RuleTooltip.xml 파일의 정보를을 파싱한다. 	
	/// </summary>
	public static bool LoadRuleTooltip(ref Dictionary<string, string> ruleTooltipMap)
	{
		string fileName = string.Format("{0}{1}", "ScriptEncrypted/GameMode/", "RuleTooltip");

		// 스크립트 로드
		System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt(fileName);

		// 제일 부모 노드
		System.Xml.XmlElement root = doc.DocumentElement;

		// Root 노드
		System.Xml.XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

		// 모든 Rule 정보
		string[] arrayRule = System.Enum.GetNames(typeof(GameRule));

		// 모든 Rule tool tip 정보
		string[] arrayRuleTooltip = System.Enum.GetNames(typeof(RuleToolTipInfo));

		// Enum.GetNames returns names in value order, so tooltips follow GameRule's order, not the
		// XML's. A rule with no matching child under INFO_LIST is skipped and gets no entry.
		for (int i = 0; i < arrayRule.Length; ++i)
		{
			string resultTooltip = string.Empty;

			System.Xml.XmlNode node = infoListNode.SelectSingleNode(arrayRule[i]);
			if (node == null)
			{
				continue;
			}

			for (int j = 0; j < arrayRuleTooltip.Length; ++j)
			{
				System.Xml.XmlElement elem = node.SelectSingleNode(arrayRuleTooltip[j]) as System.Xml.XmlElement;
				if (elem == null)
				{
					continue;
				}

				string toolTipMemo = arrayRuleTooltip[j].ToString() + " : " + elem.GetAttribute("memo");
				// Each matched RuleToolTipInfo child adds one line made of its name, " : ", the
				// memo and a newline. A rule node with two matching children yields two lines, and
				// one with none yields an empty string.
				resultTooltip += toolTipMemo + "\n";
			}

			ruleTooltipMap.Add(arrayRule[i], resultTooltip);
		}

		return true;
	}

	#endregion
}
