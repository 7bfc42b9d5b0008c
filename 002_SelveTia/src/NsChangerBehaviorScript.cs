using System.Xml;

public class NsChangerBehaviorScript : NsBaseBehaviorScript
{
    public AIBehaviorReturnCode caseReturnCode;
    public AIBehaviorReturnCode resultReturnCode;

    protected override void ParseAttributes(XmlElement xmlNode)
    {
        caseReturnCode = NsStringUtil.ToEnum<AIBehaviorReturnCode>(xmlNode.GetAttribute("CASE_RETURN_CODE"), AIBehaviorReturnCode.Failure);
        resultReturnCode = NsStringUtil.ToEnum<AIBehaviorReturnCode>(xmlNode.GetAttribute("RESULT_RETURN_CODE"), AIBehaviorReturnCode.Failure);
    }
}
