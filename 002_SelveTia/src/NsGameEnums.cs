// Effect table indexes launched by the client itself.
public enum NsClientEffectType
{
    PickSuccess,
    PlayCrazythAbsorb,
}

public enum NsMaintainResourceType
{
    TimingEffect,
    GuiAtlas,
    DissolveTexture,
    DissolveMaterial,
}

public enum NsPostEffectType
{
    GrayScale,
    MotionBlur,
}

public enum NsShakeDir
{
    UP,
    RIGHT,
    TARGET,
}

public enum NsSkillAreaType
{
    None = -1,

    Arrow,
    Circle,

    Number,
}

public enum NsStealthType
{
    Opaque,
    Translucence,
    Transparent,
}

// Order of NsProjectileControllFactory's array; FollowTarget has no entry there.
public enum ProjectileControllType
{
    None = -1,

    ToRange,
    Point,
    Boomerang,
    PointAfterEffect,
    FollowTarget,

    MAX,
}

public enum ProjectileWallCollideType
{
    None = -1,

    Blocked,
}

public enum QuestRewardType
{
    Coin,
    Jewel,
    PlayPower,
}

public enum RankSceneTab
{
    AllRank,
    FacebookRank,
}

public enum RepeatedSpawnType
{
}

public enum RespawnType
{
    NoRespawn,
}

// Names of the tooltip elements under each rule of the game mode table.
public enum RuleToolTipInfo
{
}

// The default value means no scene; MaxScene sizes NsSceneManager's array.
public enum SceneType
{
    EmptyScene,
    MainScene,
    LoginScene,
    LoadingScene,
    IntroScene,
    WaitRoomScene,
    PlayScene,
    ResultScene,
    LobbyScene,
    RankScene,
    LogoScene,

    MaxScene,
    None,
}

public enum SkillActionType
{
    None = -1,

    ActiveSkill,
    ActiveBuff,
}

public enum SkillAnimationNode
{
    Enter,
    Ing,
    Exit,

    Max,
}

public enum SkillEventType
{
    None,
    Use,
    Hit,
    BeHit,
    EndAnimation,
    ComboInput,

    Max,
}

// Skill set columns: 0 ATTACK, 1-4 SKILL0-3, 5-9 SPECIAL0-4, 10 PLAYER_SKILL0.
public enum SkillSlot
{
    None = -1,

    Attack,
    Skill0,
    Skill1,
    Skill2,
    Skill3,
    Special0,

    MaxSkillSlot = 10,
    MaxAllSkillSlot,
}

public enum SpawnType
{
    Start,
}

public enum StatusType
{
    HP,
    SPEED,
    SPEED_RUN,
    ATTACK,
    DEFENCE,
    EVADE_RATE,
    OPPORTUNITYATTACK_RATE,
    MONEYADD_RATE,
    FEVERTIME,
    CRAZYCOMBO_TIME,

    MaxType,
}

// Indexes NsMyInfo.statusLevels, in the order of the playerStatus columns.
public enum StatusUpgradeType
{
    Evade,
    OpportunityAttack,
    Hp,
    Money,
    FeverTime,
    CrazyComboTime,

    MaxNum,
}

public enum TargetTeam
{
    All,
}

public enum TeamType
{
    None,
    Neutral,
    Blue,
    Red,
}

public enum TimingResult
{
    None,
    Success,
    TooEarly,
    TooLate,
}

public enum TriggerActionTargetType
{
    TriggerOwner,
    CollidedObjects,
}

public enum TriggerActionType
{
    None,
    Animation,
    TriggerSpawn,
    Stealth,
    Buff,
    AddPoint,
}

public enum TriggerType
{
    None,
    Time,
    Collision,
}

// Saved as an int in GameStatusType.IsPlayedTutorial.
public enum TutorialStep
{
    None,
    Basic1,
    Basic2,
    FeverMode,
    BossCommand,
    End,
}

// Paged by ++/--, so the values follow the page numbers.
public enum TutorialUIPage
{
    Page0_Basic,
    Page1_Fail,
    Page2_Timing,
    Page3_Crazy,
    Page4_Fever,
    Page5_Boss,
    Page6_Quest,
}

public enum UIMsg
{
}

public enum UIsceneType
{
    PlayUIScene,
}

public enum WorldObjectType
{
    None = -1,
}
