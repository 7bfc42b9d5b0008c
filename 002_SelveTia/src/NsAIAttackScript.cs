/*
 * One AI attack table entry: its index, how its attacks are chosen, and each attack's skill slot,
 * priority, hp rate and distance bounds, filled by NsAIAttackScriptParser.
 */
using System.Collections.Generic;

public class NsAIAttackScript
{
    public enum AIAttackSelectionType
    {
        Order,
        Random,
    }

    public class NsAIAttackInfo
    {
        public SkillSlot skillSlot;
        public int priority;
        /// <summary>
        /// 1 when the table leaves the attribute out.
        /// </summary>
        public float hpRateCheck;
        public float distanceUnder;
        public float distanceOver;
    }

    public int index;
    public AIAttackSelectionType selectionType;
    public List<NsAIAttackInfo> attackList = new List<NsAIAttackInfo>();
}
