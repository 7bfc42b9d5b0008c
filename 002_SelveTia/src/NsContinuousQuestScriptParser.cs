/*
 * Refills the caller's list with one NsContinuousQuestScript per INFO under the first INFO_LIST of
 * the decrypted ContinuousQuestScript XML, keeping document order. Entries are neither sorted nor
 * checked for duplicate INDEX values, so list position and index can differ.
 */
using System.Collections.Generic;
using System.Xml;

public class NsContinuousQuestScriptParser
{
    public static void Load(ref List<NsContinuousQuestScript> scriptList)
    {
        // 리스트 초기화
        scriptList.Clear();

        // 스크립트 로드
        System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/ContinuousQuestScript");

        // 제일 부모 노드
        System.Xml.XmlElement root = doc.DocumentElement;

        // INFO_LIST 노드
        System.Xml.XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

        // INFO 노드 리스트
        XmlNodeList nodeList = infoListNode.SelectNodes("INFO");

        for (int i = 0; i < nodeList.Count; ++i)
        {
            System.Xml.XmlElement elem = nodeList[i] as System.Xml.XmlElement;

            NsContinuousQuestScript script = new NsContinuousQuestScript();
            // ENUM falls back to ContinuousQuestType.None and REWARD_TYPE, below, to
            // QuestRewardType.Coin; the integer fields all use 0.
            script.type = NsStringUtil.ToEnum<ContinuousQuestType>(elem.GetAttribute("ENUM"), ContinuousQuestType.None);
            script.numGoal = NsStringUtil.ToInt(elem.GetAttribute("NUM_GOAL"), 0);
            script.rewardType = NsStringUtil.ToEnum<QuestRewardType>(elem.GetAttribute("REWARD_TYPE"), QuestRewardType.Coin);
            script.amountReward = NsStringUtil.ToInt(elem.GetAttribute("AMOUNT_REWARD"), 0);
            script.difficulty = NsStringUtil.ToInt(elem.GetAttribute("DIFFICULTY"), 0);
			script.index = NsStringUtil.ToInt(elem.GetAttribute("INDEX"), 0);

            scriptList.Add(script);
        }
    }
}
