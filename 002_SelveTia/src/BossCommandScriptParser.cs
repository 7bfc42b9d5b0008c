/*
 * Loads boss command scripts from one encrypted XML document: each INFO_LIST/INFO element becomes
 * an NsBossCommandScript holding its stage, play time and a list of begin/end time pairs read from
 * its INFO_TIME children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class NsBossCommandScript
{
    /// <summary>
    /// A value type, so each Add stores a separate copy of one begin/end pair.
    /// </summary>
    public struct NsTimeSet
    {
        public float beginTime;
        public float endTime;
    }
    public int stageIndex;
    public float playTime;
    public List<NsTimeSet> timesInfo;
}

public class NsBossCommandScriptParser
{
    // 보스 명령 스크립트를 로드한다.
    public static void Load(ref List<NsBossCommandScript> scriptList)
    {
        // Clears first so a reload replaces earlier entries; missing numeric attributes read as 0.
        scriptList.Clear();

        XmlDocument xmlDoc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/BossCommand");

        XmlElement root = xmlDoc.DocumentElement;

        XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");
        XmlNodeList infoNodeList = infoListNode.SelectNodes("INFO");

        for (int i = 0; i < infoNodeList.Count; ++i)
        {
            XmlElement node = infoNodeList[i] as XmlElement;

            NsBossCommandScript script = new NsBossCommandScript();
            script.stageIndex = NsStringUtil.ToInt(node.GetAttribute("STAGE"), 0);
            script.playTime = NsStringUtil.ToFloat(node.GetAttribute("PLAYTIME"), 0);
            script.timesInfo = new List<NsBossCommandScript.NsTimeSet>();

            // INFO_TIME elements are direct children of INFO, and pairs keep document order.
            XmlNodeList timeNodeList = node.SelectNodes("INFO_TIME");
            for (int j = 0; j < timeNodeList.Count; ++j)
            {
                XmlElement timeNode = timeNodeList[j] as XmlElement;

                NsBossCommandScript.NsTimeSet time;
                time.beginTime = NsStringUtil.ToFloat(timeNode.GetAttribute("BEGIN"), 0);
                time.endTime = NsStringUtil.ToFloat(timeNode.GetAttribute("END"), 0);

                script.timesInfo.Add(time);
            }

            scriptList.Add(script);
        }
    }
}
