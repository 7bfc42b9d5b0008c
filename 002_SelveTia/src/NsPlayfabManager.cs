/*
 * Wraps PlayFab client calls for a Unity game behind one scene-wide singleton: Google sign-in,
 * push registration, display name, player data and statistics, leaderboards, inventory, virtual
 * currency, server time, purchase receipts, coupons and Facebook linking. Each public request
 * stores the caller's callback in a field and starts the asynchronous PlayFab call. A private
 * handler later forwards the response to whatever callback that field holds at that moment. The
 * PlayFab ID captured at login is reused by later data, leaderboard and cloud script requests, so
 * login has to finish first. Several operations share one failure slot and two share one
 * leaderboard slot, so overlapping requests of those kinds reach the most recently stored
 * callback.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

/// <summary>
/// PlayFab answers asynchronously, so every private handler below runs after its public request
/// method has already returned.
/// </summary>
public class NsPlayfabManager : NsSingletonBehaviour<NsPlayfabManager>
{
    /// <summary>
    /// Set only by a successful Google login or through the property, and null until then. Requests
    /// that send it before that go out with a null PlayFab ID.
    /// </summary>
    string _playFabId;
    string _facebookId;
    string _facebookName;
    bool _gcmInitialized;

    public string playFabId { get { return _playFabId; } set { _playFabId = value; } }
    public string facebookId { get { return _facebookId; } set { _facebookId = value; } }
    public string facebookName { get { return _facebookName; } set { _facebookName = value; } }
    /// <summary>
    /// Asks the PlayFab library on each read whether a client session exists; no flag in this class
    /// tracks it.
    /// </summary>
    public bool isConntected => PlayFabClientAPI.IsClientLoggedIn();

    void Start()
    {
        // The title ID must be set before any PlayFabClientAPI call, and LoginAndroid copies it
        // into its request.
        PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";
        // The three push handlers are attached once here. OnGCMReady then drives token retrieval,
        // and OnGCMRegistration hands the token to PlayFab.
        PlayFabGoogleCloudMessaging._RegistrationReadyCallback += OnGCMReady;
        PlayFabGoogleCloudMessaging._RegistrationCallback += OnGCMRegistration;
        PlayFabGoogleCloudMessaging._MessageCallback += OnGooglePushReceived;
    }

    #region Login & Logout

    /// <summary>
    /// Login callbacks are kept until the next LoginAndroid call replaces them; neither is cleared
    /// after it fires.
    /// </summary>
    Action<LoginResult> _onLogin;
    Action<PlayFabErrorCode> _onFailedLogin;
    public void LoginAndroid(string gpgsToken, Action<LoginResult> onResult, Action<PlayFabErrorCode> onFailed)
    {
        // When a session already exists the method returns at once and neither onResult nor
        // onFailed is invoked, so a caller waiting on a callback gets none.
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            return;   // 이미 로그인이 되어있음.
        }
        NsLog.Log("Playfab : Try to log in with gpgs token : {0}", gpgsToken);
        _onLogin = onResult;
        _onFailedLogin = onFailed;
        var request = new LoginWithGoogleAccountRequest();
        request.TitleId = PlayFabSettings.TitleId;
        request.AccessToken = gpgsToken;
        // With CreateAccount set, a Google account that has no PlayFab account gets one created
        // instead of failing the login.
        request.CreateAccount = true;
        // These flags ask PlayFab to return currency balances, account info, user data and title
        // data inside the login result, instead of needing separate requests.
        request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
        request.InfoRequestParameters.GetUserVirtualCurrency = true;
        request.InfoRequestParameters.GetUserAccountInfo = true;
        request.InfoRequestParameters.GetUserData = true;
        request.InfoRequestParameters.GetTitleData = true;
        PlayFabClientAPI.LoginWithGoogleAccount(request, OnSuccessLogin, OnFailedLogin);
    }

    /// <summary>
    /// Logs the full error first, then hands only the PlayFabErrorCode, not the message, to the
    /// caller.
    /// </summary>
    private void OnFailedLogin(PlayFabError error)
    {
        OnPlayfabError(error);
        if (_onFailedLogin != null)
            _onFailedLogin(error.Error);
    }

    /// <summary>
    /// Caches the PlayFab ID before notifying the caller, so code run from the callback can already
    /// issue requests that need it.
    /// </summary>
    private void OnSuccessLogin(LoginResult result)
    {
        _playFabId = result.PlayFabId;
        NsLog.Log("Playfab : Success! Got PlayFabID: " + _playFabId);

        if (_onLogin != null)
            _onLogin(result);
    }
    #endregion

    #region GCM
    /// <summary>
    /// Marks GCM as initialized; until this runs, SetEnableGCM ignores every call.
    /// </summary>
    public void IntializeGCM()
    {
        PlayFabAndroidPlugin.Init("YOUR_GCM_SENDER_ID");
        _gcmInitialized = true;

        Debug.Log("-------------IntializeGCM");
    }

    /// <summary>
    /// The ready status is not inspected: a token is requested in every case, and it arrives
    /// through OnGCMRegistration.
    /// </summary>
    private void OnGCMReady(bool status)
    {
        PlayFabGoogleCloudMessaging.GetToken();
        Debug.Log("-------------OnGCMReady");
    }

    private void OnGCMRegistration(string token, string error)
    {
        // A registration error is only logged. The method still goes on to send whatever token
        // value it received to PlayFab.
        if (!string.IsNullOrEmpty(error))
        {
            NsLog.Log(error);
        }

        AndroidDevicePushNotificationRegistrationRequest request = new AndroidDevicePushNotificationRegistrationRequest();
        request.DeviceToken = token;
        // Success just logs; failures go to the shared error logger and no caller is notified.
        PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, (result) => NsLog.Log("Playfab GCM ready!"), OnPlayfabError);
        Debug.Log("-------------OnGCMRegistration");
    }

    private void OnGooglePushReceived(string message)
    {
    }

    /// <summary>
    /// Guarded by _gcmInitialized so routing is never changed before IntializeGCM has set up the
    /// plugin.
    /// </summary>
    public void SetEnableGCM(bool enable)
    {
        if (!_gcmInitialized)
            return;

        PlayFabAndroidPlugin.UpdateRouting(enable);
    }
    #endregion

    private void OnPlayfabError(PlayFabError error)
    {
        Debug.Log(error.ToString());
    }

    /// <summary>
    /// Failure callback shared by the display name, currency subtraction, purchase validation,
    /// custom coupon and Facebook link requests. Each of those requests overwrites it, so only the
    /// most recent caller's handler is kept.
    /// </summary>
    Action _onFailedResultCommon;
    /// <summary>
    /// Invokes the stored failure callback and then clears it, so a given registration is called at
    /// most once.
    /// </summary>
    void OnFailedResultCommon()
    {
        if (_onFailedResultCommon != null)
            _onFailedResultCommon();
        _onFailedResultCommon = null;
    }

    #region UserDisplayName
    Action<string> _onReceiveUserDisplayName;
    public void RequestUpdateUserDisplayName(string name, Action<string> onResult, Action onError = null)
    {
        // A null name returns without calling onResult or onError; an empty string is still sent
        // to PlayFab.
        if( name == null )
            return;

        _onReceiveUserDisplayName = onResult;
        _onFailedResultCommon = onError;
        PlayFabClientAPI.UpdateUserTitleDisplayName(
            new UpdateUserTitleDisplayNameRequest { DisplayName = name },
            OnReceiveUserDisplayName,
            OnFailedUserDisplayName);
    }

    /// <summary>
    /// Forwards the display name carried in the service's result, not the string the caller passed
    /// in.
    /// </summary>
    private void OnReceiveUserDisplayName(UpdateUserTitleDisplayNameResult result)
    {
        if (_onReceiveUserDisplayName != null)
            _onReceiveUserDisplayName(result.DisplayName);
    }

    private void OnFailedUserDisplayName(PlayFabError error)
    {
        OnPlayfabError(error);
        OnFailedResultCommon();
    }
    #endregion

    #region UserData
    public void SendUserData(string key, string value)
    {
        var request = new UpdateUserDataRequest();
        // A fresh dictionary holds exactly one entry, so each call updates a single key. A null
        // key makes Dictionary.Add throw before anything is sent.
        request.Data = new Dictionary<string, string>();
        request.Data.Add(key, value);
        PlayFabClientAPI.UpdateUserData(request, OnSuccessSendUserData, OnPlayfabError);
    }

    private void OnSuccessSendUserData(UpdateUserDataResult result)
    {
    }
    #endregion

    #region Statistics
    /// <summary>
    /// Builds one request covering all entries. For example, [("score",120), null, ("level",4)]
    /// yields two StatisticUpdate items. A null array throws at stats.Length.
    /// </summary>
    public void RequestUpdateUserStatistics(NsTuple<string, int>[] stats)
    {
        var request = new UpdatePlayerStatisticsRequest();
        request.Statistics = new List<StatisticUpdate>();
        for(int i=0; i<stats.Length; ++i)
        {
            var stat = stats[i];
            // Null tuples are skipped rather than sent, so an array holding only nulls produces an
            // empty statistics list.
            if( stat == null )
                continue;

            var statUpdate = new StatisticUpdate();
            statUpdate.StatisticName = stat.First;
            statUpdate.Value = stat.Second;
            request.Statistics.Add(statUpdate);
        }
        
        // No success callback is passed, so nothing is notified on success, and failures surface
        // only in the log.
        PlayFabClientAPI.UpdatePlayerStatistics(request, null, OnPlayfabError);
    }
    #endregion

    #region UserData, Statistics, Leaderboard
    /// <summary>
    /// Kept after it fires, so it stays set until the next RequestUserData call replaces it.
    /// </summary>
    Action<GetUserDataResult> _onReceiveUserData;
    public void RequestUserData(Action<GetUserDataResult> onResult)
    {
        _onReceiveUserData = onResult;
        GetUserDataRequest request = new GetUserDataRequest();
        request.Keys = new List<string>();
        // Requested keys come from NsPlayfabDefine.UserDataNames, so data stored under other keys,
        // for example through SendUserData, is returned only if that key is listed there.
        request.Keys.AddRange(NsPlayfabDefine.UserDataNames);
        request.PlayFabId = _playFabId;
        PlayFabClientAPI.GetUserData(request, OnSuccessReceiveUserData, OnPlayfabError);
    }

    private void OnSuccessReceiveUserData(GetUserDataResult result)
    {
        if (_onReceiveUserData != null)
            _onReceiveUserData(result);
    }

    Action<GetPlayerStatisticsResult> _onReceiveStatistics;
    public void RequestUserStatistics(Action<GetPlayerStatisticsResult> onResult)
    {
        _onReceiveStatistics = onResult;
        GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest();
        request.StatisticNames = new List<string>();
        // Only statistics named in NsPlayfabDefine.StatisticsNames are fetched.
        request.StatisticNames.AddRange(NsPlayfabDefine.StatisticsNames);
        PlayFabClientAPI.GetPlayerStatistics(request, OnSuccessReceiveUserStatistics, OnPlayfabError);
    }

    private void OnSuccessReceiveUserStatistics(GetPlayerStatisticsResult result)
    {
        if (_onReceiveStatistics != null)
            _onReceiveStatistics(result);
    }

    /// <summary>
    /// RequestFriendLeaderboard also uses this slot, so a global and a friend leaderboard requested
    /// together share one callback.
    /// </summary>
    Action<GetLeaderboardResult> _onReceiveLeaderboard;
    public void RequestLeaderboard(Action<GetLeaderboardResult> onResult, string statisticName, int startPosition, int maxCount)
    {
        _onReceiveLeaderboard = onResult;
        var request = new GetLeaderboardRequest();
        request.StatisticName = statisticName;
        request.StartPosition = startPosition;
        request.MaxResultsCount = maxCount;
        PlayFabClientAPI.GetLeaderboard(request, OnSuccessReceiveLeaderboard, OnPlayfabError);
    }

    private void OnSuccessReceiveLeaderboard(GetLeaderboardResult result)
    {
        if (_onReceiveLeaderboard != null)
            _onReceiveLeaderboard(result);
        // Cleared after use, so a leaderboard response that arrives without a new request finds no
        // callback.
        _onReceiveLeaderboard = null;
    }

    Action<GetLeaderboardAroundPlayerResult> _onReceiveLeaderboardMine;
    public void RequestLeaderboardAroundMe(Action<GetLeaderboardAroundPlayerResult> onResult, string statisticName, int resultCount)
    {
        _onReceiveLeaderboardMine = onResult;
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest();
        // Uses the cached PlayFab ID, so before login this request carries a null ID.
        request.PlayFabId = _playFabId;
        request.StatisticName = statisticName;
        request.MaxResultsCount = resultCount;
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, OnSuccessReceiveLeaderboardMine, OnPlayfabError);
    }

    private void OnSuccessReceiveLeaderboardMine(GetLeaderboardAroundPlayerResult result)
    {
        if (_onReceiveLeaderboardMine != null)
            _onReceiveLeaderboardMine(result);
    }
    #endregion

    #region Inventory
    Action<GetUserInventoryResult> _onReceiveInventory;
    public void RequestInventory(Action<GetUserInventoryResult> onResult)
    {
        _onReceiveInventory = onResult;
        GetUserInventoryRequest request = new GetUserInventoryRequest();
        // An empty request asks for the signed-in player's own inventory.
        PlayFabClientAPI.GetUserInventory(request, OnSuccessReceiveInventory, OnPlayfabError);
    }

    private void OnSuccessReceiveInventory(GetUserInventoryResult result)
    {
        if (_onReceiveInventory != null)
            _onReceiveInventory(result);
    }
    #endregion

    #region Virtual Currency
    /// <summary>
    /// Receives (check, numModified, rechargeTime) as parsed from the cloud script's JSON result.
    /// </summary>
    Action<bool, int, int> _onReceiveSubVirtualCurrency;
    public void RequestSubVirtualCurrency(string vcCode, int num, Action<bool, int, int> onResult, Action onFailed)
    {
        _onReceiveSubVirtualCurrency = onResult;
        _onFailedResultCommon = onFailed;
        var request = new ExecuteCloudScriptRequest();
        request.FunctionName = "checkAndSubtractVirtualCurrency";
        // The anonymous object is serialized as the script's argument. Its property names must
        // match what the script reads, because nothing here checks them.
        request.FunctionParameter = new { playfabId = _playFabId, virtualCurrency = vcCode, numModified = num };
        request.GeneratePlayStreamEvent = true;
        PlayFabClientAPI.ExecuteCloudScript(request, OnSuccessReceiveSubVirtualCurrency, OnFailedSubVirtualCurrency);
    }

    private void OnFailedSubVirtualCurrency(PlayFabError error)
    {
        OnPlayfabError(error);
        OnFailedResultCommon();
    }

    /// <summary>
    /// Failures arrive in two layers: transport errors go to OnFailedSubVirtualCurrency, while a
    /// script that ran but threw arrives here with result.Error set.
    /// </summary>
    private void OnSuccessReceiveSubVirtualCurrency(ExecuteCloudScriptResult result)
    {
        if (result.Error != null)
        {
            // A script error shows a one-button dialog with the stack trace, logs it, and fires
            // the shared failure callback; the success callback is not called.
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox("Critical error : " + result.Error.StackTrace, DislogBoxType.OneButton);
            NsLog.Error("Playfab error : {0}", result.Error.StackTrace);
            OnFailedResultCommon();
        }
        else
        {
            // Each key must be present with the expected boxed type, otherwise the casts below
            // throw before the callback is reached.
            var resultJson = result.FunctionResult as JsonObject;
            object o;
            resultJson.TryGetValue("check", out o);
            bool check = (bool)o;
            resultJson.TryGetValue("numModified", out o);
            // Integers in the parsed JSON are unboxed as ulong before narrowing. For example,
            // numModified 30 becomes ulong 30, then uint 30, then int 30.
            uint localModified = (uint)(ulong)o;
            resultJson.TryGetValue("rechargeTime", out o);
            uint itemRechargeTime = (uint)(ulong)o;
            if (_onReceiveSubVirtualCurrency != null)
                _onReceiveSubVirtualCurrency(check, (int)localModified, (int)itemRechargeTime);
        }

    }

    Action<ModifyUserVirtualCurrencyResult> _onReceiveAddVirtualCurrency;
    /// <summary>
    /// The result is passed through unchanged; errors go only to the log and the callback is not
    /// called.
    /// </summary>
    public void RequestAddVirtualCurrency(string vcCode, int amount, Action<ModifyUserVirtualCurrencyResult> onResult)
    {
        _onReceiveAddVirtualCurrency = onResult;
        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest();
        request.VirtualCurrency = vcCode;
        request.Amount = amount;
        PlayFabClientAPI.AddUserVirtualCurrency(request, OnSuccessReceiveAddVirtualCurrency, OnPlayfabError);
    }

    private void OnSuccessReceiveAddVirtualCurrency(ModifyUserVirtualCurrencyResult result)
    {
        if (_onReceiveAddVirtualCurrency != null)
            _onReceiveAddVirtualCurrency(result);
    }
    #endregion

    #region Time
    Action<DateTime> _onReceiveServerTime;
    /// <summary>
    /// Passes PlayFab's result.Time unchanged. On error only the log sees it and the callback is
    /// not called.
    /// </summary>
    public void RequestServerTime(Action<DateTime> onResult)
    {
        _onReceiveServerTime = onResult;
        GetTimeRequest request = new GetTimeRequest();
        PlayFabClientAPI.GetTime(request, OnSuccessReceiveServerTime, OnPlayfabError);
    }

    private void OnSuccessReceiveServerTime(GetTimeResult result)
    {
        if (_onReceiveServerTime != null)
            _onReceiveServerTime(result.Time);
    }
    #endregion

    #region In App Billing
    Action _onReceiveValidateGooglePurchase;
    /// <summary>
    /// Sends the receipt JSON and signature as given. On success the callback gets no data; on
    /// failure the shared failure callback fires once.
    /// </summary>
    public void RequestValidateGooglePlayPurchase(string receipt, string signature, Action onResult, Action OnFailed)
    {
        _onReceiveValidateGooglePurchase = onResult;
        _onFailedResultCommon = OnFailed;
        ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest();
        request.ReceiptJson = receipt;
        request.Signature = signature;
        PlayFabClientAPI.ValidateGooglePlayPurchase(request, OnSuccessReceiveValidateGooglePlayReceipt, OnFailedValidateGooglePlayReceipt);
    }

    private void OnSuccessReceiveValidateGooglePlayReceipt(ValidateGooglePlayPurchaseResult result)
    {
        if (_onReceiveValidateGooglePurchase != null)
            _onReceiveValidateGooglePurchase();
    }

    private void OnFailedValidateGooglePlayReceipt(PlayFabError error)
    {
        OnPlayfabError(error);
        OnFailedResultCommon();
    }
    #endregion

    #region Change Virtual Currency
    Action<bool, int, int> _onReceiveTradeVirtualCurrency;
    /// <summary>
    /// Both currency codes and both amounts go to the trade cloud script in one call; transport
    /// errors only reach the log.
    /// </summary>
    public void RequestTradeVirtualCurrency(string vcCodeFrom, int numFrom, string vcCodeTo, int numTo, Action<bool, int, int> onResult)
    {
        _onReceiveTradeVirtualCurrency = onResult;
        var request = new ExecuteCloudScriptRequest();
        request.FunctionName = "tradeVirtualCurrency";
        request.FunctionParameter = new { playfabId = _playFabId, virtualCurrencyFrom = vcCodeFrom, numFrom = numFrom, virtualCurrencyTo = vcCodeTo, numTo = numTo };
        request.GeneratePlayStreamEvent = true;
        PlayFabClientAPI.ExecuteCloudScript(request, OnSuccessReceiveTradeVirtualCurrency, OnPlayfabError);
    }

    private void OnSuccessReceiveTradeVirtualCurrency(ExecuteCloudScriptResult result)
    {
        // On a script error the dialog and log entry are produced, but no callback is invoked,
        // unlike the subtraction path.
        if (result.Error != null)
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox("Critical error : " + result.Error.StackTrace, DislogBoxType.OneButton);
            NsLog.Error("Playfab error : {0}", result.Error.StackTrace);
        }
        else
        {
            var resultJson = result.FunctionResult as JsonObject;
            object o;
            resultJson.TryGetValue("check", out o);
            bool check = (bool)o;
            resultJson.TryGetValue("numModifiedFrom", out o);
            // Uses the same ulong-to-uint-to-int narrowing as the subtraction path; for example,
            // numModifiedFrom 100 arrives as int 100.
            uint localModifiedFrom = (uint)(ulong)o;
            resultJson.TryGetValue("numModifiedTo", out o);
            uint localModifiedTo = (uint)(ulong)o;
            if (_onReceiveTradeVirtualCurrency != null)
                _onReceiveTradeVirtualCurrency(check, (int)localModifiedFrom, (int)localModifiedTo);
        }

    }
    #endregion

    #region Datactf
    Action<RedeemCouponResult> _onReceiveRedeemCoupon;
    public void RequestRedeemCoupon(string code, Action<RedeemCouponResult> onResult)
    {
        _onReceiveRedeemCoupon = onResult;
        RedeemCouponRequest request = new RedeemCouponRequest()
        {
            CouponCode = code,
        };
        PlayFabClientAPI.RedeemCoupon(request, OnSuccessReceiveRedeemCoupon, OnPlayfabError);
    }

    private void OnSuccessReceiveRedeemCoupon(RedeemCouponResult result)
    {
        if (_onReceiveRedeemCoupon != null)
            _onReceiveRedeemCoupon(result);
    }

    /// <summary>
    /// The two cloud-script coupon paths have separate slots, so one request of each kind can be
    /// pending at once.
    /// </summary>
    Action<string, int> _onReceiveCustomCoupon;
    Action<string, int> _onReceiveRedeemCouponEx;
    public void RequestCustomCoupon(string code, Action<string, int> onResult, Action onError)
    {
        _onReceiveCustomCoupon = onResult;
        _onFailedResultCommon = onError;
        var request = new ExecuteCloudScriptRequest();
        request.FunctionName = "customCoupon";
        request.FunctionParameter = new { playfabId = _playFabId, couponCode = code };
        request.GeneratePlayStreamEvent = true;
        // Transport failures are logged and then fire the shared failure callback through the
        // lambda.
        PlayFabClientAPI.ExecuteCloudScript(request, OnSuccessReceiveCustomCoupon, error => { OnPlayfabError(error); OnFailedResultCommon(); });
    }

    private void OnSuccessReceiveCustomCoupon(ExecuteCloudScriptResult result)
    {
        if (result.Error != null)
        {
            bool duplicateCoupon = false;
            // Scans every log entry the script wrote for an embedded apiError; each entry's Data
            // must be a JSON object.
            for (int i = 0; i < result.Logs.Count; ++i)
            {
                var data = result.Logs[i];
                var dictionary = data.Data as JsonObject;
                object o, eCode;
                if (dictionary.TryGetValue("apiError", out o))
                {
                    var jsonError = o as JsonObject;
                    if (jsonError.TryGetValue("errorCode", out eCode))
                    {
                        ulong errorCode = (ulong)eCode;
                        // Either code marks the coupon as duplicate and reports (null, 0) to the
                        // result callback. The callback fires once per matching log entry, so
                        // several matches call it several times.
                        if (errorCode == 1016 || errorCode == 1226)
                        {
                            duplicateCoupon = true;
                            if (_onReceiveCustomCoupon != null)
                                _onReceiveCustomCoupon(null, 0);
                        }
                    }
                }
            }
            // Only script errors without a matching code show the critical-error dialog.
            if (!duplicateCoupon)
            {
                NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox("Critical error : " + result.Error.StackTrace, DislogBoxType.OneButton);
                NsLog.Error("Playfab error : {0}", result.Error.StackTrace);
            }

            // Runs for every script error, so a duplicate coupon triggers both the (null, 0)
            // result and the failure callback.
            OnFailedResultCommon();
        }
        else
        {
            var resultJson = result.FunctionResult as JsonObject;
            object o;
            resultJson.TryGetValue("rewardVC", out o);
            string rewardVC = (string)o;
            resultJson.TryGetValue("rewardBalance", out o);
            // rewardBalance is unboxed as ulong and narrowed for the callback; for example, 500
            // arrives as int 500.
            ulong rewardBalance = (ulong)o;

            if (_onReceiveCustomCoupon != null)
                _onReceiveCustomCoupon(rewardVC, (int)rewardBalance);
        }
    }

    /// <summary>
    /// Same flow as RequestCustomCoupon, but it calls the redeemCouponEx script and registers no
    /// failure callback; transport errors only reach the log.
    /// </summary>
    public void RequestRedeemCouponEx(string code, Action<string, int> onResult)
    {
        _onReceiveRedeemCouponEx = onResult;
        var request = new ExecuteCloudScriptRequest();
        request.FunctionName = "redeemCouponEx";
        request.FunctionParameter = new { playfabId = _playFabId, couponCode = code };
        request.GeneratePlayStreamEvent = true;
        PlayFabClientAPI.ExecuteCloudScript(request, OnSuccessReceiveRedeemCouponEx, OnPlayfabError);
    }

    private void OnSuccessReceiveRedeemCouponEx(ExecuteCloudScriptResult result)
    {
        if (result.Error != null)
        {
            bool duplicateCoupon = false;
            for (int i = 0; i < result.Logs.Count; ++i)
            {
                var data = result.Logs[i];
                var dictionary = data.Data as JsonObject;
                object o, eCode;
                if (dictionary.TryGetValue("apiError", out o))
                {
                    var jsonError = o as JsonObject;
                    if (jsonError.TryGetValue("errorCode", out eCode))
                    {
                        ulong errorCode = (ulong)eCode;
                        if (errorCode == 1016 || errorCode == 1226)
                        {
                            duplicateCoupon = true;
                            if (_onReceiveRedeemCouponEx != null)
                                _onReceiveRedeemCouponEx(null, 0);
                        }
                    }
                }
            }
            // Duplicate codes send (null, 0); any other script error shows the dialog. This path
            // has no failure callback.
            if (!duplicateCoupon)
            {
                NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox("Critical error : " + result.Error.StackTrace, DislogBoxType.OneButton);
                NsLog.Error("Playfab error : {0}", result.Error.StackTrace);
            }
        }
        else
        {
            var resultJson = result.FunctionResult as JsonObject;
            object o;
            resultJson.TryGetValue("rewardVC", out o);
            string rewardVC = (string)o;
            resultJson.TryGetValue("rewardBalance", out o);
            ulong rewardBalance = (ulong)o;

            if (_onReceiveRedeemCouponEx != null)
                _onReceiveRedeemCouponEx(rewardVC, (int)rewardBalance);
        }
    }
    #endregion

    #region Social
    /// <summary>
    /// Cleared after firing, together with the shared failure slot, so each link request notifies
    /// at most once.
    /// </summary>
    Action _onReceiveSuccessCommon;
    public void RequestLinkFacebookAccount(string token, bool isForceLink, Action onReceive, Action onFailed)
    {
        _onFailedResultCommon = onFailed;
        _onReceiveSuccessCommon = onReceive;
        PlayFabClientAPI.LinkFacebookAccount(new LinkFacebookAccountRequest()
        {
            AccessToken = token,
            ForceLink = isForceLink
        },
            OnSuccessReceiveLinkFacebookAccount, OnFailedReceiveLinkFacebookAccount);
    }

    /// <summary>
    /// After logging, this does the same as OnFailedResultCommon: invoke the shared failure slot,
    /// then clear it.
    /// </summary>
    private void OnFailedReceiveLinkFacebookAccount(PlayFabError error)
    {
        OnPlayfabError(error);
        if (_onFailedResultCommon != null)
            _onFailedResultCommon();
        _onFailedResultCommon = null;
    }

    private void OnSuccessReceiveLinkFacebookAccount(LinkFacebookAccountResult result)
    {
        if (_onReceiveSuccessCommon != null)
            _onReceiveSuccessCommon();
        _onReceiveSuccessCommon = null;
    }

    /// <summary>
    /// Shares _onReceiveLeaderboard with RequestLeaderboard and clears it after the response.
    /// Facebook friends are included in the ranking.
    /// </summary>
    public void RequestFriendLeaderboard(Action<GetLeaderboardResult> onResult, string statisticName, int startPosition, int maxCount)
    {
        _onReceiveLeaderboard = onResult;
        var request = new GetFriendLeaderboardRequest();
        request.StatisticName = statisticName;
        request.StartPosition = startPosition;
        request.MaxResultsCount = maxCount;
        request.IncludeFacebookFriends = true;
        PlayFabClientAPI.GetFriendLeaderboard(request, OnSuccessReceiveFriendLeaderboard, OnPlayfabError);
    }

    private void OnSuccessReceiveFriendLeaderboard(GetLeaderboardResult result)
    {
        if (_onReceiveLeaderboard != null)
            _onReceiveLeaderboard(result);
        _onReceiveLeaderboard = null;
    }

    Action<GetFriendLeaderboardAroundPlayerResult> _onReceiveFriendLeaderboardMine;
    public void RequestFriendLeaderboardAroundMe(Action<GetFriendLeaderboardAroundPlayerResult> onResult, string statisticName, int resultCount)
    {
        _onReceiveFriendLeaderboardMine = onResult;
        GetFriendLeaderboardAroundPlayerRequest request = new GetFriendLeaderboardAroundPlayerRequest();
        // The cached PlayFab ID centres the friend ranking on the signed-in player.
        request.PlayFabId = _playFabId;
        request.StatisticName = statisticName;
        request.MaxResultsCount = resultCount;
        request.IncludeFacebookFriends = true;
        PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(request, OnSuccessReceiveFriendLeaderboardMine, OnPlayfabError);
    }

    private void OnSuccessReceiveFriendLeaderboardMine(GetFriendLeaderboardAroundPlayerResult result)
    {
        if (_onReceiveFriendLeaderboardMine != null)
            _onReceiveFriendLeaderboardMine(result);
    }

    Action<GetFriendsListResult> _onReceiveFriendList;
    /// <summary>
    /// Facebook friends are included in the returned list, and the callback is kept until the next
    /// call replaces it.
    /// </summary>
    public void RequestFriendList(Action<GetFriendsListResult> onResult)
    {
        _onReceiveFriendList = onResult;
        GetFriendsListRequest request = new GetFriendsListRequest();
        request.IncludeFacebookFriends = true;
        PlayFabClientAPI.GetFriendsList(request, OnSuccessReceiveFriendList, OnPlayfabError);
    }

    private void OnSuccessReceiveFriendList(GetFriendsListResult result)
    {
        if (_onReceiveFriendList != null)
            _onReceiveFriendList(result);
    }
    #endregion
}
