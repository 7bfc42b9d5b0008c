/*
 * Holds the game's data tables loaded from script files and answers lookups into them for the rest
 * of the game. The constructor runs Initialize to create empty collections. Load then fills them
 * through one static parser per table, in a fixed order, and sets the loaded flag at the end; it
 * calls Reset first when an earlier load has been flagged. Keyed tables are read through
 * FindScript, which logs a warning and returns null on a miss. List tables are searched linearly,
 * and many of those lookups log an error on a miss. The properties hand out the live collections,
 * so callers holding one see later clears and refills of that same object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;
using System.Linq;

public class NsScriptManager : NsSingletonManaged<NsScriptManager>
{
	/// <summary>
	/// Set only as the last step of Load and cleared by Initialize and Reset; Load checks it to
	/// decide whether to Reset before refilling, and IsAlreadyLoaded reports it.
	/// </summary>
	private bool  _isLoaded;

	// 이펙트 스크립트 리스트
	private List<NsEffectScript>					_effectScriptList;

	// 애니메이션 스크립트 리스트
	private List<NsAnimationScript>					_aniScriptList;

	// Audio 리스트
	private Dictionary<int, NsAudioInfo>			_audioMap;

	// 버프 정보 리스트
	private Dictionary<int, NsBuffGroupScript>		_buffGroupList;

	// 카메라 이펙트 리스트
	private List<NsCameraScript>					_cameraScriptList;

	// 캐릭터 스크립트 리스트
	private List<NsCharacterScript>					_characterScriptList;

	// 대미지 정보 리스트
	private Dictionary<int, NsDamageScript>			_damageScriptMap;

	// 게임 모드 스크립트 리스트
	private Dictionary<int, NsGameModeScript>		_gameModeMap;

	// 투사체 그룹 리스트
	private Dictionary<int, NsProjectileGroupScript> _projectileGroupMap;

	// 투사체 리스트
	private Dictionary<int, NsProjectileScript>		_projectileMap;

	// Randome Table 그룹 리스트
	private Dictionary<int, NsRandomTableScript>	_randomTableList;

	// 스킬 스크립트 리스트
	private Dictionary<int, NsSkillScript>			_skillMap;

	// 스킬 시퀀스 리스트
	private Dictionary<int, NsSkillSetScript>		_skillSetMap;

	// SkillList 폴더의 정보
	private List<NsSkillBundle>						_skillBundleList;

	// WorldObject 스크립트 리스트
	private List<NsWorldObjectScript>				_worldObjectScriptList;

	// Map 에서 호출할 함수 정보들.
	private List<NsMapScript>						_mapScriptList;

	// 몬스터 AI 테이블 정보
	private Dictionary<int, NsAIScript>				_aiScriptList;

	// 드랍 테이블 스크립트
	private Dictionary<int, NsItemDropTableScript>	_itemDropTableScript;

	// 카메라 쉐이크 스크립트
	private List<NsCameraShakeScript>				_cameraShakeScript;

	// npc 생성 스크립트
	private List<NsNpcSpawnSequenceScript>			_npcSpawnScript;

	// AI 공격 스크립트
	private List<NsAIAttackScript>				_aiAttackScript;

	// 타이밍 결과 스크립트
	private List<NsTimingResultScript>				_timingResultScript;

	// 플레이어 스테이터스 스크립트
	private NsPlayerStatusScript					_statusScript;

	// 보스 커맨드 스크립트
	private List<NsBossCommandScript> _bossCmdScript;

	// 업그레이드 스크립트
	private List<NsUpgradeStoreItemsScript> _upgradeStoreScript;

	// 스킬 구매 스크립트
	private List<NsSkillStoreItemsScript> _skillStoreScript;

	// 캐쉬 스토어 스크립트
	private List<NsCashStoreItemsScript> _cashStoreScript;

	// 슬랭 스크립트
	private NsSlangScript _slangScript;

	// Achievement 스크립트
	private List<NsGpgAchievementScript> _achievementScript;

	// 연속 퀘스트 스크립트
	private List<NsContinuousQuestScript> _conQuestScript;

	/// <summary>
	/// Running Initialize here means every table except the slang script exists before Load, so the
	/// getters return empty collections rather than null until a load fills them.
	/// </summary>
	public NsScriptManager()
	{
		Initialize();
	}

	/// <summary>
	/// Each getter returns the field itself, not a copy, so callers can see, and also change, what
	/// later loads and Reset do to that collection.
	/// </summary>
	public List<NsEffectScript> effectScriptList
	{
		get { return _effectScriptList; }
	}

	public List<NsAnimationScript> aniScriptList
	{
		get { return _aniScriptList; }
	}

	public Dictionary<int, NsBuffGroupScript> buffGroupList
	{
		get { return _buffGroupList; }
	}

	public List<NsCameraScript> cameraScriptList
	{
		get { return _cameraScriptList; }
	}

	public List<NsCharacterScript> characterScriptList
	{
		get { return _characterScriptList; }
	}
	public Dictionary<int, NsDamageScript> damageScriptMap
	{
		get
		{
			return _damageScriptMap;
		}
	}

	public Dictionary<int, NsGameModeScript> gameModeMap
	{
		get { return _gameModeMap; }
	}

	public Dictionary<int, NsProjectileGroupScript> projectileGroupMap
	{
		get { return _projectileGroupMap; }
	}

	public Dictionary<int, NsProjectileScript> projectileMap
	{
		get { return _projectileMap; }
	}
	public Dictionary<int, NsRandomTableScript> randomTableList
	{
		get { return _randomTableList;}
	}

	public Dictionary<int, NsSkillScript> skillMap
	{
		get { return _skillMap; }
	}

	public Dictionary<int, NsSkillSetScript> skillSetMap
	{
		get { return _skillSetMap; }
	}

	public List<NsSkillBundle> skillBundleList
	{
		get { return _skillBundleList; }
	}

	public List<NsWorldObjectScript> worldObjectScriptList
	{
		get { return _worldObjectScriptList; }
	}

	public List<NsMapScript> mapScriptList
	{
		get { return _mapScriptList; }
	}

	public Dictionary<int, NsAIScript> aiScriptList
	{
		get { return _aiScriptList;}
	}

	public Dictionary<int, NsItemDropTableScript> itemDropTableScript
	{
		get
		{
			return _itemDropTableScript;
		}
	}
	public List<NsCameraShakeScript> cameraShakeScript
	{
		get { return _cameraShakeScript; }
	}

	public List<NsNpcSpawnSequenceScript> npcSpawnScript
	{
		get { return _npcSpawnScript; }
	}

	public List<NsAIAttackScript> aiAttackScript
	{
		get{return _aiAttackScript;}
	}

	public List<NsTimingResultScript> timingResultScript
	{
		get{return _timingResultScript;}
	}


	public List<NsBossCommandScript> bossCmdScript
	{
		get { return _bossCmdScript; }
	}

	public List<NsUpgradeStoreItemsScript> upgradeStoreScript
	{
		get { return _upgradeStoreScript; }
	}

	public List<NsSkillStoreItemsScript> skillStoreScript
	{
		get { return _skillStoreScript; }
	}

	public List<NsCashStoreItemsScript> cashStoreScript
	{
		get { return _cashStoreScript; }
	}

	public NsSlangScript slangScript
	{
		get { return _slangScript; }
	}

	public List<NsGpgAchievementScript> achievementScript
	{
		get { return _achievementScript; }
	}

	public List<NsContinuousQuestScript> conQuestScript
	{
		get { return _conQuestScript; }
	}

	/////////////////////////////////////////////////
	// Method

	public void Initialize()
	{
		// Allocates new instances rather than clearing, so references previously returned by the
		// properties keep pointing at the old collections; _slangScript is left alone and is
		// created lazily by LoadSlangScript.
		_effectScriptList = new List<NsEffectScript>();
		_aniScriptList = new List<NsAnimationScript>();
		_audioMap = new Dictionary<int, NsAudioInfo>();
		_buffGroupList = new Dictionary<int, NsBuffGroupScript>();
		_cameraScriptList = new List<NsCameraScript>();
		_characterScriptList = new List<NsCharacterScript>();
		_damageScriptMap = new Dictionary<int, NsDamageScript>();
		_gameModeMap = new Dictionary<int, NsGameModeScript>();
		_projectileGroupMap = new Dictionary<int, NsProjectileGroupScript>();
		_projectileMap = new Dictionary<int, NsProjectileScript>();
		_randomTableList = new Dictionary<int, NsRandomTableScript>();
		_skillMap = new Dictionary<int, NsSkillScript>();
		_skillSetMap = new Dictionary<int, NsSkillSetScript>();
		_skillBundleList = new List<NsSkillBundle>();
		_worldObjectScriptList = new List<NsWorldObjectScript>();
		_mapScriptList = new List<NsMapScript>();
		_aiScriptList = new Dictionary<int, NsAIScript>();
		_itemDropTableScript = new Dictionary<int, NsItemDropTableScript>();
		_cameraShakeScript = new List<NsCameraShakeScript>();
		_npcSpawnScript = new List<NsNpcSpawnSequenceScript>();
		_aiAttackScript = new List<NsAIAttackScript>();
		_timingResultScript = new List<NsTimingResultScript>();
		_statusScript = new NsPlayerStatusScript();
		_bossCmdScript = new List<NsBossCommandScript>();
		_upgradeStoreScript = new List<NsUpgradeStoreItemsScript>();
		_skillStoreScript = new List<NsSkillStoreItemsScript>();
		_cashStoreScript = new List<NsCashStoreItemsScript>();
		_achievementScript = new List<NsGpgAchievementScript>();
		_conQuestScript = new List<NsContinuousQuestScript>();

		_isLoaded = false;
	}
	
	public void Load()
	{
		// A repeated Load first runs Reset so the parsers start from emptied tables.
		if (_isLoaded)
		{
			Reset();
		}

		NsCharacterScriptParser.LoadScriptList(ref _characterScriptList);		// have to do first

		NsSkillScriptParser.LoadAllSkill(ref _skillBundleList);
		// Must follow LoadAllSkill, because it flattens the bundles just loaded into _skillMap
		// keyed by skillID; calling it earlier would leave the map empty.
		SetSkillMap();
		NsSkillScriptParser.LoadSkillSet(ref _skillSetMap);

		NsWorldObjectScriptParser.LoadScriptList(ref _worldObjectScriptList);
		// Both map calls receive the list object itself rather than a ref, so they work on
		// _mapScriptList in place.
		NsMapScriptParser.LoadMapList(_mapScriptList);
		NsMapScriptParser.LoadAllMapInfo(_mapScriptList);

		NsProjectileScriptParser.Load(ref _projectileMap);
		NsProjectileScriptParser.LoadGroup(ref _projectileGroupMap);
		NsEffectScriptParser.Load(ref _effectScriptList);
		NsAnimationScriptParser.Load(ref _aniScriptList);
		NsCameraScriptParser.Load(ref _cameraScriptList);
		NsAudioScriptParser.Load(ref _audioMap);
		NsBuffScriptParser.Load(ref _buffGroupList);
		NsGameModeScriptParser.Load(ref _gameModeMap);

		// The play-constant singleton is created and loaded as part of the same pass, between the
		// game-mode and damage tables.
		NsSingletonManaged<NsPlayConstant>.CreateInstance();
		NsSingletonManaged<NsPlayConstant>.instance.Load();

		NsDamageScriptParser.Load(ref _damageScriptMap);

		NsRandomTableParser.Load(ref _randomTableList);

		NsAIScriptParser.Load(ref _aiScriptList);
		NsItemDropTableScriptParser.Load(ref _itemDropTableScript);
		NsCameraShakeScriptParser.Load(_cameraShakeScript);
		NsNpcSpawnSequenceScriptParser.Load(ref _npcSpawnScript);
		NsAIAttackScriptParser.Load(ref _aiAttackScript);
		NsTimingResultParser.Load(ref _timingResultScript);

		NsPlayerStatusParser.Load(_statusScript);
		NsBossCommandScriptParser.Load(ref _bossCmdScript);

		NsUpgradeStoreItemsParser.Load(ref _upgradeStoreScript);
		NsSkillStoreItemsScriptParser.Load(ref _skillStoreScript);
		NsCashStoreItemsScriptParser.Load(ref _cashStoreScript);

		NsGpgAchievementScriptParser.Load(ref _achievementScript);

		// 연속 퀘스트 스크립트 파서.
		NsContinuousQuestScriptParser.Load(ref _conQuestScript);

		// The flag is set only after every parser has returned, so an exception partway through
		// leaves IsAlreadyLoaded false.
		_isLoaded = true;
	}

	// 캐쉬 스토어 스크립을 다시 로드해준다.
	public void LoadCashStoreScript()
	{
		// Reloads only the cash store table; the other tables and the loaded flag stay as they
		// are.
		NsCashStoreItemsScriptParser.Load(ref _cashStoreScript);
	}

	public NsPlayerStatusScript LoadStatusScript()
	{
		// Passes the single status instance to the parser and returns that same instance, so every
		// caller shares one object.
		NsPlayerStatusParser.Load(_statusScript);

		return _statusScript;
	}

	public void LoadSlangScript()
	{
		// Created on first use only; later calls reuse the existing instance and load into it
		// again.
		if (_slangScript == null)
			_slangScript = new NsSlangScript();

		NsSlangScriptParer.Load(_slangScript);
	}

	public void ClearSlangScript()
	{
		// Requires LoadSlangScript to have run first, since _slangScript starts null and nothing
		// else here creates it.
		_slangScript.Clear();
	}

	/// <summary>
	/// Load된 스크립트들을 초기화 해주는 메소드.
	/// </summary>
	public void Reset()
	{
		// Clears contents in place, so references handed out by the properties stay attached to
		// these objects and now see them empty.
		_effectScriptList.Clear();
		_aniScriptList.Clear();
		_audioMap.Clear();
		_buffGroupList.Clear();
		_cameraScriptList.Clear();
		_characterScriptList.Clear();
		_damageScriptMap.Clear();
		_gameModeMap.Clear();
		_projectileGroupMap.Clear();
		_projectileMap.Clear();
		_randomTableList.Clear();
		_skillMap.Clear();
		_skillSetMap.Clear();
		_skillBundleList.Clear();
		_worldObjectScriptList.Clear();
		_mapScriptList.Clear();
		_aiScriptList.Clear();
		_itemDropTableScript.Clear();

		_isLoaded = false;
	}

	/// <summary>
	/// 스크립트 매니져에 스크립트가 로드되어있는지를 판단한다.
	/// </summary>
	/// <returns><c>true</c>, if already loaded, <c>false</c> otherwise.</returns>
	public bool IsAlreadyLoaded()
	{
		return _isLoaded;
	}

	/// <summary>
	/// Shared keyed lookup: returns the stored value, or logs a warning naming the type and key and
	/// returns default(T), which is null when T is a class.
	/// </summary>
	private T FindScript<T>(int index, Dictionary<int, T> target)
	{
		T script;

		if (target.TryGetValue(index, out script))
			return script;

		NsLog.Warning("Cannot find script. Type:{0}, Index: {1}", typeof(T), index);
		return default(T);
	}

	/// <summary>
	/// Item Drop Table 스크립트를 받아온다
	/// </summary>
	/// <returns>The drop table script.</returns>
	public NsItemDropTableScript GetItemDropTableScript(int index)
	{
		return FindScript(index, _itemDropTableScript);
	}

	public NsAIScript GetAIScript(int index)
	{
		return FindScript(index, _aiScriptList);
	}

	

	public NsMapScript GetMapScriptBySceneName(string sceneName)
	{
		for (int i = 0; i < _mapScriptList.Count; ++i)
		{
			// The scene name is compared case-insensitively, and the first match in list order is
			// returned; null when none matches.
			if (string.Compare(sceneName, _mapScriptList[i].sceneName, true) == 0)
				return _mapScriptList[i];
		}
		return null;
	}

	public NsMapScript GetMapScriptByID(uint id)
	{
		for (int i = 0; i < _mapScriptList.Count; ++i)
		{
			// Linear scan where the first map with the ID wins; duplicate IDs are what
			// CheckIsValidMapScript reports as invalid.
			if (id == _mapScriptList[i].mapID)
			{
				return _mapScriptList[i];
			}
		}

		return null;
	}

	public int GetMapScriptCount()
	{
		return _mapScriptList.Count;
	}
	
	public NsMapScript GetMapScriptAt(int index)
	{
		// Returns null for any index at or beyond Count.
		if (index >= _mapScriptList.Count)
			return null;
		
		return _mapScriptList[index];
	}
	

	
	// 맵 안에 ID가 중복되거나 씬 이름이 비어 있는 놈이 있는지 체크한다. 
	public bool CheckIsValidMapScript()
	{
		// Compares every pair in both orders and returns false on the first shared mapID or on a
		// null or empty sceneName; an empty list passes. Example: IDs {1, 2, 1} fail at i = 0
		// against idx = 2.
		for (int i = 0; i < _mapScriptList.Count; ++i)
		{
			for (int idx = 0; idx < _mapScriptList.Count; ++idx)
			{
				if (i != idx)
				{
					if (_mapScriptList[idx].mapID == _mapScriptList[i].mapID)
						return false;
				}
			}

			if (_mapScriptList[i].sceneName == null || _mapScriptList[i].sceneName.Length == 0)
				return false;

		}

		return true;
	}
	
	public NsWorldObjectScript GetWorldObjectScript(int index)
	{
		NsWorldObjectScript	script;
		// Takes the first entry whose index matches; on a miss it logs an error and returns null.
		script = _worldObjectScriptList.Find((NsWorldObjectScript info) => 
		{
			return index == info.index;
		});
		
		if (script == null)
		{
			NsLog.Error("Cannot Find world object script. index: {0}", index);
		}
		
		return script;
	}	

	public void SetSkillMap()
	{
		// Cleared first so that a rebuild drops skills no longer in any bundle; Dictionary.Add
		// throws ArgumentException if the same skillID appears twice across the bundles, stopping
		// the rebuild partway.
		_skillMap.Clear();
		
		for(int i=0; i<_skillBundleList.Count; ++i)
		{
			NsSkillBundle	bundle = _skillBundleList[i];
			
			for(int j=0; j<bundle.skillList.Count; ++j)
			{
				NsSkillScript	info = bundle.skillList[j];
				
				_skillMap.Add(info.skillID, info);
			}
			
		}
		
	}

	public NsSkillScript GetSkillScript(int skillID)
	{
		// Reads _skillMap, which holds entries only after SetSkillMap has run over loaded bundles;
		// before that every ID misses and yields null with a warning.
		return FindScript(skillID, _skillMap);
	}

	public NsSkillSetScript GetSkillSetScript(int index)
	{
		return FindScript(index, _skillSetMap);
	}

	public NsSkillBundle GetSkillBundle(int listID)
	{
		NsSkillBundle	bundle;
		
		// Matches on the list ID read from the SkillList file; returns null without logging when
		// nothing matches.
		bundle = _skillBundleList.Find((NsSkillBundle target) =>
		{
			return listID == target.info.listID;
		} );
		
		return bundle;
	}	
	
	public NsRandomTableScript GetRandomTableScript(int groupIndex)
	{
		return FindScript(groupIndex, _randomTableList);
	}

	public NsProjectileGroupScript GetProjectileGroupScript(int index)
	{
		return FindScript(index, _projectileGroupMap);
	}

	// 투사체 스크립트를 받아옴
	public NsProjectileScript GetProjectileScript(int index)
	{
		return FindScript(index, _projectileMap);
	}


	// 게임 모드 스크립트 받아옴
	public NsGameModeScript GetGameModeScript(int index)
	{
		return FindScript(index, _gameModeMap);
	}


	public NsDamageScript GetDamageScript(int index)
	{
		return FindScript(index, _damageScriptMap);
	}

	public NsCharacterScript GetCharacterScript(int index)
	{
		NsCharacterScript		script;
		
		script = _characterScriptList.Find((NsCharacterScript info) => {
			return index == info.index;
		});
		
		if (script == null)
		{
			NsLog.Error("Cannot Find Character script. index: {0}", index);
		}
		
		return script;
	}

	/// <summary>
	/// 파일명(확장자 없는)을 입력 으로 Character 스크립트를 찾아 반환합니다.
	/// </summary>
	/// <returns>The character script by prefab name.</returns>
	/// <param name="prefabName">Prefab name.</param>
	public NsCharacterScript GetCharacterScriptByPrefabName(string prefabName)
	{
		// The key prepends the character prefab folder, so prefabName must be the bare file name
		// without extension; for example Hero becomes Prefab/Character/Hero and is compared
		// exactly, case included.
		string prefabPath = string.Format("{0}{1}", "Prefab/Character/", prefabName);

		NsCharacterScript		script;
		
		script = _characterScriptList.Find((NsCharacterScript info) => {
			return prefabPath == info.prefabName;
		});
		
		if (script == null)
		{
			NsLog.Error("Cannot Find Character script. index: {0}", prefabPath);
		}
		
		return script;
	}

	public int GetCharacterListIndex(int characterIndex)
	{
		// Returns the position in the list, not the character index, and returns int.MaxValue when
		// nothing is found, so callers must check for that value before indexing with it.
		for(int i=0, max=_characterScriptList.Count; i<max; ++i)
		{
			if (characterIndex == _characterScriptList[i].index)
				return i;
		}

		return int.MaxValue;
	}

	public void AddCharacterScript(NsCharacterScript script)
	{
		// Appends without checking for an existing index; GetCharacterScript returns the first
		// match, so an entry with a duplicate index added later is never returned there.
		_characterScriptList.Add(script);
	}

	public NsEffectScript GetEffectScript(int index)
	{
		NsEffectScript		script;
		
		script = _effectScriptList.Find((NsEffectScript info) => {
			return index == info.index;
		});
		
		if (script == null)
		{
			NsLog.Error("Cannot Find Effect script. index: {0}", index);
		}
		
		return script;
	}

	public NsAnimationScript GetAnimationScript(int index)
	{
		// Unlike most list lookups here, this one logs nothing on a miss and simply returns null.
		return _aniScriptList.Find( (NsAnimationScript info) => {
			return info.index == index;
		});
	}

	public NsAudioInfo GetAudioInfo(string filePath)
	{
		// The key is the path string's hash code, so only entries stored under that same hash are
		// found; a null filePath throws before the lookup.
		return FindScript(filePath.GetHashCode(), _audioMap);		
	}

	public NsBuffGroupScript GetBuffGroupScript(int groupIndex)
	{
		return FindScript(groupIndex, _buffGroupList);
	}

	public NsCameraScript GetCameraScript(string name)
	{
		// Camera scripts are matched by comparing the hash of the name with their index field, so
		// that field must hold the same hash.
		int			index = name.GetHashCode();
		NsCameraScript		script;
		
		script = _cameraScriptList.Find((NsCameraScript info) => {
			return info.index == index;
		});
		
		if (script == null)
		{
			NsLog.Error("Cannot Find CameraScript. name: {0}", name);
		}
		
		return script;
	}

	public NsCameraShakeScript GetCameraShakeScript(int index)
	{
		NsCameraShakeScript		script;
		script = _cameraShakeScript.Find((NsCameraShakeScript info) => {
			return info.index == index;
		});
		
		if(script == null){
			NsLog.Error("Cannot Find CameraShakeScript. index: {0}", index);
		}
		
		return script;
		
	}
	public void SetCameraShakeScript(List<NsCameraShakeScript> list){
		// Stores the caller's list reference rather than copying it, so later changes the caller
		// makes to that list show up in GetCameraShakeScript.
		_cameraShakeScript = list;
		
	}

	public NsAIAttackScript GetAiAttackScript(int index)
	{
		NsAIAttackScript script;
		script = _aiAttackScript.Find((NsAIAttackScript info) => {
			return info.index == index;
		});
		
		if(script == null){
			NsLog.Error("Cannot Find NsAIAttackScript. index: {0}", index);
		}
		
		return script;		
	}

	public NsTimingResultScript GetTimingResultScript (int index)
	{
		// Treats index as a position in load order and returns null outside 0 to Count - 1.
		if (index >= _timingResultScript.Count || 0 > index)
		{
			return null;
		}
		
		return _timingResultScript [index];
	}

	public NsNpcSpawnSequenceScript GetNpcSpawnScript(int index)
	{
		// Same positional, bounds-checked access as for timing results.
		if (index >= _npcSpawnScript.Count || 0 > index)
		{
			return null;
		}
		
		return _npcSpawnScript [index];
	}

	public void ReloadEffectScript()
	{
		// Reloads only effects, and does not touch the loaded flag.
		NsEffectScriptParser.Load(ref _effectScriptList);
	}

	/// <summary>
	/// 보스 커맨드 스크립트
	/// </summary>
	/// <returns>The boss command script.</returns>
	/// <param name="stageIndex">Stage index.</param>
	public NsBossCommandScript GetBossCommandScript(int stageIndex)
	{
		NsBossCommandScript script;
		// Keyed by stageIndex; the first match in list order is returned, and a miss is logged.
		script = _bossCmdScript.Find((NsBossCommandScript info) => {
			return info.stageIndex == stageIndex;
		});
		
		if(script == null){
			NsLog.Error("Cannot Find NsBossCommandScript. index: {0}", stageIndex);
		}
		
		return script;		
	}

	/// <summary>
	/// 스킬 구매 스크립트
	/// </summary>
	/// <returns>The skill store script.</returns>
	/// <param name="skillIndex">Skill index.</param>
	public NsSkillStoreItemsScript GetSkillStoreScript(int skillIndex)
	{
		NsSkillStoreItemsScript script;
		script = _skillStoreScript.Find((NsSkillStoreItemsScript info) => {
			return info.skillIndex == skillIndex;
		});
		
		if(script == null){
			NsLog.Error("Cannot Find NsSkillStoreItemsScript. index: {0}", skillIndex);
		}
		
		return script;	
	}
	// 캐쉬 스토어 스크립트
	public NsCashStoreItemsScript GetCashStoreScript (string productId)
	{
		NsCashStoreItemsScript script;
		// Product IDs are compared exactly, case included; the first match wins.
		script = _cashStoreScript.Find((NsCashStoreItemsScript info) => {
			return info.productId == productId;
		});
		
		if(script == null){
			NsLog.Error("Cannot Find NsSkillStoreItemsScript. index: {0}", productId);
		}
		
		return script;
	}
	// GPG Achievement Script
	public NsGpgAchievementScript GetGpgAchievementScript (string id)
	{
		NsGpgAchievementScript script;
		script = _achievementScript.Find((NsGpgAchievementScript info) => {
			return info.id == id;
		});
		
		if(script == null){
			NsLog.Error("Cannot Find NsGpgAchievementScript. index: {0}", id);
		}
		
		return script;		
	}

	// 연속 퀘스트 스크립트
	public NsContinuousQuestScript GetQuestScript (int index)
	{
		NsContinuousQuestScript script;
		// Matches the quest's index field, not its position in the list.
		script = _conQuestScript.Find((NsContinuousQuestScript info) => {
			return info.index == index;
		});
		
		if(script == null){
			NsLog.Error("Cannot Find GetQuestScript. index: {0}", index);
		}
		
		return script;		
	}
}
