/*
 * Refills the caller's map from the decrypted ItemDropTable XML, reading ITEM elements under the
 * first TABLE_LIST rather than INFO_LIST. Each ITEM is keyed by its INDEX.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class NsItemDropTableScriptParser
{
    // 해당 Xml을 Parsing하여 map에 저장
    public static bool Load(ref Dictionary<int, NsItemDropTableScript> scriptMap)
    {
        // 초기화
        scriptMap.Clear();

        // 파일 스트림을 열어 읽는다
        System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/ItemDropTable");

        // root 노드 
        System.Xml.XmlElement root = doc.DocumentElement;

        System.Xml.XmlNode infoListNode = root.SelectSingleNode("TABLE_LIST");

        // ITEM 노드 리스트
        XmlNodeList nodeList = infoListNode.SelectNodes("ITEM");

        // 리스트 수 만큼 순환
        for (int i = 0; i < nodeList.Count; i++)
        {
            System.Xml.XmlElement elem = nodeList[i] as System.Xml.XmlElement;

            NsItemDropTableScript script = new NsItemDropTableScript();
            script.index = NsStringUtil.ToInt(elem.GetAttribute("INDEX"), 0);
			script.randomTableIndex = NsStringUtil.ToInt(elem.GetAttribute("RANDOMTABLE"), 0);

			// Dictionary.Add throws on a repeated INDEX. So loading stops here when two ITEMs have
			// INDEX values that parse to the same number, or when both take the 0 fallback.
			scriptMap.Add(script.index, script);
        }

        return true;
    }
}
