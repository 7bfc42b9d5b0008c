using System.Xml;

public class NsActionAttackToTargetBehaviorScript : NsActionAttackBehaviorScript
{
    public float inputRange;

    protected override void ParseAttributes(XmlElement xmlNode)
    {
        base.ParseAttributes(xmlNode);
        inputRange = NsStringUtil.ToFloat(xmlNode.GetAttribute("INPUT_RANGE"), 0.0f);
    }
}
