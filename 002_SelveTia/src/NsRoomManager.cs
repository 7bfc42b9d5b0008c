/*
 * Holds the current room's map ID, map script and started flag, and runs game setup in order.
 * StartLoading records the map, sizes the skill-slot pool and creates triggers from the map
 * script; StartGame then sets the flag and starts those triggers.
 */
using UnityEngine;
using Ninja_OK_Protocols;

public class NsRoomManager : NsSingletonManaged<NsRoomManager>
{
    public NsRoomManager()
    {
        isPlayStart = false;
        currMapScript = null;
    }
    public uint mapID
    {
        get;
        set;
    }

    public bool isPlayStart
    {
        get;
        set;
    }

    public NsMapScript currMapScript
    {
        get;
        set;
    }

    public void EndGame()
    {
    }

    public void StartLoading(NsMapScript mapScript, NsLoadingInfo loadingInfo)
    {
        currMapScript = mapScript;
        mapID = loadingInfo._mapID;

        int totalActorCount = loadingInfo._playerList.Count + loadingInfo._npcList.Count;
        if (0 < totalActorCount)
        {
            // Allows ten slots per actor, e.g. 4 players and 6 NPCs give 100; with no actors the
            // pool size is left as it is.
            NsSingletonManaged<NsClientObjectManager>.instance.skillSlotPool.SetSize(totalActorCount * 10);
        }

        NsSingletonManaged<NsTriggerManager>.instance.CreateTrigger(mapScript);
    }

    /// <summary>
    /// 게임을 시작한다. 
    /// </summary>
    public void StartGame()
    {
        isPlayStart = true;

        NsSingletonManaged<NsTriggerManager>.instance.StartTrigger();
    }

}
