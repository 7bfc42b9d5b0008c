/*
 * Reads the encrypted AI attack table into the caller's list. Each INFO element becomes one
 * NsAIAttackScript, and each ATTACK element under it becomes one attack entry, both kept in file
 * order. Every attribute read passes a fallback value to NsStringUtil, and that value is used when
 * the attribute is missing.
 */
using System.Collections.Generic;
using System.Xml;

public class NsAIAttackScriptParser
{
    public static void Load(ref List<NsAIAttackScript> scriptList)
    {
        // Cleared first, so calling Load again replaces the list rather than appending to it.
        scriptList.Clear();

        XmlDocument xmlDoc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/AI/AIAttack");

        // If the root has no INFO_LIST child, SelectSingleNode gives null and this line throws.
        XmlNodeList infoNodeList = xmlDoc.DocumentElement.SelectSingleNode("INFO_LIST").SelectNodes("INFO");

        for (int i = 0; i < infoNodeList.Count; ++i)
        {
            XmlElement node = infoNodeList[i] as XmlElement;

            NsAIAttackScript script = new NsAIAttackScript();
            script.index = NsStringUtil.ToInt(node.GetAttribute("INDEX"), 0);
            // A missing SELECTION_TYPE falls back to Order.
            script.selectionType = NsStringUtil.ToEnum<NsAIAttackScript.AIAttackSelectionType>(node.GetAttribute("SELECTION_TYPE"), NsAIAttackScript.AIAttackSelectionType.Order);

            XmlNodeList attackNodeList = node.SelectNodes("ATTACK");
            for (int j = 0; j < attackNodeList.Count; ++j)
            {
                XmlElement attackNode = attackNodeList[j] as XmlElement;

                NsAIAttackScript.NsAIAttackInfo info = new NsAIAttackScript.NsAIAttackInfo();
                // A missing SKILL_SLOT falls back to the Attack slot.
                info.skillSlot = NsStringUtil.ToEnum<SkillSlot>(attackNode.GetAttribute("SKILL_SLOT"), SkillSlot.Attack);
                info.priority = NsStringUtil.ToInt(attackNode.GetAttribute("PRIORITY"), 0);
                // A missing HP_RATE_CHECK gives 1, so the attack is kept at any hp.
                info.hpRateCheck = NsStringUtil.ToFloat(attackNode.GetAttribute("HP_RATE_CHECK"), 1.0f);
                // Both distance bounds fall back to 0 when missing.
                info.distanceUnder = NsStringUtil.ToFloat(attackNode.GetAttribute("DISTANCE_UNDER"), 0.0f);
                info.distanceOver = NsStringUtil.ToFloat(attackNode.GetAttribute("DISTANCE_OVER"), 0.0f);

                script.attackList.Add(info);
            }

            scriptList.Add(script);
        }
    }
}
