/*
 * Spawn point record for a world object, adding a zero-default script index.
 */
using UnityEngine;

/// WorldObject
public class NsWorldObjectGenPointInfo : NsBasePointInfo
{
    public int scriptIndex;

    public NsWorldObjectGenPointInfo()
    {
        scriptIndex = 0;
    }
}
