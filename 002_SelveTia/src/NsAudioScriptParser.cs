/*
 * Loads SFX and BGM entries from one encrypted XML document into a single map keyed by the hash
 * code of each PATH, SFX first. SFX entries read 3D settings (pan level, min and max distance);
 * BGM entries read only loop, volume and pitch.
 */
using System.Collections.Generic;
using System.Xml;

public class NsAudioScriptParser
{
    public static void Load(ref Dictionary<int, NsAudioInfo> scriptList)
    {
        // Clears first; Dictionary.Add throws when two entries, SFX or BGM, share a path.
        scriptList.Clear();

        XmlDocument xmlDoc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Audio");

        XmlElement root = xmlDoc.DocumentElement;

        XmlNodeList sfxNodeList = root.SelectNodes("SFX_LIST/SFX");

        for (int index = 0; index < sfxNodeList.Count; index++)
        {
            XmlElement node = sfxNodeList[index] as XmlElement;

            NsAudioInfo info = new NsAudioInfo();

            info.type = NsAudioType.SFX;
            info.path = node.GetAttribute("PATH");
            info.loop = NsStringUtil.ToBoolean(node.GetAttribute("LOOP"), false);
            // A missing VOLUME or PITCH reads as 0, not 1.
            info.volume = NsStringUtil.ToFloat(node.GetAttribute("VOLUME"), 0);
            info.pitch = NsStringUtil.ToFloat(node.GetAttribute("PITCH"), 0);
            info.panLevel = NsStringUtil.ToFloat(node.GetAttribute("PAN_LEVEL"), 0);
            info.minDistance = NsStringUtil.ToFloat(node.GetAttribute("MIN_DIST"), 0);
            info.maxDistance = NsStringUtil.ToFloat(node.GetAttribute("MAX_DIST"), 0);

            scriptList.Add(info.path.GetHashCode(), info);
        }

        XmlNodeList bgmNodeList = root.SelectNodes("BGM_LIST/BGM");

        for (int index = 0; index < bgmNodeList.Count; index++)
        {
            XmlElement node = bgmNodeList[index] as XmlElement;

            NsAudioInfo info = new NsAudioInfo();

            info.type = NsAudioType.BGM;
            info.path = node.GetAttribute("PATH");
            info.loop = NsStringUtil.ToBoolean(node.GetAttribute("LOOP"), false);
            info.volume = NsStringUtil.ToFloat(node.GetAttribute("VOLUME"), 0);
            info.pitch = NsStringUtil.ToFloat(node.GetAttribute("PITCH"), 0);

            scriptList.Add(info.path.GetHashCode(), info);
        }
    }
}
