using System.Xml;

public class NsTimerBehaviorScript : NsBaseBehaviorScript
{
    public float intervalTime;

    protected override void ParseAttributes(XmlElement xmlNode)
    {
        intervalTime = NsStringUtil.ToFloat(xmlNode.GetAttribute("INTERVAL_TIME"), 0.0f);
    }
}
