/*
 * Loads buff groups from an encrypted XML document into a map keyed by group INDEX. Each BUFF
 * element becomes a subclass of NsBuffScript chosen by its TYPE: CreateBuffScriptXml builds the
 * subclass and reads the type-specific child element, then Load fills in the fields every buff
 * shares. CreateBuffScript uses the same type-to-class mapping without XML, for building empty
 * buffs. Types with no specific mapping get the plain base class.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A named group of buffs; the group is the unit stored in the map and looked up by index.
/// </summary>
[System.Serializable]
public class NsBuffGroupScript
{
    [NsEditorUI("인덱스", false, isDisable = true)]
    public int index;
    [NsEditorUI("이름", false)]
    public string memo;
    public List<NsBuffScript> buffList;

    public NsBuffGroupScript()
    {
        buffList = new List<NsBuffScript>();
        memo = string.Empty;
    }
}

///////////////////////////// Buff /////////////////////////////
[System.Serializable]
public class NsBuffScript
{
    [NsEditorUI("버프 타입", false)]
    public BuffType buffType;
    [NsEditorUI("타겟 타입", false)]
    public BuffTargetObject targetObject;
    [NsEditorUI("타겟 팀", false)]
    public BuffTargetTeam targetTeam;
    [NsEditorUI("시간", false)]
    public float time;
    [NsEditorUI("이펙트 인덱스", false)]
    public int effectIndex;
    [NsEditorUI("카메라 shake 인덱스", false)]
    public int buffCameraIndex;

    /// <summary>
    /// -1 marks no effect and no camera shake for buffs built in code; Load replaces both, using 0
    /// when an attribute is missing.
    /// </summary>
    public NsBuffScript()
    {
        effectIndex = -1;
        buffCameraIndex = -1;
    }
}

[System.Serializable]
public class NsTransformBuffScript : NsBuffScript
{
    public int characterIndex;
}

[System.Serializable]
public class NsChangeStatusBuffScript : NsBuffScript
{
    public StatusType statusType;
    public float value;
    public bool isPermanent;
}

[System.Serializable]
public class NsDamageBuffScript : NsBuffScript
{
    public int damageIndex;

    public NsDamageBuffScript()
    {
        damageIndex = -1;
    }
}

[System.Serializable]
public class NsLifePointBuffScript : NsBuffScript
{
    public int value;
}

[System.Serializable]
public class NsHasOneFloatBuffScript : NsBuffScript
{
    public float value;
}
///////////////////////////// Buff /////////////////////////////

public class NsBuffScriptParser
{
    /// <summary>
    /// Clears groupMap, then adds one group per BUFF_GROUP; Dictionary.Add throws on a repeated
    /// INDEX, so group indexes must be unique. Returns true whenever it completes.
    /// </summary>
    public static bool Load(ref Dictionary<int, NsBuffGroupScript> groupMap)
    {
        groupMap.Clear();

        XmlDocument xmlDoc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Buff");
        XmlElement root = xmlDoc.DocumentElement;

        XmlNode buffGroupListNode = root.SelectSingleNode("BUFF_GROUP_LIST");
        XmlNodeList buffGroupNodeList = buffGroupListNode.SelectNodes("BUFF_GROUP");

        for (int goupIndex = 0; goupIndex < buffGroupNodeList.Count; goupIndex++)
        {
            XmlElement buffGroupNode = buffGroupNodeList[goupIndex] as XmlElement;

            NsBuffGroupScript groupScript = new NsBuffGroupScript();

            groupScript.index = NsStringUtil.ToInt(buffGroupNode.GetAttribute("INDEX"), 0);
            groupScript.memo = buffGroupNode.GetAttribute("MEMO");

            XmlNode buffListNode = buffGroupNode.SelectSingleNode("BUFF_LIST");
            // Every group needs a BUFF_LIST element, since SelectNodes is called on it directly.
            XmlNodeList buffNodeList = buffListNode.SelectNodes("BUFF");

            for (int buffindex = 0; buffindex < buffNodeList.Count; buffindex++)
            {
                XmlElement buffNode = buffNodeList[buffindex] as XmlElement;

                // A missing or unknown TYPE becomes None, which maps to the plain NsBuffScript.
                BuffType buffType = NsStringUtil.ToEnum<BuffType>(buffNode.GetAttribute("TYPE"), BuffType.None);

                NsBuffScript script = CreateBuffScriptXml(buffType, buffNode);
                // Set here because CreateBuffScriptXml leaves buffType unset.
                script.buffType = buffType;
                script.targetObject = NsStringUtil.ToEnum<BuffTargetObject>(buffNode.GetAttribute("TARGET_OBJECT"), BuffTargetObject.None);
                script.targetTeam = NsStringUtil.ToEnum<BuffTargetTeam>(buffNode.GetAttribute("TARGET_TEAM"), BuffTargetTeam.None);
                script.time = NsStringUtil.ToFloat(buffNode.GetAttribute("TIME"), 0);
                // A missing EFFECT or CAMERA_INDEX gives 0 here, overriding the -1 constructor
                // default.
                script.effectIndex = NsStringUtil.ToInt(buffNode.GetAttribute("EFFECT"), 0);
                script.buffCameraIndex = NsStringUtil.ToInt(buffNode.GetAttribute("CAMERA_INDEX"), 0);

                groupScript.buffList.Add(script);
            }

            groupMap.Add(groupScript.index, groupScript);
        }

        return true;
    }

    public static NsBuffScript CreateBuffScriptXml(BuffType buffType, XmlElement buffNode)
    {
        NsBuffScript script = null;

        switch (buffType)
        {
            case BuffType.Transform:
                NsTransformBuffScript transform = new NsTransformBuffScript();

                XmlElement transformSubNode = buffNode.SelectSingleNode("TRANSFORM") as XmlElement;
                transform.characterIndex = NsStringUtil.ToInt(transformSubNode.GetAttribute("CHARACTER"), 0);

                script = transform;
                break;
            case BuffType.ChangeStatus:
            {
                NsChangeStatusBuffScript status = new NsChangeStatusBuffScript();

                XmlElement statusSubNode = buffNode.SelectSingleNode("STATUS") as XmlElement;
                // An unknown status TYPE falls back to MaxType.
                status.statusType = NsStringUtil.ToEnum<StatusType>(statusSubNode.GetAttribute("TYPE"), StatusType.MaxType);
                status.value = NsStringUtil.ToFloat(statusSubNode.GetAttribute("VALUE"), 0);
                status.isPermanent = NsStringUtil.ToBoolean(statusSubNode.GetAttribute("ISPERMANENT"), false);
                
                script = status;
                break;
            }
            case BuffType.Damage:
            {
                NsDamageBuffScript damage = new NsDamageBuffScript();

                XmlElement damageSubNode = buffNode.SelectSingleNode("DAMAGE") as XmlElement;
                // A missing INDEX gives 0, replacing the -1 constructor default.
                damage.damageIndex = NsStringUtil.ToInt(damageSubNode.GetAttribute("INDEX"), 0);

                script = damage;
                break;
            }
            case BuffType.LifePoint:
            {
                NsLifePointBuffScript life = new NsLifePointBuffScript();

                XmlElement lifeSubNode = buffNode.SelectSingleNode("LIFE") as XmlElement;
                life.value = NsStringUtil.ToInt(lifeSubNode.GetAttribute("VALUE"), 0);

                script = life;
                break;
            }
            case BuffType.AttackSpeed:
            {
                NsHasOneFloatBuffScript value = new NsHasOneFloatBuffScript();

                XmlElement valueSubNode = buffNode.SelectSingleNode("FLOAT") as XmlElement;
                value.value = NsStringUtil.ToFloat(valueSubNode.GetAttribute("VALUE"), 0);

                script = value;
                break;
            }
            default:
                script = new NsBuffScript();
                break;
        }

        return script;
    }

    /// <summary>
    /// Uses the same mapping as the XML factory, so buffs built in code get the same subclass;
    /// unlike that factory, it sets buffType itself.
    /// </summary>
    public static NsBuffScript CreateBuffScript(BuffType buffType)
    {
        NsBuffScript script = null;

        switch (buffType)
        {
            case BuffType.Transform:
                script = new NsTransformBuffScript();
                break;
            case BuffType.ChangeStatus:
                script = new NsChangeStatusBuffScript();
                break;
            case BuffType.Damage:
                script = new NsDamageBuffScript();
                break;
            case BuffType.LifePoint:
                script = new NsLifePointBuffScript();
                break;
            case BuffType.AttackSpeed:
                script = new NsHasOneFloatBuffScript();
                break;
            default:
                script = new NsBuffScript();
                break;
        }

        script.buffType = buffType;

        return script;
    }
}
