/*
 * Loads upgrade store entries from an encrypted XML script into a caller-supplied list, after
 * clearing it. Each INFO element under INFO_LIST becomes one entry that pairs a StatusUpgradeType
 * with a string key and an icon name.
 */
using System.Collections.Generic;
using System.Xml;

public class NsUpgradeStoreItemsParser 
{
	//---------------------------------------------------------------------------------------------
	public static void Load(ref List<NsUpgradeStoreItemsScript> scriptList)
	{
		scriptList.Clear();

		XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/UpgradeStoreItems");
		
		XmlElement xmlRoot = doc.DocumentElement;
		
		XmlNode rootNode = xmlRoot.SelectSingleNode("INFO_LIST");
		
		XmlNodeList nodeList = rootNode.SelectNodes("INFO");
		for(int i = 0;i < nodeList.Count;i++)
		{
			XmlElement element = nodeList[i] as XmlElement;
			
			NsUpgradeStoreItemsScript script = new NsUpgradeStoreItemsScript();
			// An ENUM value that does not parse falls back to StatusUpgradeType.MaxNum. A missing
			// STRING_KEY or ICON attribute comes back from GetAttribute as an empty string.
			script.type = NsStringUtil.ToEnum<StatusUpgradeType>(element.GetAttribute("ENUM"), StatusUpgradeType.MaxNum);
			script.explanationStringKey = element.GetAttribute("STRING_KEY");
			script.icon = element.GetAttribute("ICON");

			scriptList.Add(script);
		}
	}
}

public class NsUpgradeStoreItemsScript
{
	public StatusUpgradeType type;
	public string explanationStringKey;
	public string icon;
}
