using UnityEngine;

public static class NsDefine	// 정의,정의하다
{
    // base xml default encoding
    public const string XmlIncoding = "UTF-8";

    // data frame
    public static int	TargetFrame		    = 60;
    /// <summary>
    /// About 1/60 of a second, the same as TargetFrame.
    /// </summary>
    public static float FrameTime           = 0.016f;

    // Gravity 
    public static Vector3 DefaultGravity    = Vector3.zero;     // 원래 일반적인 중력값 상황에서 사용, default = 0  
    /// <summary>
    /// Earth gravity in metres per second squared, pointing down the Y axis.
    /// </summary>
    public static Vector3 ForceGravity      = new Vector3(0.0f, -9.81f, 0.0f);  // 강제 중력 사용을 위한  값;

    // yRotation
    public static Quaternion LeftBaseYRotation	    = Quaternion.LookRotation(Vector3.right	, Vector3.up);
    public static Quaternion RightBaseYRotation	    = Quaternion.LookRotation(Vector3.left	, Vector3.up);

    /// <summary>
    /// Both values turn 180 degrees about Y and differ only in sign.
    /// </summary>
    public static Quaternion LeftToCameraYRotation	= new Quaternion(0.0f, -1.0f, 0.0f, 0.0f);
    public static Quaternion RightToCameraYRotation = new Quaternion(0.0f,  1.0f, 0.0f, 0.0f);

    // camera shake
    public static float GlobalStiffTime		= 0.5f;
    /// <summary>
    /// A time scale of 0 freezes game time while the shake runs.
    /// </summary>
    public static float GlobalStiffTimeScale  = 0f;

	// scene time scale
	public const float DeadBossStiffTimeScale = 0.2f;
	public const float DeadBossStiffTime = 3.0f;

    public const string SceneScriptGameObjectName = "PlaySceneScript";

    // 화면 페이드 인 아웃 효과 시간.
    public const float GlobalFadeEffectTime  = 0.5f;

    // 현재 Player의 공격대상이 없거나 예약한 적이 없을때, 스폰되는 NPC의 초당 Player쪽으로 뛰어오는 속도, 현재는 거리 1당 1초라고 보면 된다.
    public const float WaitForNpcTime       = 0.5f;
    

    // 연출, 관련 순찰지별 시간
    public static Color CrazyComboScreenTextureColor    = new Color(1.0f, 1.0f, 1.0f, 0.7f);
    public static Color BossAppearTextureColor          = new Color(1.0f, 0.0f, 0.0f, 0.4f);
    public const float CrazyComboScreenTextureTime      = 0.3f;         // 0.3초 보여준다
    public const float BossAppearTextureTime            = 1.0f;

    // FEVER 게이지 최대
    public const uint FeverMax = 100;

    // XXX - 몬스터 끝에서 Z위치에 몇미터 지점 이후가 공격 지점인지
    public const float StrdDistanceToEnemy      = 10.0f;
    /// <summary>
    /// Lets code compare squared distances and skip the square root: 10 * 10 = 100.
    /// </summary>
    public const float SqrStrdDistanceToEnemy   = StrdDistanceToEnemy * StrdDistanceToEnemy;

    // 카메라의 Player 기준 X 보정 값
    public const float CameraPlayerXCorrection = -7.0f;
    public const bool UseAutoCameraCloseUp = true;

    // FEVER 늦게 나오는 Npc 몇초후에 자살할껀지
    public const float FeverNpcSuicideTime = 2.5f;

    // Fever 상황에서 Npc Clear시 3.5초 후에 Player에게 공격, 
    public const float FeverWaitForNpcClear = 3.5f;


    // XXX - FEVER에서 Rim Light 연출
    // CrazyTiming일때는 RimColor does not modify로 들어가서 이쪽 값에 영향 x 기획의도에 맞춰 알아서 토글해줘야함
    public static Color RimColorTiminig     = Color.yellow;
    public static Color RimColorCrazyTiming = Color.red;
    public const float RimPowerTiming = 5.0f;

    // FEVER 상황에서 사용할 Skill Define
    public const SkillSlot FeverAttack1 = SkillSlot.Skill2;
    public const SkillSlot FeverAttack2 = SkillSlot.Skill3;

    // FEVER 상황에서 NPC가 달려오는 Initial Position, World Coordinate
    public static Vector3 NpcInitialPosition        = Vector3.zero;
    public static Vector3 NpcInitialPositionInFever = Vector3.zero;

    // 관리 UI
    public const string BaseUIRootName = "UI Root";                 // 기본 UI Root
    /// <summary>
    /// Drawn above the other UI on the same layer.
    /// </summary>
    public const int ScreenUIDepth = 100;                           // layer = UI로 될 애들중에 얘는 다른 UI위에 따로 그려줄 연출 UI

    // 해상도에 따른 UI 스케일
    public static float scaleUIByResolution = 1.0f;

    // 카메라 깊이, 한곳에서만 관리합시다.
    public const int ScreenUICameraDepth    = 0;
    /// <summary>
    /// -1 is below the screen UI camera at 0, so the base camera draws first.
    /// </summary>
    public const int BaseCameraDepth        = (-1);

    // 스텟 업그레이드를 했을 때 뜨는 스테이터스 UI 이펙터의 지속시간.
    public const float StatusInovkeUIEffectTime = 0.3f;

    // 보스 패턴을 판정하는 때 스킬 숫자의 갯수.
    public const int NumBossCommandJudge = 5;

	// 스킬 이펙트의 기본 적용 아이콘 이름.
	public const string DefaultIconName = "icon_attack";

    // 스태미나 시스템
    public const int RechargeTimePlayPower = 600;
    public const int NumMaxAutoChargePlayPower = 10;

    /// <summary>
    /// {0} takes the bonus percent for string.Format; the brackets are text colour tags.
    /// </summary>
    public const string CashStoreItemBonusString = " [c][FF00B8FF]( +{0}% Bonus! )[-][/c]";

    // 퀄리티 설정
    public const int QualityHigh = 2;
    public const int QualityLow = 0;

    // 난이도 최대 값
    public const int MaxEnemyDifficultyLevel = 5;

    // 최대 연속 난이도 퀘스트
    public const int MaxDifficultyContinuousQuest = 3;

    // 리더보드 유저들을 모으는 최대 숫자.
    public const int MaxNumRequestLeaderboardUser = 50;

}
