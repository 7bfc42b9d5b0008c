using System.Collections.Generic;
using System.Xml;

public class NsBaseBehaviorScript
{
    public List<NsBaseBehaviorScript> children = new List<NsBaseBehaviorScript>();

    // Child elements become child nodes in order; comments and unknown elements are skipped.
    public void Parse(XmlNode xmlNode)
    {
        foreach (XmlNode childNode in xmlNode.ChildNodes)
        {
            NsBaseBehaviorScript child = NsAIScriptParser.ParseBehaviorTreeNode(childNode);
            if (null != child)
            {
                children.Add(child);
            }
        }
    }
}
