/// <summary>
/// Shared game-wide definitions: enums for animations, states, collision, buffs, input, UI and
/// store, two pooling interfaces and an attack-state struct. Several enums put None at -1 so the
/// first real member is 0 and a trailing MaxType or MaxNum equals the member count, as
/// ColliderShape's Box 0, Sphere 1, Pie 2 and MaxType 3. KeyDefine and GameObjectStateMaskable are
/// flag enums whose members are single bits combined with |.
/// </summary>
public enum ActionAfterTiming
{
	Attack,
	Evade,
	Defense,
	OpportunityAttack,
}

/// <summary>
/// Values run from attaching 0 through Attack 3 to Attack10 12 and NoticeAttack 13 to
/// NoticeAttack10 22; inserting a member shifts every later value.
/// </summary>
public enum AnimationIndex
{
	None = -1,

	attaching,
	drop,
	picked,
	Attack,
	Attack2,
	Attack3,
	Attack4,
	Attack5,
	Attack6,
	Attack7,
	Attack8,
	Attack9,
	Attack10,
	NoticeAttack,
	NoticeAttack2,
	NoticeAttack3,
	NoticeAttack4,
	NoticeAttack5,
	NoticeAttack6,
	NoticeAttack7,
	NoticeAttack8,
	NoticeAttack9,
	NoticeAttack10,
	Hit,
	Find,
	Die,
	Idle,
	Idle2,
	Run,
	Run2,
	Walk,
	Dash,
	Defend,
	DefendBounce,
	Evade,
	Angry,
	Spawn,
	Charge,
	Skill,
	Skill2,
	BackWalk,
}

public enum AnimationTag
{
	None = -1,

	aniEnd,
	queuedAniEnd,
	attack,
	attack_start,
	attack_end,
	shot,
	dummy_shot,
	effect,
	effect_end,
	sfx,
	cut,
	visible_node,
	teleport,
	speedcontroll_start,
	speedcontroll_end,
	XweaponTrail_start,
	XweaponTrail_end,
	TimingEasyBegin,
	attack_defendonly,
}

public enum BuffTargetObject
{
	None = -1,

	PC,
	NPC,
	PCAndNPC,
}

public enum BuffTargetTeam
{
	None = -1,

	Enemy,
	Me,
	MyTeam,
	EnemyAll,
	MyTeamAll,
}

public enum BuffType
{
	None = -1,

	Transform,
	Stun,
	ChangeStatus,
	DisableCollision,
	Invincible,
	Damage,
	Stealth,
	LifePoint,
	AttackSpeed,
}

public enum CameraControllType
{
	FollowTarget,
	SceneView,

	MaxType,
}

public enum CashStoreType
{
	Jewel,
	JewelToPlayPower,
	JewelToGameMoney,
	AdToPlayPower,
	AdToGameMoney,
	RemoveBannerAd,

	MaxNum,
}

public enum CharacterType
{
	None = -1,

	Player,
	Npc,
	Tower,
}

public enum ColliderShape
{
	None = -1,

	Box,
	Sphere,
	Pie,

	MaxType,
}

public enum ColliderType
{
	None = -1,

	Trigger,
	Wall,
}

/// <summary>
/// Starts at 1, so the default value 0 matches no member.
/// </summary>
public enum CollilsionState
{
	OnEnter = 1,
	OnLeave = 2,
	OnStay = 3,
}

public enum ColorType
{
	normal,
	attack,
	trigger,
	Wall,
}

public enum ContinuousQuestType
{
	QuestPlay,
	QuestCombo,
	QuestCrazyCombo,
	QuestOppAttack,
	QuestAllKillInFever,
	QuestSuccessBossCommand,
	QuestScore,
	QuestNumFeverInStage,
	QuestContinue,
	QuestFeverWithCrazy,
	QuestClearCurrentStage,
	QuestKillMonsters,

	/// <summary>
	/// None comes last here, as 12, so default(ContinuousQuestType) is QuestPlay rather than None.
	/// </summary>
	None,
}

public enum DislogBoxType
{
	OneButton,
	TwoButton,
	NoButton,
}

public enum DrawColliderShape
{
	CapsuleCollider,
	BoxCollider,
	SphereCollider,
	CharacterCollider,
	FanShapeCollider,
}

public enum EffectType
{
	Mesh,
	Particle,
	Trail,
}

public enum GameObjectState
{
	NONE,
	IDLE,
	MOVE,
	ATTACK,
	DEAD,
	RESPAWN,
	STUN,
	DROP,
	ATTACHING,
	PUT_DOWN,
	DAMAGED,
	DEFENSE,
	DEFENSEBOUNCE,
	NOTICEATTACK,
	EVADE,
	RETREAT,
	TAUNT,
}

/// <summary>
/// Each bit is 1 shifted by one less than the same-named GameObjectState value: IDLE 1 gives 1,
/// ATTACK 3 gives 4, ATTACHING 8 gives 128; states after ATTACHING have no bit.
/// </summary>
[System.Flags]
public enum GameObjectStateMaskable
{
	IDLE		= 1,
	MOVE		= 2,
	ATTACK		= 4,
	DEAD		= 8,
	RESPAWN		= 16,
	STUN		= 32,
	DROP		= 64,
	ATTACHING	= 128,
}

public enum GameObjectType
{
	None = -1,

	Character,
	NPC,
	WorldObject,
	Projectile,
	Collider,
}

public enum GameRule
{
	INDIVIDUAL,
	TEAM_MATCH,
	POINT_RULE,
	FLAG_RULE,
	MARBLE_RULE,
	LIFE_RULE,

	MAX_RULE,
}

public enum GameStatusType
{
	IsPlayedTutorial,
	IsAllCleared,
	IsBannerRemoved,
	BestClearedStage,
	IsRewardedFbPosting,

	MaxNum,
}

public enum GpgAchievementType
{
	CrazyCombo,
	OppAttack,
	Combo,
	FeverMode,
	StageClear,
	GameOver,

	MaxNum,
}

public enum IDPoolType
{
	Player,
	Npc,
	WorldObject,
	EventCollider,

	MaxType,
}

/// <summary>
/// Differs from IPoolObject only in initialization: Initialize receives an object argument, where
/// InitializeOnAwake takes none.
/// </summary>
public interface IExPoolObject
{
	void Initialize(object data);
	void Destroy();
	void Deactive();
}

public interface IPoolObject
{
	void InitializeOnAwake();
	void Destroy();
	void Deactive();
}

/// <summary>
/// Easing curves come in In, Out, InOut triples after Linear 0: Quad 1 to 3, Cubic 4 to 6, and so
/// on up to Circ 19 to 21.
/// </summary>
public enum InterpolationType
{
	None = -1,

	Linear,
	EaseInQuad,
	EaseOutQuad,
	EaseInOutQuad,
	EaseInCubic,
	EaseOutCubic,
	EaseInOutCubic,
	EaseInQuart,
	EaseOutQuart,
	EaseInOutQuart,
	EaseInQuint,
	EaseOutQuint,
	EaseInOutQuint,
	EaseInSine,
	EaseOutSine,
	EaseInOutSine,
	EaseInExpo,
	EaseOutExpo,
	EaseInOutExpo,
	EaseInCirc,
	EaseOutCirc,
	EaseInOutCirc,
}

/// <summary>
/// Backed by uint with one bit per input, so keys combine with |: KD_KEY_LEFT | KD_KEY_ATTACK is
/// 17, and KD_NONE 0 means no input.
/// </summary>
[System.Flags]
public enum KeyDefine : uint
{
	KD_NONE				= 0,
	KD_KEY_LEFT			= 1,
	KD_KEY_RIGHT		= 2,
	KD_KEY_UP			= 4,
	KD_KEY_DOWN			= 8,
	KD_KEY_ATTACK		= 16,
	KD_KEY_SKILL0		= 32,
	KD_KEY_SKILL1		= 64,
	KD_KEY_SPECIAL		= 128,
	KD_KEY_SUBSKILL0	= 256,
	KD_KEY_SUBSKILL1	= 512,
	KD_PLAYER_SKILL0	= 1024,
	KD_MOUSE_LBUTTON	= 2048,
	KD_MOUSE_RBUTTON	= 4096,
	KD_DIR_MOVE			= 8192,
	KD_PUT_DOWN			= 16384,
}

public enum KeyState
{
	Pressed,
	Release,
}

public enum LocalPushType
{
	NotifyPlayPowerFull	= 5,
	RewardJewel			= 10,
	NotifyCoupon		= 11,
}

public enum MapObjectType
{
	None = -1,

	Player,
	Npc,
	WorldObject,
	EventBox,
	EventSphere,
	Wall,
	VisibleWall,
	SimpleGround,
	VisibleEventBox,

	MaxType,
}

/// <summary>
/// A value type, so assigning it copies both the skill id and the slot.
/// </summary>
public struct NsAttackStateInfo
{
	public int skillID;
	public SkillSlot slotIndex;
}
