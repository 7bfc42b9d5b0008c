/*
 * Loads skill store entries from an encrypted XML script into a caller-supplied list, one entry
 * for each INFO element under INFO_LIST. Each entry pairs a SKILL index with a PRICE, and 0 is
 * passed as the default for both.
 */
using System.Collections.Generic;
using System.Xml;

public class NsSkillStoreItemsScript
{
	public int skillIndex;
	public uint price;
}

public class NsSkillStoreItemsScriptParser
{
	//---------------------------------------------------------------------------------------------
	public static void Load(ref List<NsSkillStoreItemsScript> scriptList)
	{
		// The list is emptied first, so each call replaces the list rather than appending to it.
		scriptList.Clear();

		XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/SkillStoreItems");
		
		XmlElement xmlRoot = doc.DocumentElement;
		
		XmlNode rootNode = xmlRoot.SelectSingleNode("INFO_LIST");
		
		XmlNodeList nodeList = rootNode.SelectNodes("INFO");
		for(int i = 0;i < nodeList.Count;i++)
		{
			XmlElement element = nodeList[i] as XmlElement;
			
			NsSkillStoreItemsScript script = new NsSkillStoreItemsScript();
			script.skillIndex = NsStringUtil.ToInt(element.GetAttribute("SKILL"), 0);
			script.price = NsStringUtil.ToUInt(element.GetAttribute("PRICE"), 0);

			scriptList.Add(script);
		}
	}
}
