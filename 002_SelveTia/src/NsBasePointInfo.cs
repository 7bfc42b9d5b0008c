/*
 * Plain data record for one map spawn point: its ID, object and spawn types, placement, team,
 * respawn settings and linked trigger IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsBasePointInfo
{
    public uint _genPointID;
    public MapObjectType _mapObjectType;
    public SpawnType _spawnType;
    public Vector3 _pos;
    public float _angle;
    public TeamType _teamType;
    public RespawnType _respawnType;
    public float _respawnTime;
    public List<uint> _triggerIDLink;

    public NsBasePointInfo()
    {
        _genPointID = 0;
        // Starts as an empty list, so loops over the links work without a null check.
        _triggerIDLink = new List<uint>();
        _mapObjectType = MapObjectType.None;
    }
}
