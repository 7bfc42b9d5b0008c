/*
 * Reads encrypted map XML into NsMapScript objects. LoadMapList builds the map list from one index
 * file. Load then fills one map's details from its own file, named from the map's sceneName
 * through NsPath.GetMapFileName. A map file is read section by section: basic size info, spawn
 * points for players, NPCs and world objects, collider shapes, and triggers with their actions.
 * Every point kind goes through LoadBaseInfo for its shared fields first. Triggers and actions are
 * built by a switch on their TYPE attribute, so a new kind needs a case in CreateTriggerInfo or
 * CreateActionInfo.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class NsMapScriptParser
{
    //맵 리스트 로드
    public static void LoadMapList(List<NsMapScript> mapList)
    {
        //스크립트 로드
        XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Map/mapList");
        XmlElement root = doc.DocumentElement;

        XmlNode node = root.SelectSingleNode("MAP_LIST");

        XmlNodeList mapNodeList = node.SelectNodes("MAP");
        for (int iMap = 0; iMap < mapNodeList.Count; ++iMap)
        {
            XmlElement mapNode = mapNodeList[iMap] as XmlElement;

            NsMapScript mapScript = new NsMapScript();
            mapScript.sceneName = mapNode.GetAttribute("NAME");
            mapScript.mapID = NsStringUtil.ToUInt(mapNode.GetAttribute("ID"));
            mapScript.memo = mapNode.GetAttribute("MEMO");
            mapScript.collisionName = mapNode.GetAttribute("COLLISION_NAME");
            mapScript.bgmName = mapNode.GetAttribute("BGM_NAME");

            mapList.Add(mapScript);
        }
    }

    //모든 맵 정보 로드
    public static void LoadAllMapInfo(List<NsMapScript> mapList)
    {
        // Each map is filled in place by Load. A map whose file can't be read keeps only the
        // fields LoadMapList set, and the loop moves on to the next map.
        foreach (var mapScript in mapList)
        {
            if (!Load(mapScript))
                continue;
        }
    }
    //특정 맵 정보 로드
    public static bool Load(NsMapScript mapScript)
    {
        // Fills the given map in place. Returns false, leaving the object untouched, when the
        // decrypted document comes back null. The path is the ScriptEncrypted/Map/ prefix followed
        // by whatever GetMapFileName returns for sceneName.
        string fullname = string.Format("{0}{1}", "ScriptEncrypted/Map/", NsPath.GetMapFileName(mapScript.sceneName));
        //스크립트 로드
        XmlDocument doc = NsSecurity.LoadXmlDecrypt(fullname);
        if( doc == null )
            return false;
        XmlElement root = doc.DocumentElement;

        // A loader whose section element is missing returns without touching the map, so a map
        // file may contain any subset of the six sections.
        LoadBasicInfo(root, ref mapScript);         //기본 정보
        LoadPlayerList(root, ref mapScript);        //플레이어 관련 정보
        LoadNpcList(root, ref mapScript);           //NPC 관련 정보
        LoadWorldObjectList(root, ref mapScript);   //WorldObject 관련 정보
        LoadColliderList(root, ref mapScript);
        LoadTriggerList(root, ref mapScript);

        return true;
    }

    //맵이름으로 맵 정보 로드
    public static NsMapScript Load(string sceneName)
    {
        // Same loading as the overload above, but on a new NsMapScript with only sceneName preset.
        // Returns null rather than a half-filled object when the file can't be read.
        string fullname = string.Format("{0}{1}", "ScriptEncrypted/Map/", NsPath.GetMapFileName(sceneName));

        NsMapScript mapScript = new NsMapScript();
        mapScript.sceneName = sceneName;

        //스크립트 로드
        XmlDocument doc = NsSecurity.LoadXmlDecrypt(fullname);
        if (doc == null)
            return null;
        XmlElement root = doc.DocumentElement;

        LoadBasicInfo(root, ref mapScript);         //기본 정보
        LoadPlayerList(root, ref mapScript);        //플레이어 관련 정보
        LoadNpcList(root, ref mapScript);           //NPC 관련 정보
        LoadWorldObjectList(root, ref mapScript);   //WorldObject 관련 정보
        LoadColliderList(root, ref mapScript);      //Collider List
        LoadTriggerList(root, ref mapScript);       //Trigger List

        return mapScript;
    }

    //기본 정보 로드
    static void LoadBasicInfo(XmlElement parent, ref NsMapScript script)
    {
        // Without a MAP_INFO element, the bungee height and map size keep whatever values a new
        // NsMapScript starts with.
        XmlElement mapInfoNode = parent.SelectSingleNode("MAP_INFO") as XmlElement;
        if (mapInfoNode == null)
            return;

        //bungee Height
        script.bungeeHeight = NsStringUtil.ToFloat(mapInfoNode.GetAttribute("BUNGEE_HEIGHT"));

        //맵의 크기(AI 좌표 계산용)
        script.mapSize.x = NsStringUtil.ToFloat(mapInfoNode.GetAttribute("SX"));
        script.mapSize.y = NsStringUtil.ToFloat(mapInfoNode.GetAttribute("SY"));
        script.mapSize.z = NsStringUtil.ToFloat(mapInfoNode.GetAttribute("SZ"));
    }

    //플레이어 스폰 정보 로드
    static bool LoadPlayerList(XmlElement parent, ref NsMapScript script)
    {
        XmlNode playerListNode = parent.SelectSingleNode("PLAYER_LIST");
        if (playerListNode == null)
            return false;

        // Player points carry only the shared base fields; each POINT becomes one NsGenPointInfo,
        // in file order.
        XmlNodeList pointNodeList = playerListNode.SelectNodes("POINT");
        for (int iPoint = 0; iPoint < pointNodeList.Count; ++iPoint)
        {
            XmlElement pointNode = pointNodeList[iPoint] as XmlElement;

            //기본 정보
            NsGenPointInfo genPointInfo = new NsGenPointInfo();
            LoadBaseInfo(pointNode, genPointInfo);

            script.playerGenPointList.Add(genPointInfo);
        }
        return true;
    }

    //NPC 스폰 정보 로드
    static bool LoadNpcList(XmlElement parent, ref NsMapScript script)
    {
        XmlNode npcListNode = parent.SelectSingleNode("NPC_LIST");
        if (npcListNode == null)
            return false;

        XmlNodeList pointNodeList = npcListNode.SelectNodes("POINT");
        for (int iPoint = 0; iPoint < pointNodeList.Count; ++iPoint)
        {
            XmlElement pointNode = pointNodeList[iPoint] as XmlElement;

            NsNpcGenPointInfo genPointInfo = new NsNpcGenPointInfo();
            LoadBaseInfo(pointNode, genPointInfo);

            //Spawn Object
            XmlElement spawnObjectNode = pointNode.SelectSingleNode("ELEM_SPAWN_OBJECT") as XmlElement;
            // LoadBaseInfo reads the spawn element as the POINT's first child, but INDEX and
            // GROUP_ID come from the child named ELEM_SPAWN_OBJECT. A POINT without that child
            // makes spawnObjectNode null, and GetAttribute throws.
            genPointInfo.scriptIndex = NsStringUtil.ToInt(spawnObjectNode.GetAttribute("INDEX"));
            genPointInfo.groupId = NsStringUtil.ToInt(spawnObjectNode.GetAttribute("GROUP_ID"));

            script.npcGenPointList.Add(genPointInfo);
        }

        return true;
    }

    //World Object 스폰 정보 로드
    static bool LoadWorldObjectList(XmlElement parent, ref NsMapScript script)
    {
        XmlNode worldObjectListNode = parent.SelectSingleNode("WORLD_OBJECT_LIST");
        if (worldObjectListNode == null)
            return false;

        XmlNodeList pointNodeList = worldObjectListNode.SelectNodes("POINT");
        for (int iPoint = 0; iPoint < pointNodeList.Count; ++iPoint)
        {
            XmlElement pointNode = pointNodeList[iPoint] as XmlElement;

            NsWorldObjectGenPointInfo genPointInfo = new NsWorldObjectGenPointInfo();
            LoadBaseInfo(pointNode, genPointInfo);

            //Spawn Object
            XmlElement spawnObjectNode = pointNode.SelectSingleNode("ELEM_SPAWN_OBJECT") as XmlElement;
            // World object points add only the script INDEX, read from ELEM_SPAWN_OBJECT as in the
            // NPC case.
            genPointInfo.scriptIndex = NsStringUtil.ToInt(spawnObjectNode.GetAttribute("INDEX"));

            script.worldObjectGenPointList.Add(genPointInfo);
        }

        return true;
    }

    //기본 정보 로드(공통)
    static bool LoadBaseInfo(XmlElement parentNode, NsBasePointInfo pointInfo)
    {
        //Point
        pointInfo._genPointID = NsStringUtil.ToUInt(parentNode.GetAttribute("ID"));
        // TYPE on the POINT element sets the map object kind, which LoadColliderList later checks
        // to choose how the shape size is read. The TYPE read just below is a different attribute,
        // on the spawn element.
        pointInfo._mapObjectType = NsStringUtil.ToEnum<MapObjectType>(parentNode.GetAttribute("TYPE"));

        //Elem Spawn Object
        XmlElement spawnObjectNode = parentNode.FirstChild as XmlElement;

        // The spawn element is taken as the POINT's first child, so it must come before SHAPE and
        // TRIGGER_LINK_LIST, with nothing such as an XML comment ahead of it. Otherwise the as
        // cast gives null and these reads throw.
        pointInfo._spawnType = NsStringUtil.ToEnum<SpawnType>(spawnObjectNode.GetAttribute("TYPE"));
        pointInfo._pos.x = NsStringUtil.ToFloat(spawnObjectNode.GetAttribute("X"));
        pointInfo._pos.y = NsStringUtil.ToFloat(spawnObjectNode.GetAttribute("Y"));
        pointInfo._pos.z = NsStringUtil.ToFloat(spawnObjectNode.GetAttribute("Z"));
        pointInfo._angle = NsStringUtil.ToFloat(spawnObjectNode.GetAttribute("ANGLE"));
        pointInfo._teamType = NsStringUtil.ToEnum<TeamType>(spawnObjectNode.GetAttribute("TEAM"));
        pointInfo._respawnType = NsStringUtil.ToEnum<RespawnType>(spawnObjectNode.GetAttribute("RESPAWN_TYPE"));
        pointInfo._respawnTime = NsStringUtil.ToFloat(spawnObjectNode.GetAttribute("RESPAWN_TIME"));

        //Trigger ID List
        XmlNode triggerLinkListNode = parentNode.SelectSingleNode("TRIGGER_LINK_LIST");

        // TRIGGER_LINK_LIST must be present on every point, even when empty, because SelectNodes
        // is called on it without a null check. Each TRIGGER_LINK adds one uint ID, in file order,
        // to _triggerIDLink; LoadTriggerList stores trigger IDs as uint the same way.
        XmlNodeList triggerIDNodeList = triggerLinkListNode.SelectNodes("TRIGGER_LINK");
        for (int iLink = 0; iLink < triggerIDNodeList.Count; ++iLink)
        {
            XmlElement triggerIDNode = triggerIDNodeList[iLink] as XmlElement;
            uint triggerID = NsStringUtil.ToUInt(triggerIDNode.GetAttribute("ID"));

            pointInfo._triggerIDLink.Add(triggerID);
        }
        return true;
    }

    static bool LoadColliderList(XmlElement parent, ref NsMapScript script)
    {
        XmlNode colliderListNode = parent.SelectSingleNode("COLLIDER_LIST");
        if (colliderListNode == null)
            return false;

        XmlNodeList triggerPointNodeList = colliderListNode.SelectNodes("POINT");
        for (int iPoint = 0; iPoint < triggerPointNodeList.Count; ++iPoint)
        {
            XmlElement pointNode = triggerPointNodeList[iPoint] as XmlElement;

            NsEventColliderInfo triggerInfo = new NsEventColliderInfo();
            // LoadBaseInfo must run first, because the shape branch below depends on the
            // _mapObjectType it sets.
            LoadBaseInfo(pointNode, triggerInfo);

            //Spawn Object
            XmlElement spawnObjectNode = pointNode.SelectSingleNode("ELEM_SPAWN_OBJECT") as XmlElement;
            triggerInfo._modelName = spawnObjectNode.GetAttribute("MODEL");

            //Shape
            XmlElement shapeNode = pointNode.SelectSingleNode("SHAPE") as XmlElement;

            triggerInfo._center.x = NsStringUtil.ToFloat(shapeNode.GetAttribute("CX"));
            triggerInfo._center.y = NsStringUtil.ToFloat(shapeNode.GetAttribute("CY"));
            triggerInfo._center.z = NsStringUtil.ToFloat(shapeNode.GetAttribute("CZ"));
            // Box-like kinds read a full SX/SY/SZ size. EventSphere stores RADIUS in all three
            // components, so RADIUS of 1.5 yields _size (1.5, 1.5, 1.5). Any other kind leaves
            // _size as constructed, while the center above is read for every kind.
            if (triggerInfo._mapObjectType == MapObjectType.EventBox || triggerInfo._mapObjectType == MapObjectType.Wall 
                || triggerInfo._mapObjectType == MapObjectType.VisibleWall || triggerInfo._mapObjectType == MapObjectType.SimpleGround
                || triggerInfo._mapObjectType == MapObjectType.VisibleEventBox )
            {
                triggerInfo._size.x = NsStringUtil.ToFloat(shapeNode.GetAttribute("SX"));
                triggerInfo._size.y = NsStringUtil.ToFloat(shapeNode.GetAttribute("SY"));
                triggerInfo._size.z = NsStringUtil.ToFloat(shapeNode.GetAttribute("SZ"));
            }
            else if (triggerInfo._mapObjectType == MapObjectType.EventSphere)
            {
                triggerInfo._size.x = triggerInfo._size.y = triggerInfo._size.z = NsStringUtil.ToFloat(shapeNode.GetAttribute("RADIUS"));
            }

            script.colliderList.Add(triggerInfo);
        }

        return true;
    }

    static bool LoadTriggerList(XmlElement parent, ref NsMapScript script)
    {
        XmlNode triggerListNode = parent.SelectSingleNode("TRIGGER_LIST");
        if (triggerListNode == null)
            return false;

        // Triggers are added in file order. The first TYPE with no case in CreateTriggerInfo ends
        // the loop with false; triggers already added stay, and all later ones are dropped.
        XmlNodeList triggerNodeList = triggerListNode.SelectNodes("TRIGGER");
        for (int iTrigger = 0; iTrigger < triggerNodeList.Count; ++iTrigger)
        {
            XmlElement triggerNode = triggerNodeList[iTrigger] as XmlElement;

            //Trigger Info
            TriggerType type = NsStringUtil.ToEnum<TriggerType>(triggerNode.GetAttribute("TYPE"));
            NsTriggerInfo triggerInfo = CreateTriggerInfo(type, triggerNode);
            if (triggerInfo == null)
                return false;

            // The shared fields are set only after CreateTriggerInfo, because the type decides
            // which subclass is created and filled.
            triggerInfo.triggerType = type;
            triggerInfo.triggerID = NsStringUtil.ToUInt(triggerNode.GetAttribute("ID"));
            triggerInfo.isRepeat = NsStringUtil.ToBoolean(triggerNode.GetAttribute("REPEAT"));
            // EFFECT is read with -1 supplied as the default, unlike the other numeric attributes.
            triggerInfo.effectIndex = NsStringUtil.ToInt(triggerNode.GetAttribute("EFFECT"), -1);
            // The result of LoadActionList is not checked. A trigger whose action list stopped
            // early is still added, with only the actions read before the stop.
            LoadActionList(triggerNode, ref triggerInfo);

            script.triggerList.Add(triggerInfo);
        }

        return true;
    }

    static bool LoadActionList(XmlElement parent, ref NsTriggerInfo triggerInfo)
    {
        // Every TRIGGER must have an ACTION_LIST element, since SelectNodes is called on it
        // without a null check.
        XmlNode actionListNode = parent.SelectSingleNode("ACTION_LIST");
        XmlNodeList actionNodeList = actionListNode.SelectNodes("ACTION");
        for (int iAction = 0; iAction < actionNodeList.Count; ++iAction)
        {
            XmlElement actionNode = actionNodeList[iAction] as XmlElement;

            TriggerActionType type = NsStringUtil.ToEnum<TriggerActionType>(actionNode.GetAttribute("TYPE"));
            // ACTION_TARGET is parsed with TriggerActionTargetType.TriggerOwner supplied as the
            // default.
            TriggerActionTargetType targetType = NsStringUtil.ToEnum<TriggerActionTargetType>(actionNode.GetAttribute("ACTION_TARGET"), TriggerActionTargetType.TriggerOwner);
            // For an action type with no case in CreateActionInfo, this returns null and the
            // remaining actions are not loaded.
            NsActionInfo actionInfo = CreateActionInfo(type, actionNode);
            if (actionInfo == null)
                return false;
            actionInfo.actionType = type;
            actionInfo.actionTargetType = targetType;

            triggerInfo.actionList.Add(actionInfo);
        }

        return true;
    }

    static NsTriggerInfo CreateTriggerInfo(TriggerType type, XmlElement node)
    {
        NsTriggerInfo retObj = null;

        // Type-specific parameters come from the TRIGGER's first child element, so that element
        // must precede ACTION_LIST. The default case never reads paramNode.
        XmlElement paramNode = node.FirstChild as XmlElement;
        switch (type)
        {
            case TriggerType.Time:
                {
                    NsTimeTriggerInfo timeTriggerInfo = new NsTimeTriggerInfo();
                    timeTriggerInfo.activeTime = NsStringUtil.ToFloat(paramNode.GetAttribute("TIME"));
                    timeTriggerInfo.repeatTime = NsStringUtil.ToFloat(paramNode.GetAttribute("REPEAT_TIME"));

                    retObj = timeTriggerInfo;
                }
                break;
            case TriggerType.Collision:
                {
                    NsColTriggerInfo colTriggerInfo = new NsColTriggerInfo();
                    colTriggerInfo.holdingTime = NsStringUtil.ToFloat(paramNode.GetAttribute("HOLDING_TIME"));
                    colTriggerInfo.repeatTime = NsStringUtil.ToFloat(paramNode.GetAttribute("REPEAT_TIME"));
                    // IS_MOVABLE is read from the TRIGGER element itself, not from the parameter
                    // child like the other collision settings.
                    colTriggerInfo.isMovable = NsStringUtil.ToBoolean(node.GetAttribute("IS_MOVABLE"));

                    retObj = colTriggerInfo;
                }
                break;
            default:
                // Logging and returning null here is what makes LoadTriggerList stop with false.
                NsLog.Error("[MapScript] Cannot create TriggerInfo. type: {0}", type.ToString());
                break;
        }

        return retObj;
    }

    static NsActionInfo CreateActionInfo(TriggerActionType type, XmlElement node)
    {
        NsActionInfo retObj = null;

        // Parameters come from the ACTION's first child element. Stealth reads none and becomes a
        // plain NsActionInfo, so its paramNode is never used.
        XmlElement paramNode = node.FirstChild as XmlElement;
        switch (type)
        {
            case TriggerActionType.Animation:
                {
                    NsAnimationActionInfo animActionInfo = new NsAnimationActionInfo();
                    animActionInfo.index = NsStringUtil.ToEnum<AnimationIndex>(paramNode.GetAttribute("NAME"));

                    retObj = animActionInfo;
                }
                break;
            case TriggerActionType.TriggerSpawn:
                {
                    NsSpawnActionInfo spawnActionInfo = new NsSpawnActionInfo();
                    spawnActionInfo.repeatedSpawnType = NsStringUtil.ToEnum<RepeatedSpawnType>(paramNode.GetAttribute("TYPE"));

                    retObj = spawnActionInfo;
                }
                break;
            case TriggerActionType.Stealth:
                {
                    NsActionInfo actionInfo = new NsActionInfo();

                    retObj = actionInfo;
                }
                break;
            case TriggerActionType.Buff:
                {
                    NsBuffActionInfo buffActionInfo = new NsBuffActionInfo();
                    buffActionInfo.buffGroupIndex = NsStringUtil.ToInt(paramNode.GetAttribute("INDEX"));
                    buffActionInfo.zoneOutRemoveBuff = NsStringUtil.ToBoolean(paramNode.GetAttribute("ZONE_OUT_REMOVE_BUFF"));

                    retObj = buffActionInfo;
                }
                break;
            case TriggerActionType.AddPoint:
                {
                    // AddPoint reuses attribute names from other actions: NAME parsed as an
                    // AnimationIndex, as in Animation, and INDEX parsed as an int, as in Buff.
                    NsAddPointActionInfo addPointActionInfo = new NsAddPointActionInfo();
                    addPointActionInfo.animationIndex = NsStringUtil.ToEnum<AnimationIndex>(paramNode.GetAttribute("NAME"));   //애니메이션
                    addPointActionInfo.pointWorldObjectIndex = NsStringUtil.ToInt(paramNode.GetAttribute("INDEX"));     //점수를 주는 World Object

                    retObj = addPointActionInfo;
                }
                break;
            default:
                NsLog.Error("[MapScript] Cannot create ActionInfo. type: {0}", type.ToString());
                break;
        }
        return retObj;
    }
}
