/*
 * Loads animation scripts from encrypted XML: a list document names each script file, and each
 * file becomes an NsAnimationScript holding one NsAniInfo per ANI element, with its blending
 * entries, root-motion curves and client tag events. Load drives the pass: it calls
 * LoadAnimationInfo for the file names, then LoadAniList for each file, which calls LoadCurve and
 * LoadEventList for each animation. Tag events end up sorted by time, and any curve left without
 * keys gets a two-key default. IsValidScript is a separate check that stops at the first invalid
 * animation and appends a message to the caller's log.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class NsAnimationScript
{
    /// <summary>
    /// Load sets this from the hash code of name, so two scripts with the same name get the same
    /// index.
    /// </summary>
    public int index;               // Key
    public string name;
    public bool isLegacy;
    public List<NsAniInfo> aniInfoList;

    public NsAnimationScript()
    {
        aniInfoList = new List<NsAniInfo>();
    }

    /// <summary>
    /// Returns the first entry whose index matches, or null when none does; List.Find stops at the
    /// first hit, so a later entry with the same index is never returned.
    /// </summary>
    public NsAniInfo GetAniInfo(AnimationIndex index)
    {
        return aniInfoList.Find(delegate(NsAniInfo info)
        {
            return (index == info.index);
        });
    }

    /// <summary>
    /// Same lookup keyed on the raw NAME attribute; since names that do not parse as an
    /// AnimationIndex all fall back to Idle, this overload is the one that still tells such entries
    /// apart.
    /// </summary>
    public NsAniInfo GetAniInfo(string aniName)
    {
        return aniInfoList.Find(delegate(NsAniInfo info)
        {
            return (aniName == info.aniName);
        });
    }

    /// <summary>
    /// Appends, without clearing outList, every event of every animation whose tag equals tagParam;
    /// results come in aniInfoList order and, within one animation, in the time order LoadEventList
    /// sorted them into.
    /// </summary>
    public void FindTagEvents(AnimationTag tagParam, ref List<NsTagEventInfo> outList)
    {
        for(int i = 0; i < aniInfoList.Count; ++i)
        {
            aniInfoList[i].FindTagEvents(tagParam, ref outList);
        }
    }
}

public class NsAniInfo
{
    //! 일반 애니메이션 정보
    public string aniName;
    /// <summary>
    /// Parsed from aniName, falling back to Idle when the name is not an AnimationIndex member.
    /// </summary>
    public AnimationIndex index;
    /// <summary>
    /// Taken from LENGTH, and also used as the end time of the default curves.
    /// </summary>
    public float length;
    public bool isLoop;
    /// <summary>
    /// Sorted by ascending time once LoadEventList finishes.
    /// </summary>
    public List<NsTagEventInfo> tagEventList;
    //! Root Motion
    public bool isRootMotion;
    public Vector3 endPos;                  // 애니메이션 끝난 후의 XZ위치
    public List<NsBlendingInfo> blendingList;
    /// <summary>
    /// The X and Z curves are never left empty after LoadAniList, which adds a default pair of keys
    /// when none were read.
    /// </summary>
    public AnimationCurve curveX;
    public AnimationCurve curveZ;

    /// <summary>
    /// Every list and curve starts non-null and empty, so the loader can add to them directly and
    /// test key counts.
    /// </summary>
    public NsAniInfo()
    {
        tagEventList = new List<NsTagEventInfo>();
        blendingList = new List<NsBlendingInfo>();
        curveX = new AnimationCurve();
        curveZ = new AnimationCurve();
    }

    /// <summary>
    /// Adds a straight-path pair of keys with zero tangents: for aniLength 1.5 and endValue 2 the
    /// curve runs from (0, 0) to (1.5, 2), flat at both ends. Keys are added to whatever the curve
    /// already holds, so the loader calls this only when the curve is empty.
    /// </summary>
    public static void SetDefaultCurve(float aniLength, float endValue, ref AnimationCurve curve)
    {
        Keyframe startPoint = new Keyframe(0, 0, 0, 0);
        Keyframe endPoint = new Keyframe(aniLength, endValue, 0, 0);
        curve.AddKey(startPoint);
        curve.AddKey(endPoint);
    }

    /// <summary>
    /// Appends matches to outList without clearing it, keeping tagEventList order.
    /// </summary>
    public void FindTagEvents(AnimationTag tagParam, ref List<NsTagEventInfo> outList)
    {
        for (int i = 0; i < tagEventList.Count; ++i)
        {
            NsTagEventInfo info = tagEventList[i];

            if (tagParam == info.tagParameter)
            {
                outList.Add(info);
            }
        }
    }
}

/// <summary>
/// One timed tag on an animation; which parameter fields matter depends on tagParameter: sfx uses
/// strParameter, and visible_node uses strParameter and intParameter.
/// </summary>
[System.Serializable]
public class NsTagEventInfo
{
    [NsEditorUI("시간", true)]
    public float time;
    [NsEditorUIExFunc("애니메이션 태그 타입", typeof(NsTagEventInfo), "ExpandTagEditor")]
    public AnimationTag tagParameter;
    public int intParameter;
    public float floatParameter;
    public string strParameter;
    public Object objParameter;

    public NsTagEventInfo()
    {
    }

    /// <summary>
    /// Puts every field back to its blank value; strParameter becomes the empty string, which the
    /// validator treats as not set.
    /// </summary>
    public void Reset()
    {
        time = 0.0f;
        tagParameter = AnimationTag.None;
        intParameter = 0;
        floatParameter = 0.0f;
        strParameter = string.Empty;
        objParameter = null;
    }
}

public class NsBlendingInfo
{
    [NsEditorUI("이전 애니메이션", true)]
    public AnimationIndex index;
    [NsEditorUI("블렌딩 시간", true)]
    public float time;

    /// <summary>
    /// New entries start with no source animation and a 0.2 s blend; the loader overwrites both,
    /// using 0 when TIME is missing.
    /// </summary>
    public NsBlendingInfo()
    {
        index = AnimationIndex.None;
        time = 0.2f;
    }
}

// 파서
public class NsAnimationScriptParser
{
    /// <summary>
    /// Appends one entry per INFO_LIST/INFO element to list. A document without a root element
    /// returns early with nothing added, and a missing INDEX becomes 0.
    /// </summary>
    public static void LoadAnimationInfo(List<NsAnimationListInfo> list)
    {
        XmlDocument xmlDoc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Animation/AnimationListInfo");
        XmlElement root = xmlDoc.DocumentElement;
        if (null == root)
        {
            return;
        }

        XmlNode animationInfoListNode = root.SelectSingleNode("INFO_LIST");
        XmlNodeList animationNodeList = animationInfoListNode.SelectNodes("INFO");
        for (int i = 0; i < animationNodeList.Count; i++)
        {
            XmlElement node = animationNodeList[i] as XmlElement;

            // A value type filled field by field, so each Add stores its own copy.
            NsAnimationListInfo info;

            info.index = NsStringUtil.ToInt(node.GetAttribute("INDEX"), 0);
            info.name = node.GetAttribute("NAME");

            list.Add(info);
        }
    }

    public static void Load(ref List<NsAnimationScript> scriptList)
    {
        // Clears first, so a reload replaces earlier scripts instead of adding to them.
        scriptList.Clear();

        List<NsAnimationListInfo> animationInfoList = new List<NsAnimationListInfo>();
        LoadAnimationInfo(animationInfoList);

        for (int i = 0; i < animationInfoList.Count; ++i)
        {
            // Each list entry's NAME is a file under the Animation folder: NAME "Hero" loads
            // "ScriptEncrypted/Animation/Hero".
            string filepath = string.Format("{0}{1}", "ScriptEncrypted/Animation/", animationInfoList[i].name);
            XmlDocument xmlDoc = NsSecurity.LoadXmlDecrypt(filepath);

            XmlElement root = xmlDoc.DocumentElement;
            XmlElement animationInfoNode = root.SelectSingleNode("INFO") as XmlElement;

            NsAnimationScript script = new NsAnimationScript();
            script.isLegacy = NsStringUtil.ToBoolean(animationInfoNode.GetAttribute("LEGACY"), false);
            script.name = animationInfoNode.GetAttribute("NAME");
            // The key comes from the name's hash code, not from the list's INDEX attribute.
            script.index = script.name.GetHashCode();

            LoadAniList(root, ref script);

            scriptList.Add(script);
        }
    }

    private static void LoadAniList(XmlElement parent, ref NsAnimationScript script)
    {
        XmlNode aniListNode = parent.SelectSingleNode("ANI_LIST");
        XmlNodeList aniNodeList = aniListNode.SelectNodes("ANI");

        for (int i = 0; i < aniNodeList.Count; i++)
        {
            XmlElement node = aniNodeList[i] as XmlElement;

            NsAniInfo info = new NsAniInfo();
            info.aniName = node.GetAttribute("NAME");
            info.index = NsStringUtil.ToEnum<AnimationIndex>(info.aniName, AnimationIndex.Idle);
            info.length = NsStringUtil.ToFloat(node.GetAttribute("LENGTH"), 0.0f);
            info.isLoop = NsStringUtil.ToBoolean(node.GetAttribute("LOOP"), false);

            // Y is read into endPos too, but only X and Z feed the curves.
            info.isRootMotion = NsStringUtil.ToBoolean(node.GetAttribute("ROOT_MOTION"), false);
            info.endPos.x = NsStringUtil.ToFloat(node.GetAttribute("X"), 0.0f);
            info.endPos.y = NsStringUtil.ToFloat(node.GetAttribute("Y"), 0.0f);
            info.endPos.z = NsStringUtil.ToFloat(node.GetAttribute("Z"), 0.0f);

            // Keyframes are read only for root-motion animations; all others get the default
            // curves below.
            if(info.isRootMotion)
                LoadCurve(node, ref info);

            //! 커브가 없을때는 기본값을 넣어준다.
            if (info.curveX.keys.Length == 0.0f)
            {
                // Runs when root motion is off, or when CURVE_X was missing or had no KEYFRAME
                // children; ends at endPos.x at time length.
                NsAniInfo.SetDefaultCurve(info.length, info.endPos.x, ref info.curveX);
            }

            if (info.curveZ.keys.Length == 0.0f)
            {
                // Same default for Z, ending at endPos.z.
                NsAniInfo.SetDefaultCurve(info.length, info.endPos.z, ref info.curveZ);
            }

            // blending
            XmlNodeList blendingNodeList = node.SelectNodes(string.Format("{0}/{1}", "BLENDING_LIST", "BLENDING"));
            for (int j = 0; j < blendingNodeList.Count; j++)
            {
                XmlElement nd = blendingNodeList[j] as XmlElement;
                // A missing or unknown INDEX becomes None and the entry is skipped with a warning,
                // so blendingList holds only named animations.
                AnimationIndex index = NsStringUtil.ToEnum<AnimationIndex>(nd.GetAttribute("INDEX"), AnimationIndex.None);

                if (AnimationIndex.None == index)
                {
                    NsLog.Warning("Cannot convert string to AnimationIndex. string: {0}", nd.GetAttribute("INDEX"));
                    continue;
                }

                NsBlendingInfo blendingInfo = new NsBlendingInfo();

                blendingInfo.index = index;
                // A missing TIME gives 0, not the 0.2 constructor default.
                blendingInfo.time = NsStringUtil.ToFloat(nd.GetAttribute("TIME"), 0.0f);

                info.blendingList.Add(blendingInfo);
            }

            // Added before its events load; info is a reference, so the events filled in next
            // still appear in the stored entry.
            script.aniInfoList.Add(info);

            ///////////////////////// Event /////////////////////////
            LoadEventList(node , info.tagEventList);
            ///////////////////////// Event /////////////////////////
        }
    }

    /// <summary>
    /// Appends CLIENT_EVENT_LIST/EVENT entries to eventInfoList and then sorts the whole list by
    /// time; when the list element is missing, eventInfoList is left unchanged.
    /// </summary>
    private static void LoadEventList(XmlElement parent, List<NsTagEventInfo> eventInfoList)
    {
        XmlNode clientEventListNode = parent.SelectSingleNode("CLIENT_EVENT_LIST");

        if (null == clientEventListNode)
        {
            return;
        }

        XmlNodeList clientEventNodeList = clientEventListNode.SelectNodes("EVENT");
        for (int j = 0; j < clientEventNodeList.Count; j++)
        {
            XmlElement node = clientEventNodeList[j] as XmlElement;

            NsTagEventInfo tagEventInfo = new NsTagEventInfo();
            tagEventInfo.Reset();
            tagEventInfo.tagParameter = NsStringUtil.ToEnum<AnimationTag>(node.GetAttribute("TAG_PARAM"), AnimationTag.None);

            // Events with a missing or unknown TAG_PARAM are logged and dropped.
            if (AnimationTag.None == tagEventInfo.tagParameter)
            {
                NsLog.Error("Invalid Animation tag. tag: {0}", node.GetAttribute("TAG_PARAM"));
                continue;
            }

            tagEventInfo.time = NsStringUtil.ToFloat(node.GetAttribute("TIME"), 0.0f);
            tagEventInfo.intParameter = NsStringUtil.ToInt(node.GetAttribute("INT_PARAM"), 0);
            tagEventInfo.floatParameter = NsStringUtil.ToFloat(node.GetAttribute("FLOAT_PARAM"), 0.0f);

            // Only sfx and visible_node read STR_PARAM; other tags keep the empty string set by
            // Reset.
            switch (tagEventInfo.tagParameter)
            {
                case AnimationTag.sfx:

                    tagEventInfo.strParameter = node.GetAttribute("STR_PARAM");

                    if (0 == tagEventInfo.strParameter.Length)
                    {
                        NsLog.Error("Invalid sfx path.");
                        // This continue applies to the for loop, not the switch, so an sfx event
                        // without a path is dropped instead of added.
                        continue;
                    }
                    break;
                case AnimationTag.visible_node:
                    tagEventInfo.strParameter = node.GetAttribute("STR_PARAM");
                    tagEventInfo.intParameter = NsStringUtil.ToInt(node.GetAttribute("INT_PARAM"), 0);
                    break;
            }

            eventInfoList.Add(tagEventInfo);
        }

        // Sorts by ascending time; List.Sort is not stable, so events at equal times may not keep
        // their file order.
        eventInfoList.Sort(delegate(NsTagEventInfo left, NsTagEventInfo right)
        {
            return left.time.CompareTo(right.time);
        });
    }

    /// <summary>
    /// Checks animations in list order and returns false at the first invalid one; messages are
    /// appended, so text already in log is kept.
    /// </summary>
    public static bool IsValidScript(NsAnimationScript script, ref string log)
    {
        for (int i = 0; i < script.aniInfoList.Count; ++i)
        {
            if (false == IsValidAniInfo(script.aniInfoList[i], ref log))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Walks the tag events and then the blending entries, appending one message and returning
    /// false at the first problem found.
    /// </summary>
    private static bool IsValidAniInfo(NsAniInfo info, ref string log)
    {
        int attackStart = 0;
        int attackEnd = 0;

        for (int i = 0; i < info.tagEventList.Count; ++i)
        {
            NsTagEventInfo tagEvent = info.tagEventList[i];

            // The tag values None, zero and queuedAniEnd are never accepted in a script.
            if (AnimationTag.None == tagEvent.tagParameter ||
                (AnimationTag)0 ==  tagEvent.tagParameter ||
                AnimationTag.queuedAniEnd == tagEvent.tagParameter)
            {
                log += string.Format("[{0}] 사용할 수 없는 태그입니다. 태그:[{1}]", info.index.ToString(), tagEvent.tagParameter.ToString());
                return false;
            }
            else if (AnimationTag.sfx == tagEvent.tagParameter)
            {
                if (string.Empty == tagEvent.strParameter)
                {
                    log += string.Format("[{0}] 사운드 태그의 값이 지정되지 않았음.", info.index.ToString());
                    return false;
                }
            }
            else if (AnimationTag.visible_node == tagEvent.tagParameter)
            {
                if (string.Empty == tagEvent.strParameter)
                {
                    log += string.Format("[{0}] visible_node 태그의 값이 지정되지 않았음.", info.index.ToString());
                    return false;
                }
            }
            else if (AnimationTag.attack_start == tagEvent.tagParameter)
            {
                attackStart++;
            }
            else if (AnimationTag.attack_end == tagEvent.tagParameter)
            {
                attackEnd++;
            }
        }

        // Only the counts must match, not their order: start, start, end, end passes, and so does
        // end, start.
        if (attackStart != attackEnd)
        {
            log += string.Format("[{0}] 'attack_start' 와 'attack_end'의 짝이 맞지 않습니다.", info.index.ToString());
            return false;
        }

        for (int i = 0; i < info.blendingList.Count; i++)
        {
            NsBlendingInfo blending = info.blendingList[i];

            if (AnimationIndex.None == blending.index)
            {
                log += string.Format("[{0}] Belnding할 애니메이션이 정해지지 않았습니다.", info.index.ToString());
                return false;
            }

            // A blend time of zero passes; only negative times fail.
            if (0.0f > blending.time)
            {
                log += string.Format("[{0}] BelndingTime이 0보다 작습니다.", info.index.ToString());
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Reads the CURVE_X and CURVE_Z children into the two curves; either may be missing, which
    /// leaves that curve empty for the default fill.
    /// </summary>
    private static void LoadCurve(XmlNode parentNode, ref NsAniInfo aniInfo)
    {
        XmlNode curveXNode = parentNode.SelectSingleNode("CURVE_X");
        LoadKeyframeList(curveXNode, aniInfo.length, aniInfo.endPos.x, ref aniInfo.curveX);

        XmlNode curveZNode = parentNode.SelectSingleNode("CURVE_Z");
        LoadKeyframeList(curveZNode, aniInfo.length, aniInfo.endPos.z, ref aniInfo.curveZ);
    }

    /// <summary>
    /// Adds one key per KEYFRAME child from TIME, VALUE, INTAN and OUTTAN, each 0 when absent; a
    /// null parent adds nothing, and AnimationCurve.AddKey does not add a key at a time that
    /// already has one.
    /// </summary>
    private static void LoadKeyframeList(XmlNode parentNode, float length, float value, ref AnimationCurve curve)
    {
        if (null == parentNode)
        {
            return;
        }

        XmlNodeList keyframeNodeList = parentNode.SelectNodes("KEYFRAME");
        for (int i = 0; i < keyframeNodeList.Count; i++)
        {
            XmlElement node = keyframeNodeList[i] as XmlElement;

            Keyframe keyframe = new Keyframe();
            keyframe.time = NsStringUtil.ToFloat(node.GetAttribute("TIME"), 0);
            keyframe.value = NsStringUtil.ToFloat(node.GetAttribute("VALUE"), 0);
            keyframe.inTangent = NsStringUtil.ToFloat(node.GetAttribute("INTAN"), 0);
            keyframe.outTangent = NsStringUtil.ToFloat(node.GetAttribute("OUTTAN"), 0);

            curve.AddKey(keyframe);
        }
    }
}
