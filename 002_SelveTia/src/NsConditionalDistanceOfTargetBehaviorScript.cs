using System.Xml;

public class NsConditionalDistanceOfTargetBehaviorScript : NsBaseBehaviorScript
{
    public AIConditionDistanceObject target;
    public AIConditionComparer comparer;
    public float range;

    protected override void ParseAttributes(XmlElement xmlNode)
    {
        target = NsStringUtil.ToEnum<AIConditionDistanceObject>(xmlNode.GetAttribute("TARGET"), AIConditionDistanceObject.CurrentTarget);
        comparer = NsStringUtil.ToEnum<AIConditionComparer>(xmlNode.GetAttribute("COMPARER"), AIConditionComparer.AndOver);
        range = NsStringUtil.ToFloat(xmlNode.GetAttribute("RANGE"), 0.0f);
    }
}
