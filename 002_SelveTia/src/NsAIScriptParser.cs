/*
 * Builds AI scripts from an encrypted XML document into a map keyed by each AI element's INDEX.
 * ParseAI reads the name fields, an optional AGGRO block through ParseAggro and
 * ParseAggroConditional, and a required BEHAVIOR_TREE whose first child becomes the tree root
 * through ParseBehaviorTreeNode. That method picks a concrete behavior script class from the
 * element name and hands the element to its Parse. An AI without a behavior tree is logged and
 * left out of the map.
 */
using System.Xml;
using System.Collections.Generic;

public class NsAIScriptParser
{
    /// <summary>
    /// Clears the map, skips AIs that ParseAI rejects, and uses Dictionary.Add, which throws on a
    /// repeated INDEX. Returns true whenever it completes.
    /// </summary>
    public static bool Load(ref Dictionary<int, NsAIScript> aiScriptList)
    {
        aiScriptList.Clear();

        XmlDocument xmlDoc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/AI/AIScript");

        XmlElement root = xmlDoc.DocumentElement;

        XmlNode aiListNode = root.SelectSingleNode("AI_LIST");
        XmlNodeList aiNodeList = aiListNode.SelectNodes("AI");

        for (int aiIndex = 0; aiIndex < aiNodeList.Count; aiIndex++)
        {
            XmlElement aiNode = aiNodeList[aiIndex] as XmlElement;
            NsAIScript aiScript = ParseAI(aiNode);

            if (null != aiScript)
            {
                aiScriptList.Add(aiScript.index, aiScript);
            }
        }

        return true;
    }

    //! AIScript를 파싱한다.
    public static NsAIScript ParseAI(XmlElement xmlNode)
    {
        // Returns null only when BEHAVIOR_TREE is missing; other fields take defaults when their
        // attributes are absent, INDEX becoming 0.
        NsAIScript aiScript = new NsAIScript();

        aiScript.index = NsStringUtil.ToInt(xmlNode.GetAttribute("INDEX"), 0);
        aiScript.name = xmlNode.GetAttribute("NAME");
        aiScript.description = xmlNode.GetAttribute("DESCRIPTION");

        #region Aggro
        XmlNode aggroNode = xmlNode.SelectSingleNode("AGGRO");
        //! Optional
        if (null != aggroNode)
        {
            // Without AGGRO, this method never assigns aiScript.aggro.
            NsAggroScript aggro = ParseAggro(aggroNode as XmlElement);
            aiScript.aggro = aggro;
        }
        #endregion

        #region Behavior Tree
        XmlNode behaviortreeNode = xmlNode.SelectSingleNode("BEHAVIOR_TREE");

        if (null == behaviortreeNode)
        {
            NsLog.Error("can not fild behavior tree node xml:{0}", aiScript.index);
            return null;
        }

        NsBehaviorTreeScript behaviorTree = ParseBehaviorTree(behaviortreeNode as XmlElement);
        aiScript.behaviorTree = behaviorTree;
        #endregion

        return aiScript;
    }

    //! AggroScript를 파싱한다.
    public static NsAggroScript ParseAggro(XmlElement xmlNode)
    {
        NsAggroScript aggro = new NsAggroScript();

        aggro.updateTime = NsStringUtil.ToFloat(xmlNode.GetAttribute("UPDATE_TIME"), 0.0f);

        // AGGRO_CONDITIONAL_LIST must exist whenever AGGRO does; conditions are added in document
        // order.
        XmlNode aggroListNode = xmlNode.SelectSingleNode("AGGRO_CONDITIONAL_LIST");
        XmlNodeList aggroCondList = aggroListNode.SelectNodes("AGGRO_CONDITIONAL");

        for (int index = 0; index < aggroCondList.Count; index++)
        {
            XmlElement node = aggroCondList[index] as XmlElement;

            NsAggroConditionalScript cond = ParseAggroConditional(node);

            aggro.aggroConditionalList.Add(cond);
        }

        return aggro;
    }

    //! AggroScript > AggroConditional를 파싱한다.
    public static NsAggroConditionalScript ParseAggroConditional(XmlElement xmlNode)
    {
        NsAggroConditionalScript cond = new NsAggroConditionalScript();

        // Missing or unknown attributes fall back to nearest distance, a player target, the enemy
        // team and range 0.
        cond.type = NsStringUtil.ToEnum<AIAggroConditionalType>(xmlNode.GetAttribute("TYPE"), AIAggroConditionalType.Nearest_Distance);
        cond.targetObjectType = NsStringUtil.ToEnum<AITargetObjectType>(xmlNode.GetAttribute("TARGET_OBJECT_TYPE"), AITargetObjectType.Player);
        cond.targetTeamType = NsStringUtil.ToEnum<AITargetTeamType>(xmlNode.GetAttribute("TARGET_TEAM_TYPE"), AITargetTeamType.Enemy);
        cond.range = NsStringUtil.ToFloat(xmlNode.GetAttribute("RANGE"), 0.0f);

        return cond;
    }

    //! BehaviorTree Script를 파싱한다.
    public static NsBehaviorTreeScript ParseBehaviorTree(XmlElement xmlNode)
    {
        NsBehaviorTreeScript behaviortree = new NsBehaviorTreeScript();

        behaviortree.updateTime = NsStringUtil.ToFloat(xmlNode.GetAttribute("UPDATE_TIME"), 0.0f);

        // Only the first child node becomes the root; if that child is a comment, text or any
        // other non-element, the tree gets a null root.
        NsBaseBehaviorScript root = ParseBehaviorTreeNode(xmlNode.FirstChild);

        behaviortree.root = root;

        return behaviortree;
    }

    //! BehaviorTree Script Node를 파싱한다.
    public static NsBaseBehaviorScript ParseBehaviorTreeNode(XmlNode xmlNode)
    {
        // Null and non-element nodes return null, so callers can pass any child node.
        if (null == xmlNode)
        {
            return null;
        }

        if (XmlNodeType.Element != xmlNode.NodeType)
        {
            return null;
        }

        NsBaseBehaviorScript retNode = null;

        string nodeName = xmlNode.Name;
        // Names are matched exactly and case-sensitively; an unlisted name is logged and returns
        // null without calling Parse.
        if ("BT_ROOT" == nodeName)
        {
            retNode = new NsRootBehaviorScript();
        }
        else if ("SEQUENCE" == nodeName)
        {
            retNode = new NsSequenceBehaviorScript();
        }
        else if ("SELECTOR" == nodeName)
        {
            retNode = new NsSelectorBehaviorScript();
        }
        else if ("TIMER" == nodeName)
        {
            retNode = new NsTimerBehaviorScript();
        }
        else if ("CHANGER" == nodeName)
        {
            retNode = new NsChangerBehaviorScript();
        }
        else if ("ACTION_ATTACK" == nodeName)
        {
            retNode = new NsActionAttackBehaviorScript();
        }
        else if ("ACTION_ATTACK_TO_TARGET" == nodeName)
        {
            retNode = new NsActionAttackToTargetBehaviorScript();
        }
        else if ("ACTION_FIND_NEAR_TARGET" == nodeName)
        {
            retNode = new NsActionFindNearTargetBehaviorScript();
        }
        else if ("ACTION_MOVE_TO_TARGET" == nodeName)
        {
            retNode = new NsActionMoveToTargetBehaviorScript();
        }
        else if ("ACTION_MOVE_TO_MY_GEN_POINT" == nodeName)
        {
            retNode = new NsActionMoveToMyGenPointBehaviorScript();
        }
        else if ("ACTION_LOOK_AT_TARGET" == nodeName)
        {
            retNode = new NsActionLookAtTargetBehaviorScript();
        }
        else if ("ACTION_CLEAR_TARGET" == nodeName)
        {
            retNode = new NsActionClearTargetBehaviorScript();
        }
        else if ("CONDITIONAL_IS_STATE" == nodeName)
        {
            retNode = new NsConditionalIsStateBehaviorScript();
        }
        else if ("CONDITIONAL_DISTANCE_OF_TARGET" == nodeName)
        {
            retNode = new NsConditionalDistanceOfTargetBehaviorScript();
        }
        else
        {
            NsLog.Error("invalid node {0}", nodeName);
        }

        // Parse receives the original XML node, so each node class reads its own attributes and
        // children.
        if( null != retNode )
            retNode.Parse(xmlNode);

        return retNode;
    }
}
