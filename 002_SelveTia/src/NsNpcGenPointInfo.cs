/*
 * Spawn point record for an NPC, adding a script index and group ID, both zero by default.
 */
using UnityEngine;

/// Character Npc
public class NsNpcGenPointInfo : NsBasePointInfo
{
    public int scriptIndex;
    public int groupId;

    public NsNpcGenPointInfo()
    {
        scriptIndex = 0;
        groupId = 0;
    }
}
