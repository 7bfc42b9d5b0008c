/*
 * Refills the caller's list with one NsEffectScript per INFO element of the decrypted EffectScript
 * XML, in document order. Parsing also loads resources: each entry calls
 * NsResourceManager.LoadNotCaching for its prefab from the PrefabEffect bundle. So loading this
 * script touches the resource system once per entry.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class NsEffectScriptParser
{
    // 로드
    public static void Load(ref List<NsEffectScript> scriptList)
    {
        // 리스트 초기화
        scriptList.Clear();

        // 스크립트 로드
        System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Effect/EffectScript");

        // 제일 부모 노드
        System.Xml.XmlElement root = doc.DocumentElement;

        // EffectList 노드 리스트
        XmlNodeList nodeList = root.SelectNodes("INFO_LIST/INFO");

        foreach (System.Xml.XmlNode eachNode in nodeList)
        {
            System.Xml.XmlElement elem = eachNode as System.Xml.XmlElement;
            NsEffectScript script = new NsEffectScript();
            script.index = NsStringUtil.ToInt(elem.GetAttribute("INDEX"), 0);
            script.name = elem.GetAttribute("NAME");// string 그냥 대입.
            script.prefabName = elem.GetAttribute("PREFAB");// string 그냥 대입.
            // Only the file name after the last '/' is kept. PREFAB "Fx/Hit/Spark" splits into
            // three parts and loads "Prefab/Effect/Spark", while a value without '/' is used
            // whole.
            string[] prefabSplit = script.prefabName.Split('/');
            string prefabFileName = prefabSplit[prefabSplit.Length - 1];

            script.prefabObject = NsResourceManager.LoadNotCaching<GameObject>("Prefab/Effect/" + prefabFileName, NsBundleInfo.PrefabEffect);
            script.offsetPos.x = NsStringUtil.ToFloat(elem.GetAttribute("POS_X"), 0);
            script.offsetPos.y = NsStringUtil.ToFloat(elem.GetAttribute("POS_Y"), 0);
            script.offsetPos.z = NsStringUtil.ToFloat(elem.GetAttribute("POS_Z"), 0);
            script.offsetRot.x = NsStringUtil.ToFloat(elem.GetAttribute("ROT_X"), 0);
            script.offsetRot.y = NsStringUtil.ToFloat(elem.GetAttribute("ROT_Y"), 0);
            script.offsetRot.z = NsStringUtil.ToFloat(elem.GetAttribute("ROT_Z"), 0);
            // These lines overwrite the field's (1, 1, 1) initializer one component at a time, and
            // the fallback passed is 0, not 1.
            script.offsetScale.x = NsStringUtil.ToFloat(elem.GetAttribute("SCALE_X"), 0);
            script.offsetScale.y = NsStringUtil.ToFloat(elem.GetAttribute("SCALE_Y"), 0);
            script.offsetScale.z = NsStringUtil.ToFloat(elem.GetAttribute("SCALE_Z"), 0);
            script.lifeTime = NsStringUtil.ToFloat(elem.GetAttribute("LIFE_TIME"), 0);
            script.attachNodeName = elem.GetAttribute("NODE_NAME");// string 그냥 대입.
            // The boolean flags use false as their fallback, and TYPE uses EffectType.Mesh.
            script.isAttach = NsStringUtil.ToBoolean(elem.GetAttribute("IS_ATTACH"), false);
            script.isLoop = NsStringUtil.ToBoolean(elem.GetAttribute("IS_LOOP"), false);
            script.isAnimationTime = NsStringUtil.ToBoolean(elem.GetAttribute("IS_ANIMATION_TIME"), false);
            script.type = NsStringUtil.ToEnum<EffectType>(elem.GetAttribute("TYPE"), EffectType.Mesh);
            script.isUnaffectedByTimeScale = NsStringUtil.ToBoolean(elem.GetAttribute("IS_UNAFFECTED_BY_TIME_SCALE"), false);

            scriptList.Add(script);
        }
    }
}
