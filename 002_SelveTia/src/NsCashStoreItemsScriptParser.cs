/*
 * Refills the caller's list with one NsCashStoreItemsScript per INFO under the first INFO_LIST of
 * the decrypted CashStoreItems XML, in document order. Text fields such as PRODUCTID, ICON and
 * BONUSSTRING are copied as given, so a missing attribute leaves an empty string. PRICE and
 * NUMAQUIRE are parsed as integers with 0 as the fallback.
 */
using System.Collections.Generic;
using System.Xml;

public class NsCashStoreItemsScriptParser
{
    public static void Load(ref List<NsCashStoreItemsScript> scriptList)
    {
        // 리스트 초기화
        scriptList.Clear();

        // 스크립트 로드
        System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/CashStoreItems");

        // 제일 부모 노드
        System.Xml.XmlElement root = doc.DocumentElement;

        // INFO_LIST 노드
        System.Xml.XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

        // INFO 노드 리스트
        XmlNodeList nodeList = infoListNode.SelectNodes("INFO");

        for (int i = 0; i < nodeList.Count; ++i)
        {
            System.Xml.XmlElement elem = nodeList[i] as System.Xml.XmlElement;

            NsCashStoreItemsScript script = new NsCashStoreItemsScript();
            // ENUM is parsed with CashStoreType.MaxNum as its fallback.
            script.type = NsStringUtil.ToEnum<CashStoreType>(elem.GetAttribute("ENUM"), CashStoreType.MaxNum);
            script.explanationStringKey = elem.GetAttribute("STRING_KEY");
            script.icon = elem.GetAttribute("ICON");
            script.productId = elem.GetAttribute("PRODUCTID");
            script.price = NsStringUtil.ToInt(elem.GetAttribute("PRICE"), 0);
            script.numAquire = NsStringUtil.ToInt(elem.GetAttribute("NUMAQUIRE"), 0);
            script.bonusString = elem.GetAttribute("BONUSSTRING");

            scriptList.Add(script);
        }
    }
}
