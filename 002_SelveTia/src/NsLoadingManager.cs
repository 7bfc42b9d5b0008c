/*
 * Gathers what a scene change needs, loads it asynchronously and counts completions to produce a
 * loading progress rate. Callers first reserve scenes, characters, effects, objects and audio into
 * one shared NsLoadingInfo. StartLoading then fades out and switches to the loading scene, and
 * ProcessLoading does the actual work. For the play scene, character, skill, buff, projectile,
 * trigger and map data are walked recursively into per-type dictionaries of prefab names and pool
 * sizes, and every entry, bundle, collider, character and audio clip becomes one unit of
 * _maxLoadingCount. Each load callback advances _currLoadedCount; when one unit remains the scenes
 * are loaded, and the final completion resets the counters and notifies the camera manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes one player or NPC to load: its character script index, placement, team, nickname and
/// how its prefab pool is built.
/// </summary>
public struct NsCharacterLoadInfo
{
	// 캐릭터의 ID
	public int characterIndex;

	// 캐릭터의 GenPointID
	// INSTANCE_RAID_ID 가 움직이는 맵에서는 무시 됩니다.
	public uint genPointID;

	// 캐릭터 팀 정보
	public TeamType teamIndex;

	// 캐릭터 닉네임
	public string nickName;

	/// <summary>
	/// Pool size passed to CreateGameObjectPool when this character's prefab finishes loading.
	/// </summary>
	public int numPool;

	/// <summary>
	/// When true, the load callback only builds the prefab pool and creates no character or NPC
	/// instance.
	/// </summary>
	public bool isCreateOnlyPool;

	/// <summary>
	/// Team and nickname are optional; LoadPlayStage's NPC reservations pass a team but no
	/// nickname.
	/// </summary>
	public NsCharacterLoadInfo(int inCharIndex, uint inGenPointID, int innumPool, bool inisCreateOnlyPool, TeamType inTeamIndex = TeamType.None, string inNickName = "")
	{
		characterIndex = inCharIndex;
		genPointID = inGenPointID;
		teamIndex = inTeamIndex;
		nickName = inNickName;
		numPool = innumPool;
		isCreateOnlyPool = inisCreateOnlyPool;
	}
}

/// <summary>
/// A world object placed at a map gen point; genPointID is cast to uint when SettingWorldObject
/// looks the point up.
/// </summary>
public struct NsWorldObjectLoadInfo
{
	public int gameID;
	public int genPointID;

	public NsWorldObjectLoadInfo(int inGameID, int inGenPointID)
	{
		gameID = inGameID;
		genPointID = inGenPointID;
	}
}

/// <summary>
/// An effect pooled for the whole stage; effectIndex is resolved through GetEffectScript, and
/// numPool becomes the pool size only if its prefab is not yet registered.
/// </summary>
public struct NsGlobalEffectLoadInfo
{
	public int effectIndex;
	public int numPool;

	public NsGlobalEffectLoadInfo(int index, int inNumPool)
	{
		effectIndex = index;
		numPool = inNumPool;
	}
}

/// <summary>
/// Any other prefab to pool; fileName is used directly as the prefab path and as the source of its
/// dictionary key.
/// </summary>
public struct NsEtcLoadInfo
{
	public string fileName;
	public int	  numPool;

	public NsEtcLoadInfo(string filename, int inNumPool)
	{
		fileName = filename;
		numPool	 = inNumPool;
	}
}

/// <summary>
/// Singleton that keeps one NsLoadingInfo reservation set and a pair of progress counters across
/// scene changes; reservations accumulate until ProcessLoading consumes them.
/// </summary>
public class NsLoadingManager : NsSingletonManaged<NsLoadingManager>
{
	/// <summary>
	/// Indexes the array of per-type pool dictionaries; MaxType only gives the array length, and
	/// each other member is loaded from its own bundle in ProcessLoadPlay.
	/// </summary>
	public enum LoadingTargetType
	{
		Character,
		WorldObject,
		Projectile,
		Effect,
		AI,
		Etc,
		MaxType,
	}

	/// <summary>
	/// Value stored per prefab-name hash: the prefab path to load and how many instances to pool.
	/// </summary>
	public struct PoolInfo
	{
		public int size;
		public string prefabName;
	}

	// 로드 해야하는 모든 리소스 개수
	private int _maxLoadingCount = 0;

	// 현재 로드 완료된 리소스
	private int _currLoadedCount = 0;

	// 로딩 진행할 정보
	private NsLoadingInfo _loadingInfo = null;
	
	// 로드되어있어야하는 모든 씬.
	private List<string> _loadingScenes = null;

	// 예약되어 있는 다음 씬
	private SceneType _reservedScene = SceneType.MaxScene;

	/// <summary>
	/// Both containers are created once here and reused for every load.
	/// </summary>
	public NsLoadingManager()
	{
		_loadingInfo	= new NsLoadingInfo();
		_loadingScenes	= new List<string>();
	}

	// 씬 로드 관련 정보를 수집
	private void CollectSceneLoadInfo(NsLoadingInfo info, NsMapScript mapScript, ref List<string> outList)
	{
		// 강제로 다음씬으로 변경
		if (mapScript == null)
		{
			// Without a map, the scene type's enum name doubles as the scene file name.
			outList.Add(info._sceneType.ToString());
		}
		else
		{
			// The map's own scene comes first; its BGM is reserved before ProcessLoadPlay counts
			// _audioList, so that clip is counted and loaded with the other audio.
			outList.Add(mapScript.sceneName);

			// bgm음악 로드 예약
			ReserveAudio(mapScript.bgmName);
		}
		// 로드할 씬 리스트 수집
		for (int i = 0; i < info._additionalSceneList.Count; ++i)
		{
			// Extra scenes, such as a game mode UI scene, follow the main scene in reservation
			// order.
			outList.Add(info._additionalSceneList[i]);
		}
	}

	/// <summary>
	/// With asset bundles on, each scene name becomes one bundle to load; otherwise the list stays
	/// empty and scenes are loaded only through LoadScenes.
	/// </summary>
	private void CollectAssetBundlesInfo(List<string> loadingSceneList, ref List<NsBundleInfo.NsBundle> outList)
	{
		if (!NsMainScript._isUsingAssetBundle) { return; }

		for (int i = 0; i < loadingSceneList.Count; ++i)
		{
			NsBundleInfo.NsBundle bundleInfo = new NsBundleInfo.NsBundle(loadingSceneList[i]);
			outList.Add(bundleInfo);
		}
	}

	/// <summary>
	/// Fills the per-type dictionaries from player and NPC characters, map world objects, every
	/// drop table, map triggers, every spawn script, global effects and etc prefabs. Duplicates
	/// merge in AddPoolSizeInfo, so this order decides pool sizes: an effect first registered by a
	/// skill with size 1 and later reserved globally with numPool 10 ends at 2, not 10.
	/// </summary>
	private void CollectLoadTargets(
		NsLoadingInfo loadingInfo,
		NsMapScript mapScript,
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// Holds character indices already walked, so a character shared by several players or NPCs
		// is checked once here; recursive checks from buffs or spawn scripts do not consult it.
		List<int> checkedList = new List<int>();
		
		// 1. 사용되는 캐릭터
		for (int i = 0; i < loadingInfo._playerList.Count; ++i)
		{
			NsCharacterLoadInfo loadInfo = loadingInfo._playerList[i];
			if(checkedList.Contains(loadInfo.characterIndex))continue;

			CheckCharacter(loadInfo.characterIndex, ref targetList);
			checkedList.Add(loadInfo.characterIndex);
		}

		for (int i = 0; i < loadingInfo._npcList.Count; ++i)
		{
			NsCharacterLoadInfo loadInfo = loadingInfo._npcList[i];
			// Without a map script the NPC keeps its reserved index.
			var npcGenPoint = mapScript == null ? null : mapScript.GetNpcGenPointInfoById(loadInfo.genPointID);

			// npc의 캐릭터 인덱스가 잘못 되면 제대로 존위치에 배치되지 않읕. 강제로 제니포인트 인포의 캐릭터 인덱스로 설정하여 비교.
			if( npcGenPoint != null )
			{
				// loadInfo is a struct copy, so this override only changes which character is
				// checked here; the NPC list entry keeps its original index for LoadAndSettingNPC.
				loadInfo.characterIndex = npcGenPoint.scriptIndex;
			}
			
			if (checkedList.Contains(loadInfo.characterIndex))continue;

			CheckCharacter(loadInfo.characterIndex, ref targetList);
			checkedList.Add(loadInfo.characterIndex);
		}

		// 2. 오브젝트
		checkedList.Clear();
		// A missing map yields empty object and trigger lists, so those steps add nothing.
		List<NsWorldObjectGenPointInfo> objList = mapScript != null ? mapScript.worldObjectGenPointList : new List<NsWorldObjectGenPointInfo>();

		for (int i = 0; i < objList.Count; ++i)
		{
			NsWorldObjectGenPointInfo objInfo = objList[i];
			CheckWorldObject(objInfo.scriptIndex, ref targetList);
		}

		// 2.1 ボスやボスレイドの報酬ボックスは、ドロップテーブルを通じてドロップするため、毎回ロードされてないように修正する。
		foreach (NsItemDropTableScript itemDropTableScript in NsScriptManager.instance.itemDropTableScript.Values)
		{
			// Every item drop table is scanned, not only those of this map, so every object any
			// table can drop gets pooled.
			NsRandomTableScript randomTableScript = NsScriptManager.instance.GetRandomTableScript(itemDropTableScript.randomTableIndex);

			foreach (NsRandomTableObjectListScript objectScriptList in randomTableScript._objectList)
			{
				foreach (NsRandomTableObjectScript objectScript in objectScriptList._objects)
				{
					// A _keyValue of -1 marks an empty slot; any other value is treated as a world
					// object script index.
					if (objectScript._keyValue != -1)
					{
						CheckWorldObject(objectScript._keyValue, ref targetList);
					}
				}
			}
		}

		// 3. 트리거 
		List<NsTriggerInfo> triggerList = mapScript != null ? mapScript.triggerList : new List<NsTriggerInfo>();

		for (int i = 0; i < triggerList.Count; ++i)
		{
			NsTriggerInfo triggerInfo = triggerList[i];
			// Each trigger contributes its own effect plus the buff groups of its buff actions.
			CheckTrigger(triggerInfo, ref targetList);
		}

		// 4. NPC소환 스크립트에 등록된 모든 몬스터. 단일 스테이지에 미리 등록되어 있는 소환사가 있을때 유용함.
		CheckNpcSpawnScript( ref targetList );

		// 5. 공통 이펙트 파일
		for (int i = 0; i < loadingInfo._effectList.Count; ++i)
		{
			// Effect indices without a script are skipped silently here, unlike CheckEffect, which
			// logs them.
			NsGlobalEffectLoadInfo info = loadingInfo._effectList[i];
			var effectScript = NsScriptManager.instance.GetEffectScript(info.effectIndex);
			if (effectScript != null)
			{
				AddPoolSizeInfo(effectScript.prefabName, ref targetList[(int)LoadingTargetType.Effect], info.numPool);
			}
		}

		// 6. 기타 공통으로 로드할 오브젝트.
		for (int i = 0; i < loadingInfo._etcList.Count; ++i)
		{
			NsEtcLoadInfo info = loadingInfo._etcList[i];
			// The file name goes in directly as the prefab name, with the reserved pool size.
			AddPoolSizeInfo(info.fileName, ref targetList[(int)LoadingTargetType.Etc], info.numPool);
		}
	}

	/// <summary>
	/// Walks every NPC spawn script, not only the current stage's, checking each listed NPC's
	/// dependencies and adding its prefab to the character pool.
	/// </summary>
	private void CheckNpcSpawnScript( ref Dictionary<int, PoolInfo>[] entireMapList )
	{
		for (int i = 0; i < NsScriptManager.instance.npcSpawnScript.Count; ++i)
		{
			var npcSpawnScript = NsScriptManager.instance.npcSpawnScript[i];

			for (int j = 0; j < npcSpawnScript.m_spawnSequence.Count; ++j)
			{
				var npcSpawnInfo = npcSpawnScript.m_spawnSequence[j];
				for (int k = 0; k < npcSpawnInfo.m_npcIndexList.Count; ++k)
				{
					int characterIndex = (int)npcSpawnInfo.m_npcIndexList[k];
					CheckCharacter(characterIndex, ref entireMapList);

					// 소환사 스용으로 결정된 캐릭터의 품 사이즈 정보를 등록한다. 
					NsCharacterScript charScript = NsScriptManager.instance.GetCharacterScript(characterIndex);
					// Adds size 1 or one more slot, so an index listed in three spawn entries,
					// with no earlier registration, ends with a pool of 3.
					AddPoolSizeInfo(charScript.prefabName, ref entireMapList[(int)LoadingTargetType.Character], 1);
				}
			}
		}
	}

	// 캐릭터가 로드해야하는 관련 오브젝트를 조사한다.
	// 발사체, 사용스킬, 변신후 오브젝트 등..
	// outTargetList로 넘기는 이유는, 체크 후 병합하기 위해서..
	private void CheckCharacter(
		int charIndex,
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// An unknown index adds nothing. This method is also reached recursively from transform
		// buffs, so one character can pull in another's animations and skills.
		NsCharacterScript charScript = NsScriptManager.instance.GetCharacterScript(charIndex);
		if (charScript == null)
		{
			return;
		}

		// 1. 캐릭터 애니매이션으로 호출되는 것들
		CheckAnimation(charScript.objectName, ref targetList);

		// 2. AI
		if (charScript.aiPrefabName.Length != 0)
		{
			// AI prefabs live under Prefab/AiLogic/; an empty aiPrefabName means no AI entry.
			AddPoolSizeInfo(
				"Prefab/AiLogic/" + charScript.aiPrefabName, 
				ref targetList[(int)LoadingTargetType.AI], 
				1);
		}

		// 3. 스킬 
		NsSkillBundle skillBundle	= NsScriptManager.instance.GetSkillBundle(charScript.skillIndex);
		// A skill bundle found for skillIndex takes priority; the skill set is consulted only when
		// no bundle exists.
		if(skillBundle == null)
		{
			NsSkillSetScript skillSet = NsScriptManager.instance.GetSkillSetScript(charScript.skillSet);
			if(skillSet == null)
			{
				// Returning here skips only the skills; this character's animation and AI entries
				// are already registered.
				NsLog.Error("Cannot Find Skillset. character:{0}, skillSetIndex{1}", charScript.name, charScript.skillSet);
				return;
			}

			// NOTE. SkillID를 10000단위로 두고 있어서, 싸브캐릭터를 미리 로드하면 스킬들을 로드할 때, 
			// 몬스터들의 스킬패키지를 조회할 때 스킬세트를 이미 로드된 것으로 체크해서 반환해버림.
			// 변신쓰는 아이들은 로드되지 않는 참사가 생김.
			for (int k = 0; k < skillSet.slotSkills.Length; ++k)
			{
				int skillIndex = skillSet.slotSkills[k];
				// Empty slots hold -1.
				if (skillIndex == -1) 
				{ 
					continue; 
				}
				
				NsSkillScript skillScript = NsScriptManager.instance.GetSkillScript(skillIndex);
				if(skillScript == null)
				{
					continue;
				}

				CheckSkill(skillScript, ref targetList);
			}
		}
		else
		{
			// Null entries in the bundle's skill list are skipped.
			for (int k = 0; k < skillBundle.skillList.Count; ++k)
			{
				NsSkillScript skillScript = skillBundle.skillList[k];
				if(skillScript == null)
				{
					continue;
				}

				CheckSkill(skillScript, ref targetList);
			}
		}
	}

	private void CheckWorldObject(
		int index,
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// 1. 
		NsWorldObjectScript script = NsScriptManager.instance.GetWorldObjectScript(index);
		if(script == null)
		{
			return;
		}

		// One pool slot per reference; repeated objects grow the pool through AddPoolSizeInfo.
		AddPoolSizeInfo(script.prefabName, ref targetList[(int)LoadingTargetType.WorldObject], 1);

		// 2. 오브젝트에 대한, 버프 체크
		CheckBuff(script.buffCollision, ref targetList);

		// 3. 오브젝트가 생성되면서 출력하는 이펙트. 충돌등
		CheckEffect(script.effectCollision, ref targetList[(int)LoadingTargetType.Effect]);
	}

	private void CheckAnimation(
		string objectName, 
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// Looked up by the string hash of objectName; no animation script means nothing to add.
		NsAnimationScript animScript = NsScriptManager.instance.GetAnimationScript(objectName.GetHashCode());
		if(animScript == null)
		{
			return;
		}

		for (int i = 0, iCount = animScript.aniInfoList.Count; i < iCount; ++i)
		{
			NsAniInfo aniInfo = animScript.aniInfoList[i];
			for(int j=0; j < aniInfo.tagEventList.Count; ++j)
			{
				NsTagEventInfo tagInfo = aniInfo.tagEventList[j];
				// Effect tags carry an effect index and shot tags a projectile group index, both
				// in intParameter; a tag matches at most one branch.
				if (tagInfo.tagParameter == AnimationTag.effect)
				{
					CheckEffect(tagInfo.intParameter, ref targetList[(int)LoadingTargetType.Effect]);
				}
				if (tagInfo.tagParameter == AnimationTag.shot ||
					tagInfo.tagParameter == AnimationTag.dummy_shot)
				{
					CheckProjectile(tagInfo.intParameter, ref targetList);
				}
			}
		}
	}

	private void CheckSkill(
		NsSkillScript skillScript, 
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// Every event type's action list is scanned, but only ActiveBuff actions add anything.
		foreach(KeyValuePair<SkillEventType, List<NsSkillActionInfo>> p in skillScript.eventMap)
		{
			List<NsSkillActionInfo> actionInfoList = p.Value;
			for(int i=0; i<actionInfoList.Count; ++i)
			{
				if (actionInfoList[i].actionType == SkillActionType.ActiveBuff)
				{
					// An action typed ActiveBuff must be an NsActiveBuffInfo, because the as-cast
					// result is dereferenced.
					NsActiveBuffInfo buffInfo = actionInfoList[i] as NsActiveBuffInfo;
					CheckBuff(buffInfo.buffGroupIndex, ref targetList);
				}
			}
		}

		// -1 means no hit effect; unlike CheckEffect, index 0 is looked up here, and a missing
		// script is skipped without logging.
		if(skillScript.hitEffectIndex != -1)
		{
			int effectIndex = skillScript.hitEffectIndex;
			NsEffectScript effectScript = NsScriptManager.instance.GetEffectScript(effectIndex);
			if (effectScript != null)
			{
				AddPoolSizeInfo(effectScript.prefabName, ref targetList[(int)LoadingTargetType.Effect], 1);
			}
		}
	}

	private void CheckProjectile(
		int groupIndex, 
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// Unknown groups end this branch of the walk.
		NsProjectileGroupScript groupScript = NsScriptManager.instance.GetProjectileGroupScript(groupIndex);
		if(groupScript == null)
		{
			return;
		}

		for (int i = 0; i < groupScript.projectileList.Count; ++i)
		{
			NsProjectileInfo projInfo = groupScript.projectileList[i];
			NsProjectileScript projScript = NsScriptManager.instance.GetProjectileScript(projInfo.id);
			if(projScript== null)
			{
				continue;
			}

			AddPoolSizeInfo(
				projScript.prefabName, 
				ref targetList[(int)LoadingTargetType.Projectile], 
				1);

			// 발사체 다음에 발사되는 발사체
			if(projScript.nextGroup != -1)
			{
				// Chained groups are followed recursively, so every projectile in a chain is
				// pooled.
				CheckProjectile(projScript.nextGroup, ref targetList);
			}

			// 발사체 다음에 발동되는 버프 그룹
			if (projScript.buffCollision != -1)
			{
				// CheckBuff can in turn reach CheckCharacter through transform buffs.
				CheckBuff(projScript.buffCollision, ref targetList);
			}
		}
	}

	private void CheckBuff(
		int groupIndex, 
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// -1 means no buff group.
		if(groupIndex == -1)
		{
			return;
		}

		NsBuffGroupScript buffGroupScript = NsScriptManager.instance.GetBuffGroupScript(groupIndex);
		if(buffGroupScript == null)
		{
			return;
		}

		// 1. 버프 그룹 이내에서 체크할 사항 체크
		for (int i = 0; i < buffGroupScript.buffList.Count; ++i)
		{
			// 1.1 캐릭터 변신 버프
			if(buffGroupScript.buffList[i].buffType == BuffType.Transform)
			{
				// A Transform buff must be an NsTransformBuffScript; the target character is
				// checked fully and its body prefab given a pool slot. Every buff, transform or
				// not, then registers its effectIndex through CheckEffect, which ignores indices
				// of 0 or less.
				NsTransformBuffScript buffScript = buffGroupScript.buffList[i] as NsTransformBuffScript;

				NsCharacterScript charScript = NsScriptManager.instance.GetCharacterScript(buffScript.characterIndex);
				if (charScript == null)
				{
					continue;
				}

				CheckCharacter(buffScript.characterIndex, ref targetList);
				AddPoolSizeInfo(charScript.prefabName, ref targetList[(int)LoadingTargetType.Character], 1);
			}

			// 버프 발동시 나타나는 이펙트 (Drain hp  등..)
			CheckEffect(buffGroupScript.buffList[i].effectIndex, ref targetList[(int)LoadingTargetType.Effect]);
		}
	}

	private void CheckTrigger(
		NsTriggerInfo triggerInfo, 
		ref Dictionary<int, PoolInfo>[] targetList)
	{
		// 1. 트리거에서 출력하는 이펙트
		CheckEffect(triggerInfo.effectIndex, ref targetList[(int)LoadingTargetType.Effect]);

		// Only NsBuffActionInfo actions contribute; other action types are ignored.
		for(int i=0; i<triggerInfo.actionList.Count ; ++i)
		{
			NsActionInfo actionInfo = triggerInfo.actionList[i];
			if(actionInfo is NsBuffActionInfo)
			{
				NsBuffActionInfo buffActionInfo = actionInfo as NsBuffActionInfo;
				CheckBuff(buffActionInfo.buffGroupIndex, ref targetList);
			}
		}
	}

	private void CheckEffect(
		int effectIndex, 
		ref Dictionary<int, PoolInfo> outMap)
	{
		// Only positive indices are looked up, so 0 and -1 both mean no effect.
		if (0 < effectIndex)
		{
			NsEffectScript effectScript = NsScriptManager.instance.GetEffectScript(effectIndex);
			if (effectScript == null)
			{
				// A positive index without a script is logged and skipped.
				NsLog.Error("Cannot find EffectScript. index: {0}", effectIndex);
				return;
			}
			AddPoolSizeInfo(effectScript.prefabName, ref outMap, 1);
		}
	}

	/// <summary>
	/// Merges a prefab into one type's map keyed by prefabName.GetHashCode(). A new key stores the
	/// given size and returns true; an existing key gets exactly one more slot, whatever size is
	/// passed, and returns false. Example: an effect added first with numPool 10 and then
	/// referenced by a skill ends at 11, while the reverse order ends at 2. Names with equal hashes
	/// share one entry. No caller here uses the return value.
	/// </summary>
	private bool AddPoolSizeInfo(
		string prefabName, 
		ref Dictionary<int, PoolInfo> outTargetMap, 
		int size = 1)
	{
		int key = prefabName.GetHashCode();
		PoolInfo loadInfo;
		if((outTargetMap.TryGetValue(key, out loadInfo)))
		{
			// 캐릭터와 이펙트쪽에서 동시에 등록하는 경우가 있음. 갯수 추가
			++loadInfo.size;
			// PoolInfo is a struct, so the changed copy must be written back for the increment to
			// stick.
			outTargetMap[key] = loadInfo;

			return false;
		}
		else
		{
			loadInfo.prefabName = prefabName;
			loadInfo.size = size;
			outTargetMap.Add(key, loadInfo);

			return true;
		}
	}

	public void OnLoadingSceneLoadComplete()
	{
		// Switches to the loading scene through the scene manager.
		NsSingletonBehaviour<NsSceneManager>.instance.ChangeScene(SceneType.LoadingScene);
	}

	// 1개의 씬이 로딩 완료됨
	private void OnSceneLoadComplete()
	{
		// The whole scene batch counts as one unit, however many scene files LoadLevel loaded
		// together.
		_currLoadedCount++;
		NsLog.Log("OnSceneLoadComplete - Now Loading {0} / {1}", _currLoadedCount, _maxLoadingCount);

		// Fires once the scene completion brings the counter up to the total.
		if (_maxLoadingCount <= _currLoadedCount)
		{
			OnAllLoadingProgressComplete();
		}
	}

	// 1개의 무언가가 로딩 완료됨
	private void OnPreLoadComplete()
	{
		// Every bundle, pooled prefab, collider, player, NPC and audio callback lands here.
		_currLoadedCount++;
		NsLog.Log("OnPreLoadComplete - Now Loading {0} / {1}", _currLoadedCount, _maxLoadingCount);

		// 모든 사전 로드가 끝나면 씬을 모두 로드.
		if(_currLoadedCount >= _maxLoadingCount - 1)
		{
			LoadScenes(_loadingScenes.ToArray());
		}
		// 씬까지 모두 로드한 경우
		else if(_currLoadedCount >= _maxLoadingCount)
		{
			OnAllLoadingProgressComplete();
		}
	}

	private void OnAllLoadingProgressComplete()
	{
		// Reset zeroes both counters and resets the loading info before the camera is notified;
		// GetLoadingRate then reports 1.
		Reset();

		NsSingletonBehaviour<NsCameraManager>.instance.OnSceneLoadComplete();

		NsLog.Log("NsLoadingManager - Loading Complete!");
	}
	/// <summary>
	/// Keeps the last reserved scene; Reset does not clear it.
	/// </summary>
	public SceneType ReservedScene
	{
		get
		{
			return _reservedScene;
		}
	}
	public float GetLoadingRate()
	{
		// Nothing counted, before loading or after Reset, reads as fully loaded.
		if (_maxLoadingCount == 0) { return 1.0f; }

		// Example: 3 of 12 units gives 0.25.
		return (float)_currLoadedCount / _maxLoadingCount;
	}

	/// <summary>
	/// _loadingScenes and _reservedScene are left as they are; ProcessLoading clears the scene list
	/// at its next run.
	/// </summary>
	void Reset()
	{
		_loadingInfo.Reset();

		_currLoadedCount = 0;
		_maxLoadingCount = 0;
	}

	/// <summary>
	/// Non-play scenes use the default map ID uint.MaxValue; ProcessLoading looks the map up only
	/// for the play scene.
	/// </summary>
	public void ReserveBasicInfo(SceneType nextScene, uint mapID = uint.MaxValue)
	{
		_loadingInfo._sceneType = nextScene;
		_loadingInfo._mapID		= mapID;
		_reservedScene			= nextScene;
	}

	/// <summary>
	/// Appended after whatever main scene CollectSceneLoadInfo picks; with asset bundles each one
	/// also becomes its own bundle.
	/// </summary>
	public void ReserveScenes(string sceneName)
	{
		_loadingInfo._additionalSceneList.Add(sceneName);
	}

	/// <summary>
	/// Reservations only append. Duplicate players, NPCs and audio names are kept, and each one
	/// counts as its own load unit.
	/// </summary>
	public void ReservePC(NsCharacterLoadInfo info)
	{
		_loadingInfo._playerList.Add(info);
	}

	public void ReserveNPC(NsCharacterLoadInfo info)
	{
		_loadingInfo._npcList.Add(info);
	}

	public void ReserveWorldObject(NsWorldObjectLoadInfo info)
	{
		_loadingInfo._worldObjectList.Add(info);
	}

	// 공통 pool에 등록할 이팩트ID. PreLoad에서 지정한 인덱스의 이펙트에 대한 맥슷 풀 갯수를 사용한다.
	public void ReserveGlobalEffect(NsGlobalEffectLoadInfo info)
	{
		_loadingInfo._effectList.Add(info);
	}

	public void ReserveEtcObject(NsEtcLoadInfo info)
	{
		_loadingInfo._etcList.Add(info);
	}

	public void ReserveAudio(string name)
	{
		_loadingInfo._audioList.Add(name);
	}

	/// <summary>
	/// Reserves everything for a stage and starts loading; numStage serves both as the map ID and
	/// as the NPC spawn script index.
	/// </summary>
	public void LoadPlayStage(int numStage)
	{
		ReserveBasicInfo(SceneType.PlayScene, (uint)numStage);

		#region Player Character 정보

		// The player is a fixed character script index with gen point 0 and a one-instance pool,
		// and it is created on load because isCreateOnlyPool is false.
		NsCharacterLoadInfo loadPC = new NsCharacterLoadInfo(10, 0, 1, false, TeamType.None, "klaizard");
		ReservePC(loadPC);
		#endregion

		#region Map Asset Bundle 정보
		// 모험 모드 디펜스Script만 가져옴.
		NsGameModeScript gameModeScript = NsScriptManager.instance.GetGameModeScript(0);
		// Game mode 0's UI scene is added as an extra scene when that script exists.
		if (gameModeScript != null)
		{
			ReserveScenes(gameModeScript.uiScene.ToString());
		}
		#endregion

		#region NPC (몬스터) 정보
		NsNpcSpawnSequenceScript spawnScript = NsScriptManager.instance.GetNpcSpawnScript(numStage);
		if (spawnScript != null)
		{
			for (int i = 0; i < spawnScript.m_spawnSequence.Count; ++i)
			{
				NsNpcSpawnSequenceScript.NsNpcSpawnInfo spawnInfo = spawnScript.m_spawnSequence[i];
				// One NPC reservation per listed index, duplicates included, so an index listed
				// twice is loaded and counted twice.
				for (int mobCount = 0; mobCount < spawnInfo.m_npcIndexList.Count; ++mobCount)
				{
					// Regular NPCs get a pool of 5 and bosses 1; all are pool-only, so no NPC is
					// created during loading.
					int npcPoolCnt = 5;
					if(spawnInfo.m_isBoss)
					{
						npcPoolCnt = 1;
					}
					NsCharacterLoadInfo loadNpc = new NsCharacterLoadInfo(spawnInfo.m_npcIndexList[mobCount], 0, npcPoolCnt, true, TeamType.Blue);
					ReserveNPC(loadNpc);
				}
			}
		}

		#endregion

		#region 공통 이펙트 풀 정보
		// 데미지 이팩트
		NsGlobalEffectLoadInfo effectInfo = new NsGlobalEffectLoadInfo(6, 10);
		// Each global effect sets its pool size only if no earlier reference has already
		// registered its prefab; see AddPoolSizeInfo.
		ReserveGlobalEffect(effectInfo);

		effectInfo = new NsGlobalEffectLoadInfo(8, 1);
		ReserveGlobalEffect(effectInfo);

		effectInfo = new NsGlobalEffectLoadInfo(1, 1);
		ReserveGlobalEffect(effectInfo);

		effectInfo = new NsGlobalEffectLoadInfo(10, 1);
		ReserveGlobalEffect(effectInfo);

		effectInfo = new NsGlobalEffectLoadInfo(18, 1);
		ReserveGlobalEffect(effectInfo);

		effectInfo = new NsGlobalEffectLoadInfo(12, 1);
		ReserveGlobalEffect(effectInfo);

		effectInfo = new NsGlobalEffectLoadInfo(14, 1);
		ReserveGlobalEffect(effectInfo);

		effectInfo = new NsGlobalEffectLoadInfo(15, 1);
		ReserveGlobalEffect(effectInfo);

		NsEtcLoadInfo etcInfo = new NsEtcLoadInfo("Prefab/UI/2dCoinDrop", 10);
		ReserveEtcObject(etcInfo);

		// The shadow prefab is pooled only in low quality mode.
		if (NsSingletonManaged<NsMyInfo>.instance.isLowQuality)
		{
			etcInfo = new NsEtcLoadInfo("circleShadowPrefab", 10);
			ReserveEtcObject(etcInfo);
		}
		#endregion

		#region 오디오 정보
		ReserveAudio("Bgm/Give_fever");
		ReserveAudio("Bgm/Obstacle_boss");
		ReserveAudio("Bgm/Everythings_Nice_Sting_stageend");
		#endregion

		// Loading starts after every reservation above, because ProcessLoading reads them later,
		// after the scene switch.
		StartLoading();
	}

	public void ReserveSceneLoad(SceneType scene)
	{
		// Play scenes need a map ID and must go through LoadPlayStage; this request is logged and
		// dropped.
		if (scene == SceneType.PlayScene)
		{
			NsLog.Error("플레이 씬을 로딩할때는 반드시 맵 인덱스가 입력되야 합니다. LoadPlayStage 함수를 사용하세요");
			return;
		}

		ReserveBasicInfo(scene, uint.MaxValue);
		StartLoading();
	}

	public void StartLoading()
	{
		// 지정된 씬으로 이동하면서 로딩에 필요한 정보들을 미리 로드
		NsCoroutine.RunCoroutine(CoroutineFadeAndChangeScene());
	}

	/// <summary>
	/// The fade-out and the wait both last 0.5 seconds, so the scene switch comes once the fade has
	/// run.
	/// </summary>
	IEnumerator<float> CoroutineFadeAndChangeScene()
	{
		NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetFadeOut(0.5f);
		
		yield return NsCoroutine.WaitForSecondsUnscaled(0.5f);

		NsSingletonBehaviour<NsSceneManager>.instance.ChangeScene(SceneType.LoadingScene);
	}

	// 실제 로드 진행 하는 처리.. GameScene들의 Start에서 호출한다.
	public void ProcessLoading()
	{
		// The default SceneType value means nothing was reserved, so nothing is loaded.
		if (_loadingInfo._sceneType == default(SceneType))
		{
			NsLog.Warning("[Loading] Invalid SceneType!");
			return;
		}

		// Cleared here rather than in Reset, so the previous scene list survives until the next
		// load.
		_loadingScenes.Clear();

		// 게임 시작 진입시
		if (_loadingInfo._sceneType == SceneType.PlayScene)
		{
			NsMapScript mapScript = NsScriptManager.instance.GetMapScriptByID(_loadingInfo._mapID);
			if (mapScript == null)
			{
				// 찾지 못한거면 타워씬. 찾지 못했어도 정상 플레이 가능하도록
				NsLog.Warning("[Loading] Cannot find mapScript. id: {0}", _loadingInfo._mapID);
			}

			// The room manager receives the map script even when it is null.
			NsSingletonManaged<NsRoomManager>.instance.StartLoading(mapScript, _loadingInfo);

			ProcessLoadPlay(mapScript);
		}
		// 그외 씬 변경시
		else
		{
			ProcessLoadCommon();
		}
	}

	/// <summary>
	/// Non-play path where only scenes and their bundles count. Without bundles the total is 1 and
	/// LoadScenes runs directly. With bundles and two scenes the total is 3; the second bundle
	/// callback brings the count to 2, which starts LoadScenes, and its completion brings the count
	/// to 3.
	/// </summary>
	private void ProcessLoadCommon()
	{
		// _loadingScenes 에 입력됨, mapScript 파라미터 null로 전달
		CollectSceneLoadInfo(_loadingInfo, null, ref _loadingScenes);
		List<NsBundleInfo.NsBundle> loadBundleList = new List<NsBundleInfo.NsBundle>();
		CollectAssetBundlesInfo(_loadingScenes, ref loadBundleList);

		// 로드할 씬 카운트 올려주고
		_maxLoadingCount += _loadingScenes.Count > 0 ? 1 : 0;

		// 번들 카운트
		_maxLoadingCount += loadBundleList.Count;

		// With nothing to load, the counters stay at zero and no load is started.
		if (_maxLoadingCount == 0)
		{
			NsLog.Warning("[Loading] 로딩 정보 카운팅이 0이어서 로딩할 수 없습니다.");
			return;
		}

		// 번들 로드하고
		LoadAssetBundles(loadBundleList.ToArray());

		// 에셋번들을 사용하지 않는 경우라면 SceneLoader로 씬 로드
		if (NsMainScript._isUsingAssetBundle == false)
		{
			// 지정된 씬을 모두 로드해서 같이 붙여놓음. 로드 완료 후 호출되는 콜백 함수에서 Scene을 호출함
			LoadScenes(_loadingScenes.ToArray());
		}
	}

	private void ProcessLoadPlay(NsMapScript mapScript)
	{
		// _loadingScenes 에 입력됨
		CollectSceneLoadInfo(_loadingInfo, mapScript, ref _loadingScenes);

		List<NsBundleInfo.NsBundle> loadBundleList = new List<NsBundleInfo.NsBundle>();
		CollectAssetBundlesInfo(_loadingScenes, ref loadBundleList);

		// 재활용될 pool정보 수집
		Dictionary<int, PoolInfo>[] loadTargetList = new Dictionary<int, PoolInfo>[(int)LoadingTargetType.MaxType];
		// One dictionary per LoadingTargetType, so each type is loaded from its own bundle.
		for (int i = 0; i < (int)LoadingTargetType.MaxType; ++i)
		{
			loadTargetList[i] = new Dictionary<int, PoolInfo>();
		}
		CollectLoadTargets(_loadingInfo, mapScript, ref loadTargetList);

		//=======================================================
		// 로드해야할 전체 개수 산정
		//=======================================================
		_maxLoadingCount += _loadingScenes.Count > 0 ? 1 : 0;		// 로드할 씬
		_maxLoadingCount += loadBundleList.Count;					// 번들
		// Each event collider, player, NPC and audio clip is one unit, while pooled prefabs count
		// once per distinct dictionary entry.
		_maxLoadingCount += mapScript != null ? mapScript.colliderList.Count : 0;			// 맵
		_maxLoadingCount += _loadingInfo._playerList.Count;			// pc
		_maxLoadingCount += _loadingInfo._npcList.Count;			// npc
		_maxLoadingCount += _loadingInfo._audioList.Count;			// 오디오
		for (int i = 0; i < (int)LoadingTargetType.MaxType; ++i)
		{
			_maxLoadingCount += loadTargetList[i].Count;
		}

		//=======================================================
		// 모든 리스트를 돌면서 프리로드를 호출.
		//=======================================================
		if (_maxLoadingCount == 0)
		{
			NsLog.Warning("[Loading] 로딩 정보 카운팅이 0이어서 로딩할 수 없습니다.");
			return;
		}
		// Bundle loads start before prefab loads; since each callback only advances the count,
		// completion order does not matter.
		LoadAssetBundles(loadBundleList.ToArray());

		// 기본적인 로드량이 늘어날 수 있는 이유로 로드 목록을 분리.
		LoadGameObject(loadTargetList[(int)LoadingTargetType.WorldObject], NsBundleInfo.PrefabWorldObject);
		LoadGameObject(loadTargetList[(int)LoadingTargetType.Effect], NsBundleInfo.PrefabEffect);
		LoadGameObject(loadTargetList[(int)LoadingTargetType.Projectile], NsBundleInfo.PrefabProjectile);
		LoadGameObject(loadTargetList[(int)LoadingTargetType.Character], NsBundleInfo.PrefabCharacter);
		LoadGameObject(loadTargetList[(int)LoadingTargetType.AI], NsBundleInfo.PrefabAI);
		LoadGameObject(loadTargetList[(int)LoadingTargetType.Etc], NsBundleInfo.PrefabEtc);

		LoadAndSettingEventCollider(mapScript);
		LoadAndSettingPlayerCharacter(_loadingInfo._playerList);
		LoadAndSettingNPC(_loadingInfo._npcList, mapScript);
		LoadAudio(_loadingInfo._audioList);

		// When the total equals the number of scene names, OnPreLoadComplete is called once
		// directly, counting a unit and running its threshold check, which can start LoadScenes.
		if (_maxLoadingCount == _loadingScenes.Count)
		{
			OnPreLoadComplete();
		}
	}

	private void LoadScenes(params string[] sceneFileNames)
	{
		// The callback counts the whole scene batch as one completion.
		NsSceneLoader.NotifyLoadComplete onComplete = () =>
		{
			OnSceneLoadComplete();
		};

		// 지정된 씬을 모두 로드해서 같이 붙여놓음. 로드 완료 후 호출되는 콜백 함수에서 Scene을 호출함.
		NsSingletonBehaviour<NsSceneLoader>.instance.LoadLevel(onComplete, sceneFileNames, true);
	}

	/// <summary>
	/// Each bundle gets its own callback; the loaded object is ignored and only progress is
	/// counted.
	/// </summary>
	private void LoadAssetBundles(NsBundleInfo.NsBundle[] bundles)
	{
		foreach (var bundleName in bundles)
		{
			NsResourceManager.NotifyLoadComplete onComplete = (fileName, loadedObject) =>
			{
				// 리소스 매니저쪽으로 에셋번들 로드 완료되었다고 알림.
				OnPreLoadComplete();
			};

			NsSingletonBehaviour<NsResourceManager>.instance.LoadAssetBundle(bundleName, onComplete);
		}
	}

	/// <summary>
	/// Loads every entry of one type from the given bundle; on arrival a pool is built with the
	/// collected size and tagged with the bundle name, then progress advances.
	/// </summary>
	private void LoadGameObject(Dictionary<int, PoolInfo> targetMap, NsBundleInfo.NsBundle bundle)
	{
		foreach (KeyValuePair<int, PoolInfo> p in targetMap)
		{
			// Declared per iteration, so each callback keeps its own pool size.
			PoolInfo poolInfo = p.Value;
			NsResourceManager.NotifyLoadComplete onComplete = (fileName, loadedObject) => {
				NsSingletonManaged<NsClientObjectManager>.instance.CreateGameObjectPool(fileName, loadedObject as GameObject, poolInfo.size, bundle._name);
				OnPreLoadComplete();
			};
			
			NsSingletonBehaviour<NsResourceManager>.instance.LoadAsync<GameObject>(poolInfo.prefabName, bundle, onComplete);
		}
	}

	private void LoadAudio(List<string> audioFileNames)
	{
		// Clips load from the Sound bundle; nothing is pooled, and only progress is counted.
		foreach(string audio in audioFileNames)
		{
			NsResourceManager.NotifyLoadComplete onComplete = 
				(string fileName, UnityEngine.Object loadedObject) => 
			{
				OnPreLoadComplete();
			};
			NsSingletonBehaviour<NsResourceManager>.instance.LoadAsync<AudioClip>(audio, NsBundleInfo.Sound, onComplete);
		}
	}

	private void LoadAndSettingEventCollider(NsMapScript mapInfo)
	{
		if (mapInfo == null) { return; }

		int count = mapInfo.colliderList.Count;
		for (int i = 0; i < count; ++i)
		{
			NsEventColliderInfo colliderInfo = mapInfo.colliderList[i];
			// Each collider prefab gets a one-instance pool, then one collider is placed from its
			// map info and named from its object type followed by its gen point ID; colliderInfo
			// is declared per iteration, so each callback keeps its own.
			NsResourceManager.NotifyLoadComplete onComplete = (fileName, loadedObject) =>
			{
				// Collider Pool 만들기
				NsSingletonManaged<NsClientObjectManager>.instance.CreateGameObjectPool(fileName, loadedObject as GameObject, 1, string.Empty);

				// 실제 Collider배치
				NsCollider col = NsSingletonManaged<NsClientObjectManager>.instance.CreateEventCollider(fileName, colliderInfo);
				col.name = colliderInfo._mapObjectType.ToString() + colliderInfo._genPointID;

				// 로딩 완료? 끝
				OnPreLoadComplete();
			};

			NsSingletonBehaviour<NsResourceManager>.instance.LoadAsync<GameObject>(colliderInfo._modelName, NsBundleInfo.PrefabCollider, onComplete);
		}
	}

	// 공통 된 몸체
	private void LoadAndSettingPlayerCharacter(List<NsCharacterLoadInfo> infoList)
	{
		// 공통된 몸체는 최초 한번만 호출
		{
			// The shared player body is loaded synchronously, outside the progress count, with one
			// pooled instance per reserved player.
			int count = infoList.Count;
			if (0 < count)
			{
				string name = "Prefab/Character/common/characterCommonPrefab";
				GameObject resource = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>(name, NsBundleInfo.PrefabCharacter);
				NsSingletonManaged<NsClientObjectManager>.instance.CreateGameObjectPool(name, resource, count, string.Empty);
			}
		}

		int size = infoList.Count;
		for (int i = 0; i < size; ++i)
		{
			NsCharacterLoadInfo charInfo = infoList[i];
			NsCharacterScript charScript = NsScriptManager.instance.GetCharacterScript(charInfo.characterIndex);

			// Pool size comes from numPool, and a character is created only when isCreateOnlyPool
			// is false; charInfo and charScript are per-iteration locals captured by the callback.
			NsResourceManager.NotifyLoadComplete onComplete = (fileName, loadedObject) =>
			{
				NsSingletonManaged<NsClientObjectManager>.instance.CreateGameObjectPool(fileName, loadedObject as GameObject, charInfo.numPool, string.Empty);
				if (!charInfo.isCreateOnlyPool)
				{
					NsSingletonManaged<NsClientObjectManager>.instance.CreateCharacter(charScript, charInfo);
				}

				OnPreLoadComplete();
			};
			// The prefab is loaded by the script's prefabName, so each character index must
			// resolve to a script.
			NsSingletonBehaviour<NsResourceManager>.instance.LoadAsync<GameObject>(charScript.prefabName, NsBundleInfo.PrefabCharacter, onComplete);
		}
	}

	// 생성돼야하는 NPC 등록.
	private void LoadAndSettingNPC(List<NsCharacterLoadInfo> infoList, NsMapScript mapScript)
	{
		// 공통된 몸체는 최초 한번만 호출
		{
			// The shared NPC body is likewise loaded synchronously, with one instance per NPC
			// reservation.
			int count = infoList.Count;
			if (0 < count)
			{
				string name = "Prefab/Character/common/npcCommonPrefab";
				GameObject resource = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>(name, NsBundleInfo.PrefabCharacter);
				NsSingletonManaged<NsClientObjectManager>.instance.CreateGameObjectPool(name, resource, infoList.Count, string.Empty);
			}
		}

		int size = infoList.Count;
		for (int i = 0; i < size; ++i)
		{
			NsCharacterLoadInfo charInfo = infoList[i];
			// The index comes from the reservation, not from the gen point override applied during
			// collection.
			NsCharacterScript charScript = NsScriptManager.instance.GetCharacterScript(charInfo.characterIndex);

			// 데이터 Loading 완료 후 실행되는 Call Back 펑션
			NsResourceManager.NotifyLoadComplete onComplete = (fileName, loadedObject) =>
			{
				NsSingletonManaged<NsClientObjectManager>.instance.CreateGameObjectPool(fileName, loadedObject as GameObject, charInfo.numPool, string.Empty);
				if (!charInfo.isCreateOnlyPool)
				{
					// NPCs that are not pool-only are created on their reserved team at the origin
					// with no rotation.
					NsSingletonManaged<NsClientObjectManager>.instance.CreateNPC(charScript, charInfo.teamIndex, Vector3.zero, Quaternion.identity);
				}

				OnPreLoadComplete();
			};

			NsSingletonBehaviour<NsResourceManager>.instance.LoadAsync<GameObject>(charScript.prefabName, NsBundleInfo.PrefabCharacter, onComplete);
		}
	}

	// 지정된 위치에 배치되는 WorldObject 등록.
	private void SettingWorldObject(List<NsWorldObjectLoadInfo> infoList, NsMapScript mapScript)
	{
		// 오브젝트의 종류가 다양하므로, WorldObject 전용 몸체 처리를 별도 함수로 만든다. 호출당 1회
		// 오브젝트가 캐릭터 몸체을 사용할 수 있으므로...
		string commonPrefabName = "Prefab/WorldObject/common/worldObjectCommonPrefab";
		// The common world-object body is loaded synchronously and pooled with one instance per
		// entry.
		GameObject commonPrefab = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>(commonPrefabName, NsBundleInfo.PrefabWorldObject);
		NsSingletonManaged<NsClientObjectManager>.instance.CreateGameObjectPool(
			commonPrefabName,
			commonPrefab,
			infoList.Count,
			string.Empty);

		for (int i = 0; i < infoList.Count; ++i)
		{
			// mapScript must be non-null whenever the list has entries; gen points that are not
			// found are skipped.
			NsWorldObjectGenPointInfo genPointInfo = mapScript.GetWorldObjectGenPointInfoById((uint)infoList[i].genPointID);
			if (genPointInfo == null) continue;

			// 실제 배치할 위치.
			NsSingletonManaged<NsClientObjectManager>.instance.CreateWorldObject(genPointInfo);
		}
	}
}
