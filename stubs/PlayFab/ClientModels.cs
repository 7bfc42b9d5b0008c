// Stand-in for PlayFab's client request/result models (PlayFab.ClientModels): the ones the game names.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo;
        public bool GetUserData;
        public bool GetUserVirtualCurrency;
        public bool GetTitleData;
    }

    public class LoginWithGoogleAccountRequest
    {
        public string TitleId;
        public string AccessToken;
        public bool CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, VirtualCurrencyRechargeTime> UserVirtualCurrencyRechargeTimes;
        public Dictionary<string, string> TitleData;
    }

    public class UserAccountInfo
    {
        public UserTitleInfo TitleInfo;
        public UserFacebookInfo FacebookInfo;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class UserFacebookInfo
    {
        public string FacebookId;
        public string FullName;
    }

    /// <summary>
    /// Only Value here; PlayFab's record also carries LastUpdated and Permission.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
    }

    public class VirtualCurrencyRechargeTime
    {
        public int SecondsToRecharge;
    }

    public class AndroidDevicePushNotificationRegistrationRequest
    {
        public string DeviceToken;
    }

    public class AndroidDevicePushNotificationRegistrationResult
    {
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
        public string PlayFabId;
    }

    /// <summary>
    /// Empty here; PlayFab's result returns the requested Data and a DataVersion.
    /// </summary>
    public class GetUserDataResult
    {
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerStatisticsRequest
    {
        public List<string> StatisticNames;
    }

    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int MaxResultsCount;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest
    {
        public string PlayFabId;
        public string StatisticName;
        public int MaxResultsCount;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetFriendLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int MaxResultsCount;
        public bool IncludeFacebookFriends;
    }

    public class GetFriendLeaderboardAroundPlayerRequest
    {
        public string PlayFabId;
        public string StatisticName;
        public int MaxResultsCount;
        public bool IncludeFacebookFriends;
    }

    public class GetFriendLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetFriendsListRequest
    {
        public bool IncludeFacebookFriends;
    }

    public class GetFriendsListResult
    {
        public List<FriendInfo> Friends;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public UserFacebookInfo FacebookInfo;
    }

    public class GetUserInventoryRequest
    {
    }

    /// <summary>
    /// Empty here; PlayFab's result lists Inventory, VirtualCurrency and recharge times.
    /// </summary>
    public class GetUserInventoryResult
    {
    }

    public class AddUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult
    {
        public string VirtualCurrency;
        public int BalanceChange;
        public int Balance;
    }

    public class GetTimeRequest
    {
    }

    public class GetTimeResult
    {
        public DateTime Time;
    }

    public class ValidateGooglePlayPurchaseRequest
    {
        public string ReceiptJson;
        public string Signature;
    }

    public class ValidateGooglePlayPurchaseResult
    {
    }

    public class RedeemCouponRequest
    {
        public string CouponCode;
    }

    /// <summary>
    /// Empty here; PlayFab's result lists the GrantedItems.
    /// </summary>
    public class RedeemCouponResult
    {
    }

    public class LinkFacebookAccountRequest
    {
        public string AccessToken;
        public bool ForceLink;
    }

    public class LinkFacebookAccountResult
    {
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult
    {
        public object FunctionResult;
        public List<LogStatement> Logs;
        public ScriptExecutionError Error;
    }

    public class LogStatement
    {
        public object Data;
    }

    public class ScriptExecutionError
    {
        public string StackTrace;
    }
}
