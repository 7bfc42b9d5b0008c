using System.Xml;

public class NsConditionalIsStateBehaviorScript : NsBaseBehaviorScript
{
    public AIConditionSubject subject;
    public AIConditionalBoolean isEqual;
    public GameObjectState state;

    protected override void ParseAttributes(XmlElement xmlNode)
    {
        subject = NsStringUtil.ToEnum<AIConditionSubject>(xmlNode.GetAttribute("SUBJECT"), AIConditionSubject.Owner);
        isEqual = NsStringUtil.ToEnum<AIConditionalBoolean>(xmlNode.GetAttribute("IS_EQUAL"), AIConditionalBoolean.True);
        state = NsStringUtil.ToEnum<GameObjectState>(xmlNode.GetAttribute("STATE"), GameObjectState.NONE);
    }
}
