/*
 * Refills the caller's list with one NsGpgAchievementScript per INFO under the first INFO_LIST of
 * the decrypted GpgAchievement XML. ENUM falls back to GpgAchievementType.MaxNum and GOAL to 0.
 * GPID is copied as text, so a missing one leaves an empty id.
 */
using System.Collections.Generic;
using System.Xml;

public class NsGpgAchievementScriptParser
{
    public static void Load(ref List<NsGpgAchievementScript> scriptList)
    {
        // 리스트 초기화
        scriptList.Clear();

        // 스크립트 로드
        System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/GpgAchievement");

        // 제일 부모 노드
        System.Xml.XmlElement root = doc.DocumentElement;

        // INFO_LIST 노드
        System.Xml.XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

        // INFO 노드 리스트
        XmlNodeList nodeList = infoListNode.SelectNodes("INFO");

        for (int i = 0; i < nodeList.Count; ++i)
        {
            System.Xml.XmlElement elem = nodeList[i] as System.Xml.XmlElement;

			NsGpgAchievementScript script = new NsGpgAchievementScript();

			script.type = NsStringUtil.ToEnum<GpgAchievementType>(elem.GetAttribute("ENUM"), GpgAchievementType.MaxNum);
            script.id = elem.GetAttribute("GPID");
            script.numGoal = NsStringUtil.ToInt(elem.GetAttribute("GOAL"), 0);

            scriptList.Add(script);
        }
    }
}
