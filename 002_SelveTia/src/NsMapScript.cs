/*
 * Serializable map description holding identity and file names, annotated for an editor UI. It
 * also holds lists of spawn points for players, NPCs and world objects, plus event colliders and
 * trigger definitions. The constructor gives every list an empty instance, so a fresh script can
 * be looped over safely. The three lookups scan their list in order and return the first entry
 * whose _genPointID matches, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// Map Script Info
/// 게임오브젝트 생성 정보
/// 충돌 체크 정보
[Serializable]
public class NsMapScript
{
	/// 고유 ID
	[NsEditorUI("고유 ID", true)]
	public uint mapID = 0;

	/// scene 파일 이름
	[NsEditorUI("씬 파일 이름", true)]
	public string sceneName;

	/// 메모
	[NsEditorUI("메모", true, width = 100)]
	public string memo;
	
	/// server collision file name
	[NsEditorUI("서버용 충돌맵 파일 이름", true)]
	public string collisionName;

	[NsEditorUIExFunc("배경음악", typeof(NsMapScript), "ExpandMapListEditor", width = 250)]
	public string bgmName;

	/// 맵 size
	public Vector3 mapSize;
	
	public float bungeeHeight;
	
	/// #Player 생성 정보 목록 ( Player, Enemy, MinionCamp )
    public List<NsGenPointInfo> playerGenPointList;

	// #NPC 생성 정보 목록
	public List<NsNpcGenPointInfo> npcGenPointList;
	
	/// WorldObject 정보 목록
	public List<NsWorldObjectGenPointInfo> worldObjectGenPointList;

	public List<NsEventColliderInfo> colliderList;

	/// <summary>
	/// Read by NsTriggerManager.CreateTrigger, which builds one live trigger from each entry in
	/// list order.
	/// </summary>
	public List<NsTriggerInfo> triggerList;

	public NsMapScript()
	{
        playerGenPointList = new List<NsGenPointInfo>();
        npcGenPointList = new List<NsNpcGenPointInfo>();
        worldObjectGenPointList = new List<NsWorldObjectGenPointInfo>();
        colliderList = new List<NsEventColliderInfo>();
        triggerList = new List<NsTriggerInfo>();
	}

    /// <summary>
    /// The first match wins, so a later entry with a duplicate ID is never returned. Points left at
    /// the base default ID match a search for 0.
    /// </summary>
    public NsGenPointInfo GetPlayerGenPointInfoByID(uint genPoinID)
    {
        for (int index = 0; index < playerGenPointList.Count; ++index)
        {
            if (genPoinID == playerGenPointList[index]._genPointID) return playerGenPointList[index];
        }
        return null;
    }

    public NsNpcGenPointInfo GetNpcGenPointInfoById(uint genPointID)
    {
        for (int index = 0; index < npcGenPointList.Count; ++index)
        {
            if (genPointID == npcGenPointList[index]._genPointID) return npcGenPointList[index];
        }
        return null;
    }

    public NsWorldObjectGenPointInfo GetWorldObjectGenPointInfoById(uint genPointID)
    {
        for (int index = 0; index < worldObjectGenPointList.Count; ++index)
        {
            if (genPointID == worldObjectGenPointList[index]._genPointID) return worldObjectGenPointList[index];
        }
        return null;
    }
}
