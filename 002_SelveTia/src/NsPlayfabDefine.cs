/*
 * Holds the key strings for PlayFab player statistics, user data records, virtual currency codes
 * and title data. Two arrays list every statistic key and every user data key for code that
 * handles them as a group.
 */
using UnityEngine;


public static class NsPlayfabDefine
{
    /// <summary>
    /// Const strings are compile-time values, so these arrays can name them before their
    /// declarations below; a new statistic or user data key also needs an entry here.
    /// </summary>
    public static string[] StatisticsNames ={ 
		StatScore,
		StatCombo,
		StatCrazyCombo
    };

    public static string[] UserDataNames ={ 
        UDataStatusLevels,
        UDataPurchasedSkills,
        UDataGameStatus,
        UDataDeviceInfo
    };

    public const string StatScore           = "Score";
    public const string StatCombo           = "Combo";
    public const string StatCrazyCombo      = "CrazyCombo";

    #region UserData
    public const string UDataStatusLevels   = "statusLevels";
    public const string UDataPurchasedSkills = "purchasedSkills";
    public const string UDataGameStatus     = "gameStatus";
    public const string UDataDeviceInfo     = "deviceInfo";
    #endregion UserData

    #region VirtualCurrency
    public const string VCPlayPower         = "PP";
    public const string VCGameMoney         = "GM";
    public const string VCJewel             = "JW";
    #endregion VirtualCurrency

    #region TitleData
    public const string TDLicense           = "License";
    public const string TDVersion           = "GameVersion";                    // 게임 강제 업데이트 체크 용도의 변수
    public const string TDLocalPushCoupon   = "LocalPushCoupon";                // 로컬 푸쉬 사항 시에 지급시키는 보상 쿠폰 처리
    public const string TDIsServerClosed    = "IsServerClosed";                 // 점검 여부 (임시)

    #endregion TitleData
}
