using System.Xml;

public class NsActionFindNearTargetBehaviorScript : NsBaseBehaviorScript
{
    public AITargetObjectType target;
    public AITargetTeamType teamType;
    public float range;
    public GameObjectStateMaskable excludedState;

    protected override void ParseAttributes(XmlElement xmlNode)
    {
        target = NsStringUtil.ToEnum<AITargetObjectType>(xmlNode.GetAttribute("TARGET"), AITargetObjectType.Player);
        teamType = NsStringUtil.ToEnum<AITargetTeamType>(xmlNode.GetAttribute("TEAM_TYPE"), AITargetTeamType.Enemy);
        range = NsStringUtil.ToFloat(xmlNode.GetAttribute("RANGE"), 0.0f);
        // "DEAD|RESPAWN" sets the DEAD and RESPAWN bits.
        foreach (string state in xmlNode.GetAttribute("EXCLUDED_STATE_LIST").Split('|'))
        {
            excludedState |= NsStringUtil.ToEnum<GameObjectStateMaskable>(state.Trim(), 0);
        }
    }
}
