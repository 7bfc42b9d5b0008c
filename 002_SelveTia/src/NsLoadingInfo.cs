/*
 * Carries everything a load needs: character, NPC, world-object, effect and other entries, names
 * of extra scenes and audio, plus the scene type and map ID. The constructor creates every list
 * empty, so none is ever null, and Reset clears them so the object can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using Ninja_OK_Protocols;

public class NsLoadingInfo
{
    public List<NsCharacterLoadInfo> _playerList;
    public List<NsCharacterLoadInfo> _npcList;
    public List<NsWorldObjectLoadInfo> _worldObjectList;
    public List<NsGlobalEffectLoadInfo> _effectList;
    public List<NsEtcLoadInfo> _etcList;
    
    public List<string> _additionalSceneList;
    public List<string> _audioList;

    /// <summary>
    /// NsRoomManager.StartLoading reads _mapID and the counts of _playerList and _npcList.
    /// </summary>
    public SceneType _sceneType;
    public uint _mapID;
    public NsLoadingInfo()
    {
        _playerList = new List<NsCharacterLoadInfo>();
        _npcList = new List<NsCharacterLoadInfo>();
        _worldObjectList = new List<NsWorldObjectLoadInfo>();
        _effectList = new List<NsGlobalEffectLoadInfo>();
        _etcList = new List<NsEtcLoadInfo>();
        _additionalSceneList = new List<string>();
        _audioList = new List<string>();
    }

    /// <summary>
    /// Clears the lists in place without reallocating them; _audioList is not among those cleared.
    /// </summary>
    public void Reset()
    {
        _playerList.Clear();
        _npcList.Clear();
        _worldObjectList.Clear();
        _additionalSceneList.Clear();
        _effectList.Clear();
        _etcList.Clear();
        _sceneType = SceneType.EmptyScene;
        // Sets the map ID to the largest uint, not 0.
        _mapID = uint.MaxValue;
    }
}
