/*
 * Holds in-game tuning values that Load reads from the encrypted InGameSetting XML. Camera shake,
 * stealth, positions, hit stop, ragdoll forces and the crazy-combo border are plain public fields.
 * Scoring, money, continue, HP and similar values are kept only as byte arrays returned by
 * NsSecurity.EncryptDESMemory. Each property for those runs its array through Decrypt on every
 * read, so Load must run before any property is used.
 */
using UnityEngine;
using System.Xml;

public class NsPlayConstant : NsSingletonManaged<NsPlayConstant>
{
    //카메라 흔들림
    public float damageShakeDistance;
    public float damageShakeVelocity;
    public float damageShakeTime;

    public float stealthTransparent;    //은신시에 몇 %로 보일지.
    //스테이지 픽스를 위한 기준좌표.
    public float standardPosZ;

    //스테이지 준비 연출을 위한 좌표.
    public float npcInitialPosXFromPlayer;  //일반
    public float npcInitialPosXFromPlayerInFever;   //피버타임

    public float globalHitStiffTime;    //전역적으로 적용되는 히트스톱 딜레이 시간 
    public float globalHitStiffTimeScale;   //전역적으로 적용되는 히트스톱 타임 스케일 값

    //플레이어 적 사망모션
    public Vector3 npcRagdollForceRight;
    public Vector3 npcRagdollForceUp;
    public Vector3 npcRagdollForceDown;
    public Vector3 npcRagdollForceCrazy;

    //크레이지 콤보시에 나오는 붉은 테두리
    public float crazyCameraEffectLength;   //테두리 두께
    public float crazyCameraEffectTime;     //테두리 증감 시간

    /// <summary>
    /// Load never sets this field; it stays false unless other code changes it.
    /// </summary>
    public bool isSkipPlayStageIntro = false;

    // encrypted property
    private byte[] _ClientVersion;
    /// <summary>
    /// Each byte array backs the public property of the same name without the underscore. All stay
    /// null until Load assigns them.
    /// </summary>
    private byte[] _MaxHP;
    private byte[] _FeverComboScore;
    private byte[] _MoneyPerNormalNpc;
    private byte[] _MoneyPerBossNpc;
    private byte[] _ScorePerNormalNpc;
    private byte[] _ScorePerBossNpc;
    private byte[] _BaseCrazyComboMultiplier;
    private byte[] _AddCrazyComboMultiplier;
    private byte[] _UnitAddCrazyComboMultiplier;
    private byte[] _ScoreMultiplyInFeverMode;
    private byte[] _ScoreMultiplyByNormalCombo;
    private byte[] _NumMaxContinue;
    private byte[] _CoinPriceContinue;
    private byte[] _NumUsePlayPowerAtOnce;
    private byte[] _AdRewardRefreshTime;
    private byte[] _LocalPushRewardJewel;
    private byte[] _BossCommandSuccessScore;
    private byte[] _CrazyComboMultiplyTable;
    private byte[] _StageClearScore;
    private byte[] _MinCostJumpStage;


    /// <summary>
    /// These properties keep no decrypted value in a field. Every access calls Decrypt again on the
    /// stored bytes.
    /// </summary>
    public int ClientVersion
    {
        get { return Decrypt<int>(_ClientVersion); }
    }

    public float MaxHP
    {
        get { return Decrypt<float>(_MaxHP); }
    }

    public int FeverComboScore
    {
        get { return Decrypt<int>(_FeverComboScore); }
    }

    //한마리 잡을 때 소지골드 %
    public float MoneyPerNormalNpc
    {
        get { return Decrypt<float>(_MoneyPerNormalNpc); }
    }

    public float MoneyPerBossNpc
    {
        get { return Decrypt<float>(_MoneyPerBossNpc); }
    }

    //기본 몬스터 한 마리 잡을 때의 점수 
    public float ScorePerNormalNpc
    {
        get { return Decrypt<float>(_ScorePerNormalNpc); }
    }

    public float ScorePerBossNpc
    {
        get { return Decrypt<float>(_ScorePerBossNpc); }
    }

    //크레이지 콤보 배율 계산
    public float BaseCrazyComboMultiplier
    {
        get { return Decrypt<float>(_BaseCrazyComboMultiplier); }
    }

    public float AddCrazyComboMultiplier
    {
        get { return Decrypt<float>(_AddCrazyComboMultiplier); }
    }

    /// <summary>
    /// Load stores this one through NsStringUtil.ToUInt, and the property reads it back as uint.
    /// The two must agree for the cast in Decrypt to succeed.
    /// </summary>
    public uint UnitAddCrazyComboMultiplier
    {
        get { return Decrypt<uint>(_UnitAddCrazyComboMultiplier); }
    }

    //피버타임 배율 계산
    public float ScoreMultiplyInFeverMode
    {
        get { return Decrypt<float>(_ScoreMultiplyInFeverMode); }
    }

    public float ScoreMultiplyByNormalCombo
    {
        get { return Decrypt<float>(_ScoreMultiplyByNormalCombo); }
    }

    //컨티뉴 정보
    public int NumMaxContinue
    {
        get { return Decrypt<int>(_NumMaxContinue); }
    }

    public int CoinPriceContinue
    {
        get { return Decrypt<int>(_CoinPriceContinue); }
    }

    //플레이파워를 동시쓰기 할 수 있는 플레이파워 갯수 
    public int NumUsePlayPowerAtOnce
    {
        get { return Decrypt<int>(_NumUsePlayPowerAtOnce); }
    }

    //광고 초 단위로 리프레시 하는 값
    public int AdRewardRefreshTime
    {
        get { return Decrypt<int>(_AdRewardRefreshTime); }
    }

    public int LocalPushRewardJewel
    {
        get { return Decrypt<int>(_LocalPushRewardJewel); }
    }

    public int BossCommandSuccessScore
    {
        get { return Decrypt<int>(_BossCommandSuccessScore); }
    }

    public int[] CrazyComboMultiplyTable
    {
        get { return Decrypt<int[]>(_CrazyComboMultiplyTable); }
    }

    public int StageClearScore
    {
        get { return Decrypt<int>(_StageClearScore); }
    }

    public int MinCostJumpStage
    {
        get { return Decrypt<int>(_MinCostJumpStage); }
    }

    /// <summary>
    /// Casts the object returned by DecryptDESMemory to T. For a value type this is an unboxing
    /// cast, which succeeds only when the boxed value is exactly T, so Decrypt&lt;float&gt; on a
    /// value stored as int throws InvalidCastException.
    /// </summary>
    T Decrypt<T>(byte[] target)
    {
        return (T)NsSecurity.DecryptDESMemory(target);
    }

    public void Load()
    {
        //스크립트 로드
        XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/InGameSetting");
        XmlElement root = doc.DocumentElement;

        // Only the first INFO element under the root is read; every setting below is a child
        // element of it, looked up by name.
        XmlNode node = root.SelectSingleNode("INFO");

        //카메라 흔들림
        damageShakeDistance = NsStringUtil.ToFloat(node["DAMAGESHAKE_DISTANCE"].InnerText);
        damageShakeVelocity = NsStringUtil.ToFloat(node["DAMAGESHAKE_VELOCITY"].InnerText);
        damageShakeTime = NsStringUtil.ToFloat(node["DAMAGESHAKE_TIME"].InnerText);

        stealthTransparent = NsStringUtil.ToFloat(node["STEALTH_TRANSPARENT"].InnerText);
        standardPosZ = NsStringUtil.ToFloat(node["STANDARD_Z_POSITION"].InnerText);

        //NPC 초기 생성 정보
        npcInitialPosXFromPlayer = NsStringUtil.ToFloat(node["NPC_INITIAL_POS_X_FROM_PLAYER"].InnerText);
        npcInitialPosXFromPlayerInFever = NsStringUtil.ToFloat(node["NPC_INITIAL_POS_X_FROM_PLAYER_IN_FEVER"].InnerText);

        //히트스톱 관련
        globalHitStiffTime = NsStringUtil.ToFloat(node["GLOBAL_HIT_STIFF_TIME"].InnerText);
        globalHitStiffTimeScale = NsStringUtil.ToFloat(node["GLOBAL_HIT_STIFF_TIME_SCALE"].InnerText);

        //Ragdoll Force(NPC Dead Animation)
        npcRagdollForceRight = NsStringUtil.ToVector3(node["NPC_DEAD_RAGDOLL_FORCE_RIGHT"].InnerText);
        npcRagdollForceUp = NsStringUtil.ToVector3(node["NPC_DEAD_RAGDOLL_FORCE_UP"].InnerText);
        npcRagdollForceDown = NsStringUtil.ToVector3(node["NPC_DEAD_RAGDOLL_FORCE_DOWN"].InnerText);
        npcRagdollForceCrazy = NsStringUtil.ToVector3(node["NPC_DEAD_RAGDOLL_FORCE_CRAZY"].InnerText);

        crazyCameraEffectLength = NsStringUtil.ToFloat(node["CRAZY_CAMERA_EFFECT_LENGTH"].InnerText);
        crazyCameraEffectTime = NsStringUtil.ToFloat(node["CRAZY_CAMERA_EFFECT_TIME"].InnerText);

        // From here, each value is converted to its typed form and passed straight to
        // EncryptDESMemory, and only the resulting byte array is kept. The conversion chosen here
        // fixes the T its property must use: ToInt for ClientVersion matches Decrypt<int>.
        _ClientVersion = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["ClientVersion"].InnerText)));
        _MaxHP = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["MaxHP"].InnerText)));
        _FeverComboScore = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["FeverComboScore"].InnerText)));
        _MoneyPerNormalNpc = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["MoneyPerNormalNpc"].InnerText)));
        _MoneyPerBossNpc = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["MoneyPerBossNpc"].InnerText)));
        _ScorePerNormalNpc = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["ScorePerNormalNpc"].InnerText)));
        _ScorePerBossNpc = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["ScorePerBossNpc"].InnerText)));
        _BaseCrazyComboMultiplier = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["BaseCrazyComboMultiplier"].InnerText)));
        _AddCrazyComboMultiplier = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["AddCrazyComboMultiplier"].InnerText)));
        _UnitAddCrazyComboMultiplier = NsSecurity.EncryptDESMemory(NsStringUtil.ToUInt((node["UnitAddCrazyComboMultiplier"].InnerText)));
        _ScoreMultiplyInFeverMode = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["ScoreMultiplyInFeverMode"].InnerText)));
        _ScoreMultiplyByNormalCombo = NsSecurity.EncryptDESMemory(NsStringUtil.ToFloat((node["ScoreMultiplyByNormalCombo"].InnerText)));
        _NumMaxContinue = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["NumMaxContinue"].InnerText)));
        _CoinPriceContinue = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["CoinPriceContinue"].InnerText)));
        _NumUsePlayPowerAtOnce = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["NumUsePlayPowerAtOnce"].InnerText)));
        _AdRewardRefreshTime = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["AdRewardRefreshTime"].InnerText)));
        _LocalPushRewardJewel = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["LocalPushRewardJewel"].InnerText)));
        _BossCommandSuccessScore = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["BossCommandSuccessScore"].InnerText)));
        // Whatever ToArray returns is encrypted as it is; the CrazyComboMultiplyTable property
        // expects it back as int[].
        _CrazyComboMultiplyTable = NsSecurity.EncryptDESMemory(NsStringUtil.ToArray((node["CrazyComboMultiplyTable"].InnerText)));
        _StageClearScore = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["StageClearScore"].InnerText)));
        _MinCostJumpStage = NsSecurity.EncryptDESMemory(NsStringUtil.ToInt((node["MinCostJumpStage"].InnerText)));
    }
}
