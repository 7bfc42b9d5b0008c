/*
 * Holds string paths for assets and data scripts: project-relative Assets roots, folders relative
 * to the Resources folder, and script files without extensions. The helpers join these into full
 * asset paths or derive per-scene and per-prefab file names. They only concatenate strings,
 * checking nothing and adding no separators, so folder constants carry their own trailing slash.
 */
using UnityEngine;

public static class NsPath
{
	#region 폴더
	/// <summary>
	/// Project-relative roots; the Get*FullPath helpers prepend Resources to a path relative to it.
	/// </summary>
	public const string     Resources               = "Assets/Resources/";
    public const string     Scene                   = "Assets/Scenes/";

	/// <summary>
	/// Script folders relative to Resources; ScriptFull is the same folder with the prefix, equal
	/// to Resources + Script.
	/// </summary>
	public const string     Script                  = "ScriptEncrypted/";
	public const string     ScriptFull              = "Assets/Resources/ScriptEncrypted/";
	public const string     ScriptMap               = "ScriptEncrypted/Map/";
	public const string     ScriptSkill             = "ScriptEncrypted/Skill/";
	public const string     ScriptAnimation         = "ScriptEncrypted/Animation/";
	public const string     ScriptCamera            = "ScriptEncrypted/Camera/";
    public const string     ScriptGameMode          = "ScriptEncrypted/GameMode/";

    public const string     Materials               = "Materials/";

    /// <summary>
    /// These match NsBundleInfo source paths plus a trailing slash, so a path such as PrefabEffect
    /// + "Hit" contains "Prefab/Effect" and FindBundleByPath resolves it to that bundle.
    /// </summary>
    public const string     PrefabUI                = "Prefab/UI/";
    public const string     PrefabCharacter         = "Prefab/Character/";
    public const string     PrefabWorldObject       = "Prefab/WorldObject/";
    public const string     PrefabProjectile        = "Prefab/Projectile/";
    public const string     PrefabEffect            = "Prefab/Effect/";
    public const string     PrefabMapTool           = "Prefab/Tool/MapTool/";
    public const string     PrefabCollider          = "Prefab/Collider/";
    public const string     PrefabEtc               = "Prefab/Etc/";
    public const string     PrefabAI                = "Prefab/AiLogic/";

    public const string     Texture                 = "Texture/";
    public const string     TextureUI               = "Texture/UI/";

	public const string     Shader                  = "Shader/";
    public const string     ShaderImageEffect       = "Shader/ImageEffect/";

	/// <summary>
	/// Sound/ likewise contains the Sound bundle's source path; Bgm/ is a bare segment with no
	/// Sound/ prefix.
	/// </summary>
	public const string     Sound                   = "Sound/";
	public const string     Bgm                     = "Bgm/";
	#endregion


	/// <summary>
	/// Named without extension; GetXmlFullPath(CharacterScript) gives
	/// "Assets/Resources/ScriptEncrypted/GameObject/CharacterScript.xml".
	/// </summary>
	public const string     CharacterScript         = "ScriptEncrypted/GameObject/CharacterScript";
	public const string     WorldObjectScript       = "ScriptEncrypted/GameObject/WorldObjectScript";
	public const string     ProjectileScript        = "ScriptEncrypted/GameObject/Projectile";
	public const string     ProjectileGroupScript   = "ScriptEncrypted/GameObject/ProjectileGroup";

	public const string     MapListScript           = "ScriptEncrypted/Map/mapList";
	public const string     SkillListScript         = "ScriptEncrypted/Skill/SkillList";
	public const string     SkillSetScript          = "ScriptEncrypted/Skill/SkillSetScript";
	public const string     AudioScript             = "ScriptEncrypted/Audio";
    public const string     EffectScript            = "ScriptEncrypted/Effect/EffectScript";
	public const string     AnimationListScript     = "ScriptEncrypted/Animation/AnimationListInfo";
	public const string     CameraScript            = "ScriptEncrypted/Camera/CameraScript";
	public const string     CameraListScript        = "ScriptEncrypted/Camera/CameraList";
	public const string     CameraShakeScript       = "ScriptEncrypted/Camera/CameraShakeScript";
    public const string     GameModeScript          = "ScriptEncrypted/GameMode/GameModeScript";
    
	public const string     AIScript                = "ScriptEncrypted/AI/AIScript";
    public const string     TextScript              = "ScriptEncrypted/Lang/TextScript";
    /// <summary>
    /// These two lie under "Script/", outside the ScriptEncrypted tree the other scripts use.
    /// </summary>
    public const string     LocalizationScript      = "Script/Lang/Localization";
    public const string     SLangScript             = "Script/Lang/SlangId";
    public const string     BuffScript              = "ScriptEncrypted/Buff";
	public const string     InGameSettingScript     = "ScriptEncrypted/InGameSetting";				// 게임 설정을 모아놓은 스크립트
	public const string     DamageScript            = "ScriptEncrypted/Damage";

	public const string     RandomTableScript       = "ScriptEncrypted/RandomTable";				// 확률 관련 테이블을 모아놓은 스크립트
	public const string     ItemDropTableScript     = "ScriptEncrypted/ItemDropTable";				// 아이템 드롭 테이블
	public const string     NpcSpawnSquenceScript   = "ScriptEncrypted/NpcSpawnSequence";			// NPC 스폰 시퀀스
	public const string     AIAttackScript          = "ScriptEncrypted/AI/AIAttack";				// AI Attack상황에서 사용할 관련스크립트 (ex - 파워 차지 횟수)

    public const string     TimingResultScript      = "ScriptEncrypted/TimingResult";				// 타이밍 판정 스크립트 
    public const string     PlayerStatusScript      = "ScriptEncrypted/playerStatus";

    public const string     BossCommandScript = "ScriptEncrypted/BossCommand";						// Boss 커맨드?

    // 스토어 데이터
    public const string UpgradeStoreItemsScript = "ScriptEncrypted/UpgradeStoreItems";
    public const string SkillStoreItemsScript   = "ScriptEncrypted/SkillStoreItems";
    public const string CashStoreItemsScript    = "ScriptEncrypted/CashStoreItems";

    // Gpg Achievement 스크립트 경로.
    public const string GpgAchievementScript    = "ScriptEncrypted/GpgAchievement";

    public const string ContinuousQuestScript   = "ScriptEncrypted/ContinuousQuestScript";

    /// <summary>
    /// GetFullPath("Sound/") gives "Assets/Resources/Sound/"; a path with a leading slash would
    /// yield a double slash.
    /// </summary>
    public static string GetFullPath(string path)
	{
		return Resources + path;
	}

	public static string GetXmlFullPath(string filePath)
	{
		return Resources + filePath + ".xml";
	}

	/// <summary>
	/// GetPrefabFullPath(PrefabUI + "Menu") gives "Assets/Resources/Prefab/UI/Menu.prefab".
	/// </summary>
	public static string GetPrefabFullPath(string filePath)
	{
		return Resources + filePath + ".prefab";
	}

	/// <summary>
	/// Derived names carry no folder or extension: "Stage1" gives "Stage1_data", and
	/// GetCameraFileName gives "Stage1_Camera".
	/// </summary>
	public static string GetMapFileName(string sceneName)
	{
		return sceneName + "_data";
	}

	public static string GetAnimationFileName(string prefabName)
	{
		return prefabName + "_AniInfo";
	}

	public static string GetCameraFileName(string sceneName)
	{
		return sceneName + "_Camera";
	}

    /// <summary>
    /// Scenes sit in a Core subfolder: "Title" gives "Assets/Scenes/Core/Title.unity".
    /// </summary>
    public static string GetSceneFullPath(string sceneName)
    {
        return Scene + "Core/" + sceneName + ".unity";
    }
}
