/*
 * Refills the given list in place with one NsCameraShakeScript per INFO element of the decrypted
 * CameraShakeScript XML. Unlike the camera parser, it reads only the first INFO_LIST under the
 * root. The root must have one, because the result of SelectSingleNode is used directly.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class NsCameraShakeScriptParser
{
    // 로드
    public static void Load(List<NsCameraShakeScript> scriptList)
    {
        // 리스트 초기화
        scriptList.Clear();

        // 스크립트 로드
        System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Camera/CameraShakeScript");

        // 제일 부모 노드
        System.Xml.XmlElement root = doc.DocumentElement;

        // INFO_LIST 노드
        System.Xml.XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

        // INFO 노드 리스트
        XmlNodeList nodeList = infoListNode.SelectNodes("INFO");

        for (int i = 0; i < nodeList.Count; ++i)
        {
            System.Xml.XmlElement elem = nodeList[i] as System.Xml.XmlElement;

            NsCameraShakeScript script = new NsCameraShakeScript();
            script.index = NsStringUtil.ToInt(elem.GetAttribute("INDEX"), 0);
			script.name = elem.GetAttribute("NAME");// string 그냥 대입.
			script.length = NsStringUtil.ToFloat(elem.GetAttribute("LENGTH"), 0);
			script.velocity = NsStringUtil.ToFloat(elem.GetAttribute("VELOCITY"), 0);
			script.startTime = NsStringUtil.ToFloat(elem.GetAttribute("START_TIME"), 0);
			script.maxTime = NsStringUtil.ToFloat(elem.GetAttribute("MAX_TIME"), 0);
			// UP is handed to NsStringUtil as the default for DIR; it is the only fallback in this
			// entry that is not zero.
			script.shakeDir = NsStringUtil.ToEnum<NsShakeDir>(elem.GetAttribute("DIR"), NsShakeDir.UP);

            scriptList.Add(script);
        }
    }
}
