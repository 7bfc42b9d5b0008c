/*
 * Keeps the client's live characters (NPCs included), event colliders and world objects in three
 * lists, and supplies their GameObjects from a path-keyed pool manager. Each create method
 * allocates a model prefab by path and parents it under a shared common prefab. It then
 * initializes that prefab's component with a fresh id from the shared id pool and adds the result
 * to its list. Removal runs the other way: the object's own Remove, then removal from the list,
 * then DeallocBaseObject, which detaches each piece and returns it to the pool under the same path
 * it was allocated from. AllocGameObject builds a pool on first use by loading the resource from
 * its bundle.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// Desc : 다른 클래스들을 배치/유지/관리하는 매니저 클래스
//------------------------------------------------------------------------------
public class NsClientObjectManager : NsSingletonManaged<NsClientObjectManager>
{
    //------------------------------------------------------------------------------
    // Desc : 다른 매니지드 객체들을 배치/유지/관리하는 매니저 클래스
    //------------------------------------------------------------------------------
    public NsClientObjectManager()
    {
        // The constructor creates every list and pool up front, so no other method checks these
        // fields for null.
        _poolManager      = new NsGameObjectPoolManager();
        _characterList    = new List<NsCharacterObject>();
        _eventColliderList= new List<NsCollider>();
        _worldObjectList  = new List<NsWorldObject>();
        _aniPoolManager   = new NsAnimationPoolManager();
        _buffPoolManager  = new NsBuffPoolManager();
        _skillSlotPool    = new NsObjectPool<NsSkillSlot>();
        // CreateCharacter, CreateNPC and CreateWorldObject all draw ids from this one pool, and so
        // does each read of newObjectId. Reset does not reset it.
        _idPool           = new NsIdPoolSigned32( 0, 1000000 );
    }

    //------------------------------------------------------------------------------
    // Desc : property
    //------------------------------------------------------------------------------
    public int                                newObjectId       { get { return _idPool.Allocate();  } }
    public NsAnimationPoolManager             aniPoolManager    { get { return _aniPoolManager;     } }
    /// <summary>
    /// These getters return the manager's own list instances, so a caller that adds to or clears
    /// characterList or worldObjectList changes the lists this class searches.
    /// </summary>
    public List<NsCharacterObject>            characterList     { get { return _characterList;      } }
	public List<NsWorldObject>			      worldObjectList	{ get { return _worldObjectList; }	}
    public NsBuffPoolManager                  buffPoolManager   { get { return _buffPoolManager;    } }
    public NsObjectPool<NsSkillSlot>          skillSlotPool     { get { return _skillSlotPool; } }

    //------------------------------------------------------------------------------
    // Desc : 파괴
    //------------------------------------------------------------------------------
    public void Destroy()
    {
        // Unlike Reset, Destroy only clears the lists and does not call Deactive on the entries.
        // The pools are then torn down.
        _characterList.Clear();
        _eventColliderList.Clear();
        _worldObjectList.Clear();
        
        _poolManager.Destroy();
        _aniPoolManager.Destroy();
        _buffPoolManager.Destroy();
        _skillSlotPool.Destroy();
    }

    //------------------------------------------------------------------------------
    // Desc : 오브젝트 초기화
    //------------------------------------------------------------------------------
    public void Reset()
    {
        // Reset first deactivates every listed object and empties each list, and only then resets
        // the pools.
        int nCount = 0;

        // The count is read once before the loop, so this loop relies on Deactive not adding
        // entries to or removing them from the list.
        nCount = _characterList.Count;
        for (int i = 0; i < nCount; ++i)
        {
            _characterList[i].Deactive();
        }
        _characterList.Clear();

        nCount = _eventColliderList.Count;
        for (int i = 0; i < nCount; ++i)
        {
            _eventColliderList[i].Deactive();
        }
        _eventColliderList.Clear();

		nCount = _worldObjectList.Count;
		for( int i = 0; i < nCount; ++i )
		{
			_worldObjectList[i].Deactive();
		}
		_worldObjectList.Clear();

        // The pools are reset only after every listed object has been deactivated.
        _poolManager.Reset();
        _aniPoolManager.Reset();
        _skillSlotPool.Reset();
        _buffPoolManager.Reset();
    }

    #region character

    //------------------------------------------------------------------------------
    // Desc : 캐릭터 생성
    //------------------------------------------------------------------------------
    public NsCharacterObject CreateCharacter( NsCharacterScript script, NsCharacterLoadInfo info )
    {
        //1. modelPrefab 할당
        GameObject modelPrefab = AllocGameObject( script.prefabName );
        
        // If the model prefab cannot be supplied, either from a pool or by loading it, the method
        // returns null before the common prefab is allocated or an id is taken.
        if ( null == modelPrefab )
            return null;

        //2. characterPrefab 할당
        GameObject characterCommonPrefab = AllocGameObject( "Prefab/Character/common/characterCommonPrefab" );

        // The model becomes a child of the common prefab. DeallocBaseObject later looks for this
        // child by property.objectName, so the model's GameObject name must equal that value or
        // the lookup finds nothing.
        modelPrefab.transform.SetParent( characterCommonPrefab.transform );

        //3. NsCharacterObject 구성
        NsCharacterObject newCharacter = characterCommonPrefab.GetComponent<NsCharacterObject>() as NsCharacterObject;

        // InitSetting receives a freshly allocated id. If it fails, the assembled pair is returned
        // to the pools through DeallocBaseObject.
        if (!newCharacter.InitSetting( script, _idPool.Allocate(), info.nickName, info.teamIndex))
        {
            // For a Character, DeallocBaseObject ignores this path and returns each piece using
            // the paths stored in the object's property.
            DeallocBaseObject( script.prefabName, newCharacter );
            NsLog.Error("Fail to setting character. index: {0}, name: {1}", script.index, script.name );
            return null;
        }

        // The circle shadow is created only in low quality. DeallocBaseObject returns it to its
        // pool only when circleShadow is non-null.
        if (NsSingletonManaged<NsMyInfo>.instance.isLowQuality)
        {
            // 기본 그림자 생성
            GameObject circleShadow = AllocGameObject("Prefab/Etc/circleShadowPrefab");
            newCharacter.SetCircleShadow(circleShadow);
        }

		// Gravity is applied only while the play scene is current. In other scenes the character
		// is left as InitSetting configured it.
		if( NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex == SceneType.PlayScene )
		{
			newCharacter.SetGravity(NsDefine.DefaultGravity);
		}

        // From here on, FindCharacterData and FindProjectile can find this character, even if no
        // spawn point is found below.
        _characterList.Add( newCharacter );

        //4. 플레이어 인 경우, 초기 위치 및 회전 조정
        NsMapScript _currMapScript = NsSingletonManaged<NsRoomManager>.instance.currMapScript;
        // When there is no current map, or it has no spawn point with info.genPointID, trigger
        // ownership and placement are skipped.
        if (null != _currMapScript)
        {
            NsGenPointInfo playerGenPoint = _currMapScript.GetPlayerGenPointInfoByID(info.genPointID);

            if (null != playerGenPoint)
            {
                // The trigger manager is told that this character owns the spawn point with this
                // id.
                NsSingletonManaged<NsTriggerManager>.instance.SetOwner(info.genPointID, newCharacter, playerGenPoint);

                // The rotation is set before the teleport, so the character arrives at the spawn
                // position already facing the spawn angle.
                newCharacter.SetRotation(playerGenPoint._angle, false);
                newCharacter.SetTeleportPosition(playerGenPoint._pos);
            }
        }
        
        //5. 빌보드 생성
        NsSingletonManaged<NsBillboardUIManager>.instance.AddPlayerBillboard(newCharacter, info.nickName);

        return newCharacter;
    }

    //------------------------------------------------------------------------------
    // Desc : NPC 생성
    //------------------------------------------------------------------------------
    public NsNPCObject CreateNPC( NsCharacterScript script, TeamType teamIndex, Vector3 position, Quaternion rotation)
    {
        //1. modelPrefab 할당
        GameObject modelPrefab = AllocGameObject( script.prefabName);
        
        // The NPC path is the same as the one for characters: if the model cannot be allocated, it
        // returns null before any other allocation.
        if ( null == modelPrefab )
            return null;

        //2. npcCommonPrefab 할당
        GameObject npcCommonPrefab = AllocGameObject("Prefab/Character/common/npcCommonPrefab");

        // DeallocBaseObject finds this model again under the common prefab by property.objectName.
        modelPrefab.transform.SetParent( npcCommonPrefab.transform );


        //3. NPC AI 할당
        GameObject npcAiPrefab = AllocGameObject( "Prefab/AiLogic/" + script.aiPrefabName );
        // The AI prefab is parented under the model, not the common prefab. DeallocBaseObject
        // therefore looks for it under the model by aiPrefabName and returns it under
        // "Prefab/AiLogic/" plus that name, matching this allocation path.
        npcAiPrefab.transform.SetParent( modelPrefab.transform );


        //4. NsNPCObject 구성
        NsNPCObject newNPC = npcCommonPrefab.GetComponent<NsNPCObject>() as NsNPCObject;
        
        // An NPC has no nickname, so script.name is passed in its place.
        if (!newNPC.InitSetting( script, _idPool.Allocate(), script.name, teamIndex))
        {
            DeallocBaseObject( script.prefabName, newNPC );
            NsLog.Error("Fail to setting npc. index: {0}, name: {1}", script.index, script.name );
            return null;
        }

        if (NsSingletonManaged<NsMyInfo>.instance.isLowQuality)
        {
            // 기본 그림자 생성
            GameObject circleShadow = AllocGameObject("Prefab/Etc/circleShadowPrefab");
            newNPC.SetCircleShadow(circleShadow);
        }

        //5. 초기 세팅
        newNPC.SetTeleportPosition( position );
        // Position and rotation are set before InitializeAi, so the AI starts from the NPC's spawn
        // transform.
        newNPC.SetRotation(rotation, false);

        newNPC.InitializeAi();

		if( NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex == SceneType.PlayScene )
		{
			newNPC.SetGravity( NsDefine.DefaultGravity );
		}
		
        // NPCs share the character list, so FindCharacterData, RemoveCharacter(int),
        // FindProjectile and Reset all cover them as well.
        _characterList.Add( newNPC as NsCharacterObject );


        return newNPC;
    }
    #endregion

    #region event

    //------------------------------------------------------------------------------
    // Desc : 오브젝트 이벤트 충돌체 생성
    //------------------------------------------------------------------------------
    public NsCollider CreateEventCollider( string filePath, NsEventColliderInfo info )
    {
        // The prefab at filePath must carry an NsCollider component. It must also carry the
        // Collider type that the chosen case below reads.
        GameObject newEventColliderObject = AllocGameObject( filePath );

        if ( null == newEventColliderObject )
            return null;

        NsCollider newEventCollider = newEventColliderObject.GetComponent<NsCollider>() as NsCollider;

        // A MapObjectType not listed here skips initialization. The object is still named,
        // possibly hidden, listed and handed to the trigger manager.
        switch( info._mapObjectType )
        {
            case MapObjectType.EventBox:
                {
                    // An event box is a trigger. Its BoxCollider takes the center offset and size
                    // directly, rotated about Y by _angle.
                    newEventCollider.InitializeBox( info._genPointID, true, info._pos, info._center, info._size, info._angle, info._teamType );
                    NsSingletonManaged<NsDebugInfoManager>.instance.AddDebugColliderInfo( newEventCollider, true, newEventCollider.GetBoxCollider(), DrawColliderShape.BoxCollider, ColorType.trigger );
                    break;
                }
            case MapObjectType.EventSphere:
                {
                    // Only size.x is used, as the radius. For example, a size of (3, 5, 7) gives a
                    // sphere of radius 3. Sphere setup takes no angle.
                    newEventCollider.InitializeSphere( info._genPointID, true, info._pos, info._center, info._size.x, info._teamType ); // x만
                    NsSingletonManaged<NsDebugInfoManager>.instance.AddDebugColliderInfo(newEventCollider, true, newEventCollider.GetSphereCollider(), DrawColliderShape.SphereCollider, ColorType.trigger);
                    break;
                }
            case MapObjectType.Wall:
                {
                    // A Wall has the same geometry as EventBox, but isTrigger is false, so it
                    // blocks movement and reports through collision callbacks instead of trigger
                    // callbacks.
                    newEventCollider.InitializeBox(info._genPointID, false, info._pos, info._center, info._size, info._angle, info._teamType);
                    NsSingletonManaged<NsDebugInfoManager>.instance.AddDebugColliderInfo(newEventCollider, true, newEventCollider.GetBoxCollider(), DrawColliderShape.BoxCollider, ColorType.Wall);
                    break;
                }
            case MapObjectType.VisibleWall:
                {
                    // The visible variants scale the whole transform by _size and ignore _center,
                    // so any attached mesh is sized together with the collider.
                    newEventCollider.InitializeVisibleBox(info._genPointID, false, info._pos, info._size, info._angle, info._teamType);
                    NsSingletonManaged<NsDebugInfoManager>.instance.AddDebugColliderInfo(newEventCollider, true, newEventCollider.GetBoxCollider(), DrawColliderShape.BoxCollider, ColorType.Wall);
                    break;
                }
            case MapObjectType.SimpleGround:
                {
                    // SimpleGround is moved to the ground-collider layer before setup. Otherwise
                    // it is built exactly like VisibleWall.
                    newEventColliderObject.layer = (int)NsUnityLayer.LayerGroundCollider;

                    newEventCollider.InitializeVisibleBox(info._genPointID, false, info._pos, info._size, info._angle, info._teamType);
                    NsSingletonManaged<NsDebugInfoManager>.instance.AddDebugColliderInfo(newEventCollider, true, newEventCollider.GetBoxCollider(), DrawColliderShape.BoxCollider, ColorType.Wall);
                    break;
                }
            case MapObjectType.VisibleEventBox:
                {
                    // VisibleEventBox is the scaled, visible form of EventBox, set up as a
                    // trigger.
                    newEventCollider.InitializeVisibleBox(info._genPointID, true, info._pos, info._size, info._angle, info._teamType);
                    NsSingletonManaged<NsDebugInfoManager>.instance.AddDebugColliderInfo(newEventCollider, true, newEventCollider.GetBoxCollider(), DrawColliderShape.BoxCollider, ColorType.trigger);
                    break;
                }
        }

        // The name uses the id that the Initialize call just set. For example, gen point 12 gives
        // "collider(12)".
        newEventColliderObject.name = string.Format("collider({0})", newEventCollider.id);

        // A collider whose spawn type is not Start is created inactive and stays inert until
        // something else activates it.
        if (info._spawnType != SpawnType.Start)
        {
            newEventColliderObject.SetActive(false);
        }

        // The only place this list grows is here. In this class, entries leave it only through
        // Reset or Destroy.
        _eventColliderList.Add( newEventCollider );

        // The trigger manager receives ownership of this gen point before any listeners are
        // attached.
        NsSingletonManaged<NsTriggerManager>.instance.SetOwner(info._genPointID, newEventCollider, info);


        // Enter and exit listeners are attached only when offline. In that case NsCollider has
        // also added a kinematic Rigidbody. Online, the collider's callbacks have no listeners.
        if (!NsSingletonBehaviour<NsMainScript>.instance._isOnline)
        {
            newEventCollider.RegisterEnterListener(NsSingletonManaged<NsTriggerManager>.instance.OnEventCollisionEnter);
            newEventCollider.RegisterExitListener(NsSingletonManaged<NsTriggerManager>.instance.OnEventCollisionExit);
        }

        return newEventCollider;
    }

    #endregion
    

    #region character

    //------------------------------------------------------------------------------
    // Desc : 캐릭터 삭제
    //------------------------------------------------------------------------------
    public void RemoveCharacter(int gameID)
    {
        // An unknown gameID is silently ignored.
        NsCharacterObject findObject = FindCharacterData( gameID );

        if ( null != findObject )
        {
            RemoveCharacter( findObject );
        }
    }

    //------------------------------------------------------------------------------
    // Desc : 캐릭터 삭제
    //------------------------------------------------------------------------------
    public void RemoveCharacter( NsCharacterObject target )
    {
        // The order is: the object's own Remove, then removal from the list, then
        // DeallocBaseObject, which deactivates the object and returns its parts. The prefabName
        // argument is not used for characters or NPCs.
        target.Remove();

        _characterList.Remove( target );
        
        DeallocBaseObject( target.property.prefabName, target );
    }

    //------------------------------------------------------------------------------
    // Desc : 캐릭터 찾기
    //------------------------------------------------------------------------------
    public NsCharacterObject FindCharacterData( int gameID )
    {
        // This is a linear scan over characters and NPCs. It returns the first entry with a
        // matching gameID, or null without logging.
        int nCount = _characterList.Count;
        for (int i = 0; i < nCount; ++i)
        {
            NsCharacterObject character = _characterList[i];
            if (gameID == character.gameID)
            {
                return character;
            }
        }

        return null;
    }

    #endregion

    #region gameObject pooling

    //------------------------------------------------------------------------------
    // Desc : 게임 오브젝트를 Pool 관리 대상에 생성
    //------------------------------------------------------------------------------
    public void CreateGameObjectPool( string filePath, GameObject loadedObject, int size, string groupName = "" )
    {
        // An empty path or a null loaded object is ignored. A null filePath would throw here on
        // .Length.
        if ( 0 == filePath.Length || null == loadedObject )
            return;

        // The pool is keyed by filePath. The same string must be used later to allocate from the
        // pool or return objects to it.
        _poolManager.CreatePool( filePath, loadedObject, size, groupName );
    }

    //------------------------------------------------------------------------------
    // Desc : 게임 오브젝트 할당
    //------------------------------------------------------------------------------
    public GameObject AllocGameObject( string filePath )
    {
        // The first step is to take an inactive object from the pool for this path.
        GameObject alloced = _poolManager.ActiveObject( filePath );

        if (null != alloced)
        {
            return alloced;
        }
        else
        {
            //경로로 탐색
            NsBundleInfo.NsBundle bundle = NsBundleInfo.FindBundleByPath(filePath);

            // A path that no bundle lists cannot be loaded, so the method warns and returns null.
            if (null == bundle)
            {
                NsLog.Warning("Cannot find assetBundle by filepath. path: {0}", filePath);
                return null;
            }

            // In the editor, whichever bundle was found is replaced with PrefabEffect before
            // loading.
            if (Application.isEditor)
            {
                bundle = NsBundleInfo.PrefabEffect;
            }

            //load object
            GameObject loadedObject = NsResourceManager.instance.Load<GameObject>(filePath, bundle);
            
            // After a successful load, a pool of size 1 is created for the path and the method
            // calls itself. That second call is served by the new pool. If the load fails, alloced
            // stays null.
            if (null != loadedObject)
            {
                CreateGameObjectPool( filePath, loadedObject, 1, string.Empty ); 
                alloced = AllocGameObject( filePath );
            }
        }

        // Every failed allocation logs here, whether the bundle was found or not.
        if (null == alloced)
        {
            NsLog.Warning("Failed to AllocGameObject : {0}", filePath);
        }

        return alloced;
    }

    //------------------------------------------------------------------------------
    // Desc : 게임 오브젝트 회수
    //------------------------------------------------------------------------------
    public void DeallocGameObject( string filePath, GameObject targetObject )
    {
        // The object is returned to the pool for filePath, which must be the same path it was
        // allocated from.
        _poolManager.DeactiveObject( filePath, targetObject );
    }

    //------------------------------------------------------------------------------
    // Desc : 오브젝트 회수
    //------------------------------------------------------------------------------
    public void DeallocBaseObject( string filePath, NsBaseObject target )
    {
        // The object is deactivated first. Then each piece goes back to its own pool, chosen by
        // the object's type.
        target.Deactive();

        switch( target.gameObjectType )
        {
            case GameObjectType.Character:
                {
                    NsCharacterObject character = target as NsCharacterObject;

                    // The model must be a child named property.objectName. It is detached so that
                    // the model and the common prefab return to separate pools and can be paired
                    // again later.
                    Transform modelTransform = character.transform.FindChild( character.property.objectName );
                    modelTransform.parent = null;

                    _poolManager.DeactiveObject( character.property.prefabName, modelTransform.gameObject );
                    // This literal must match the path CreateCharacter allocates from, or the
                    // common prefab goes back to a different pool.
                    _poolManager.DeactiveObject( "Prefab/Character/common/characterCommonPrefab", target.gameObject );

                    if (null != character.circleShadow)
                    {
                        _poolManager.DeactiveObject("Prefab/Etc/circleShadowPrefab", character.circleShadow);
                    }
                }
                break;
            case GameObjectType.NPC:
                {
                    NsNPCObject npc = target as NsNPCObject;

                    Transform modelTransform = npc.transform.FindChild( npc.property.objectName );
                    modelTransform.parent = null;

                    _poolManager.DeactiveObject( npc.property.prefabName, modelTransform.gameObject );
                    _poolManager.DeactiveObject( "Prefab/Character/common/npcCommonPrefab", target.gameObject );


                    // Although the model was just detached from the common prefab, the AI object
                    // is still the model's child, so it is found under the model by aiPrefabName.
                    Transform aiTransform = modelTransform.transform.FindChild( npc.property.aiPrefabName );
                    _poolManager.DeactiveObject( "Prefab/AiLogic/" + npc.property.aiPrefabName, aiTransform.gameObject );
                    
                    if (null != npc.circleShadow)
                    {
                        _poolManager.DeactiveObject("Prefab/Etc/circleShadowPrefab", npc.circleShadow);
                    }
                }
                break;
			case GameObjectType.WorldObject:
				{
                    NsWorldObject worldObject = target as NsWorldObject;

					// World objects follow the character pattern without an AI object or a shadow.
					// The model is found by objectName and detached, and the common prefab returns
					// under the worldObjectCommonPrefab path.
					Transform modelTransform = worldObject.transform.FindChild( worldObject.property.objectName );
					modelTransform.parent = null;

                    _poolManager.DeactiveObject(worldObject.property.prefabName, modelTransform.gameObject);
					_poolManager.DeactiveObject( "Prefab/WorldObject/common/worldObjectCommonPrefab", target.gameObject );
				}
				break;
            default:
                {
                    // Any other type, such as a collider, is returned as a single GameObject under
                    // the filePath given by the caller.
                    _poolManager.DeactiveObject(filePath, target.gameObject);
                }
                break;
        }
    }
	#endregion


    #region WorldObject

	//------------------------------------------------------------------------------
	// Desc : 월드오브젝트 생성
	//------------------------------------------------------------------------------
	public NsWorldObject CreateWorldObject( NsWorldObjectScript script, Vector3 pos, float angle, TeamType team )
	{
		//1. modelPrefab 할당
		GameObject modelPrefab = AllocGameObject( script.prefabName );
		// If the model cannot be allocated, the method returns null before the common prefab is
		// allocated or an id is taken.
		if( null == modelPrefab )
			return null;
		//2. worldObjectCommonPrefab 할당
		GameObject worldObjectCommonPrefab = AllocGameObject( "Prefab/WorldObject/common/worldObjectCommonPrefab" );
		// The same parenting rule applies here: DeallocBaseObject later finds this model by
		// property.objectName.
		modelPrefab.transform.SetParent( worldObjectCommonPrefab.transform );

		//3. NsWorldObject 구성
		NsWorldObject newWorldObject = worldObjectCommonPrefab.GetComponent<NsWorldObject>();

		// InitSetting receives the placement values directly. Unlike characters and NPCs, world
		// objects get no circle shadow.
		if (!newWorldObject.InitSetting( script, _idPool.Allocate(), pos, angle, team))
		{
			DeallocBaseObject( script.prefabName, newWorldObject );
			NsLog.Error("Fail to setting worldObject. index: {0}, name: {1}", script.index, script.name );
			return null;
		}

		// Gravity is applied only while the play scene is current, as for characters.
		if( NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex == SceneType.PlayScene )
		{
			newWorldObject.SetGravity(NsDefine.DefaultGravity);
		}

		// Only world objects in this list can be found by FindWorldObject or FindGameObject, or
		// removed by RemoveWorldObject.
		_worldObjectList.Add( newWorldObject );

		return newWorldObject;
	}

    //------------------------------------------------------------------------------
    // Desc : 월드오브젝트 생성 (스크립트 + 생성정보로 바로 생성)
    //------------------------------------------------------------------------------
    public NsWorldObject CreateWorldObject(NsWorldObjectGenPointInfo genInfo)
    {
        // If no script exists for scriptIndex, the method returns null without logging.
        NsWorldObjectScript script = NsSingletonManaged<NsScriptManager>.instance.GetWorldObjectScript(genInfo.scriptIndex);
        if (null == script)
        {
            return null;
        }

        NsWorldObject worldObject = CreateWorldObject(script, genInfo._pos, genInfo._angle, genInfo._teamType);
        if (null != worldObject)
        {
            // Trigger ownership is registered only when creation succeeds, so a failed creation
            // leaves the gen point without an owner.
            NsSingletonManaged<NsTriggerManager>.instance.SetOwner(genInfo._genPointID, worldObject, genInfo);
        }

        return worldObject;
    }

	//------------------------------------------------------------------------------
	// Desc : 월드오브젝트 찾기
	//------------------------------------------------------------------------------
	public NsWorldObject FindWorldObject( int gameID )
	{
		NsWorldObject findTarget = null;
		// List.Find returns the first world object whose gameID matches, or null. A miss is logged
		// as a warning.
		findTarget = _worldObjectList.Find ( (NsWorldObject target) => {return gameID == target.gameID;} );

		if( null == findTarget )
		{		
			NsLog.Warning("Cannot find NsWorldObject. gameID: {0}", gameID);
		}
		
		return findTarget;
	}

	//------------------------------------------------------------------------------
	// Desc : 월드오브젝트 삭제
	//------------------------------------------------------------------------------
	public void RemoveWorldObject( int gameID )
	{
		NsWorldObject findTarget = null;
		findTarget = _worldObjectList.Find ( (NsWorldObject target) => {return gameID == target.gameID;} );

		// This uses Unity's object-to-bool conversion, which is false for a null reference and
		// also for a destroyed component.
		if( findTarget )
		{
			// The removal order matches RemoveCharacter: Remove, then removal from the list, then
			// DeallocBaseObject.
			findTarget.Remove();			
			_worldObjectList.Remove( findTarget );
            DeallocBaseObject(findTarget.property.prefabName, findTarget);
		}
		else
		{		
			NsLog.Error("Cannot Remove WorldObject. gameID:{0}", gameID);
		}
	}

    #endregion



    #region common


    //------------------------------------------------------------------------------
    // Desc : 오브젝트 찾기
    //------------------------------------------------------------------------------
    public NsBaseObject FindGameObject(int gameID)
    {
        // The search order is characters and NPCs, then their projectiles, then world objects. The
        // first hit wins, so a gameID shared across kinds resolves to the character. Event
        // colliders are never searched.
        NsCharacterObject character = FindCharacterData(gameID);
        if (null != character)
        {
            return character;
        }

        NsProjectileObject projectile = FindProjectile(gameID);
        if (null != projectile)
        {
            return projectile;
        }

		NsWorldObject worldObject = FindWorldObject(gameID);
		if( null != worldObject )
		{
			return worldObject;
		}

        // A complete miss logs two warnings, from FindProjectile and FindWorldObject, and then
        // this error.
        NsLog.Error("Cannot Find GameObject. gameID: {0}", gameID);

        return null;
    }

    //------------------------------------------------------------------------------
    // Desc : 투사체 찾기
    //------------------------------------------------------------------------------
    public NsProjectileObject FindProjectile( int gameID )
    {
        NsProjectileObject findProjectile = null;

        // Projectiles are found only through each listed character's projectileManager. The loop
        // stops at the first character that owns a match.
        int nCount = _characterList.Count;
        for (int i = 0; i < nCount; ++i)
        {
            findProjectile = _characterList[i].projectileManager.Find( gameID );

            if (null != findProjectile)
            {
                break;
            }
        }

        // Even when FindGameObject's later world-object search succeeds, a projectile miss here
        // still logs a warning.
        if (null == findProjectile)
        {
            NsLog.Warning("Cannot find Projectile. gameID: {0}", gameID);
        }

        return findProjectile;
    }

    #endregion

    //--------------------------------------------------------------------
    List<NsCharacterObject>        _characterList;
    /// <summary>
    /// This list is only filled by CreateEventCollider and only emptied by Reset or Destroy.
    /// </summary>
    List<NsCollider>               _eventColliderList;
    List<NsWorldObject>            _worldObjectList;
    /// <summary>
    /// This pool manager is keyed by asset path. Every allocation and return in this class goes
    /// through it.
    /// </summary>
    NsGameObjectPoolManager        _poolManager;
    NsAnimationPoolManager         _aniPoolManager;
    NsBuffPoolManager              _buffPoolManager;
    NsObjectPool<NsSkillSlot>      _skillSlotPool;
    NsIdPoolSigned32               _idPool;
}
