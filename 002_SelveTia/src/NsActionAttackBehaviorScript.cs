using System.Xml;

public class NsActionAttackBehaviorScript : NsBaseBehaviorScript
{
    public SkillSlot skillSlot;

    protected override void ParseAttributes(XmlElement xmlNode)
    {
        skillSlot = NsStringUtil.ToEnum<SkillSlot>(xmlNode.GetAttribute("SKILL_SLOT_INDEX"), SkillSlot.Attack);
    }
}
