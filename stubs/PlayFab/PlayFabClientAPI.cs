// Stand-in for PlayFab's PlayFabClientAPI: each call is answered by the in-process PlayFabStandIn store on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabStandIn.CurrentAccount != null;
        }

        static void Call<T>(Action<T> onSuccess, Action<PlayFabError> onError, Func<PlayFabAccount, T> work, bool needLogin = true)
        {
            PlayFabStandIn.Enqueue(() =>
            {
                T result;
                try
                {
                    var account = PlayFabStandIn.CurrentAccount;
                    if (needLogin && account == null)
                        throw new PlayFabFault(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                    result = work(account);
                }
                catch (PlayFabFault fault)
                {
                    if (onError != null)
                        onError(new PlayFabError { Error = fault.Code, ErrorMessage = fault.Message });
                    return;
                }
                if (onSuccess != null)
                    onSuccess(result);
            });
        }

        static void Require(bool condition, PlayFabErrorCode code, string message)
        {
            if (!condition)
                throw new PlayFabFault(code, message);
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, _ =>
            {
                Require(!string.IsNullOrEmpty(request.AccessToken), PlayFabErrorCode.InvalidGoogleToken, "Invalid Google token");
                // Accounts are matched by the raw token string; PlayFab resolves the token to a
                // Google identity instead.
                var account = PlayFabStandIn.Accounts.FirstOrDefault(a => a.GoogleToken == request.AccessToken);
                bool created = account == null;
                if (created)
                {
                    Require(request.CreateAccount, PlayFabErrorCode.AccountNotFound, "User not found");
                    account = PlayFabStandIn.CreateAccount(request.AccessToken);
                }
                PlayFabStandIn.CurrentAccount = account;
                var p = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
                var payload = new GetPlayerCombinedInfoResultPayload();
                if (p.GetUserAccountInfo)
                    payload.AccountInfo = new UserAccountInfo
                    {
                        TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName },
                        FacebookInfo = account.FacebookId == null ? null : new UserFacebookInfo { FacebookId = account.FacebookId }
                    };
                if (p.GetUserData)
                    payload.UserData = UserData(account, null);
                if (p.GetUserVirtualCurrency)
                {
                    payload.UserVirtualCurrency = account.Currencies();
                    payload.UserVirtualCurrencyRechargeTimes = account.RechargeTimes();
                }
                if (p.GetTitleData)
                    payload.TitleData = new Dictionary<string, string>(PlayFabStandIn.TitleData);
                return new LoginResult
                {
                    PlayFabId = account.PlayFabId,
                    NewlyCreated = created,
                    InfoResultPayload = payload
                };
            }, false);
        }

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                // Only the token's presence is checked; nothing is registered for push
                // notifications.
                Require(!string.IsNullOrEmpty(request.DeviceToken), PlayFabErrorCode.InvalidParams, "DeviceToken is required");
                return new AndroidDevicePushNotificationRegistrationResult();
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                string name = request.DisplayName;
                Require(name != null && name.Length >= 3 && name.Length <= 25, PlayFabErrorCode.InvalidParams, "DisplayName must be 3 to 25 characters");
                Require(!PlayFabStandIn.Accounts.Any(o => o != a && o.DisplayName == name), PlayFabErrorCode.NameNotAvailable, "Name not available");
                a.DisplayName = name;
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            });
        }

        static Dictionary<string, UserDataRecord> UserData(PlayFabAccount a, List<string> keys)
        {
            return a.Data.Where(kv => keys == null || keys.Count == 0 || keys.Contains(kv.Key))
                .ToDictionary(kv => kv.Key, kv => new UserDataRecord { Value = kv.Value });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                Require(request.Data != null, PlayFabErrorCode.InvalidParams, "Data is required");
                foreach (var kv in request.Data)
                {
                    if (kv.Value == null)
                        a.Data.Remove(kv.Key);
                    else
                        a.Data[kv.Key] = kv.Value;
                }
                return new UpdateUserDataResult();
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                var owner = string.IsNullOrEmpty(request.PlayFabId) ? a : PlayFabStandIn.Accounts.FirstOrDefault(o => o.PlayFabId == request.PlayFabId);
                Require(owner != null, PlayFabErrorCode.AccountNotFound, "User not found");
                // The owner is only checked to exist; the result never carries data, unlike
                // PlayFab, which returns the requested keys.
                return new GetUserDataResult();
            });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                Require(request.Statistics != null && request.Statistics.All(s => !string.IsNullOrEmpty(s.StatisticName)), PlayFabErrorCode.InvalidParams, "Statistics are required");
                foreach (var s in request.Statistics)
                    a.Statistics[s.StatisticName] = s.Value;
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a => new GetPlayerStatisticsResult
            {
                Statistics = a.Statistics.Where(kv => request.StatisticNames == null || request.StatisticNames.Contains(kv.Key))
                    .Select(kv => new StatisticValue { StatisticName = kv.Key, Value = kv.Value }).ToList()
            });
        }

        static List<PlayerLeaderboardEntry> Board(IEnumerable<PlayFabAccount> accounts, string stat)
        {
            Require(!string.IsNullOrEmpty(stat), PlayFabErrorCode.InvalidParams, "StatisticName is required");
            return accounts.Where(a => a.Statistics.ContainsKey(stat)).OrderByDescending(a => a.Statistics[stat])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[stat], Position = i })
                .ToList();
        }

        static int Count(int maxResults)
        {
            return maxResults <= 0 ? 10 : Math.Min(maxResults, 100);
        }

        static List<PlayerLeaderboardEntry> Page(List<PlayerLeaderboardEntry> board, int start, int maxResults)
        {
            Require(start >= 0, PlayFabErrorCode.InvalidParams, "StartPosition must not be negative");
            return board.Skip(start).Take(Count(maxResults)).ToList();
        }

        static List<PlayerLeaderboardEntry> Around(IEnumerable<PlayFabAccount> accounts, PlayFabAccount me, string playFabId, string stat, int maxResults)
        {
            var board = Board(accounts, stat);
            string id = string.IsNullOrEmpty(playFabId) ? me.PlayFabId : playFabId;
            int i = board.FindIndex(e => e.PlayFabId == id);
            if (i < 0)
            {
                var player = PlayFabStandIn.Accounts.FirstOrDefault(o => o.PlayFabId == id);
                Require(player != null, PlayFabErrorCode.AccountNotFound, "User not found");
                i = board.Count;
                board.Add(new PlayerLeaderboardEntry { PlayFabId = id, DisplayName = player.DisplayName, Position = i });
            }
            int n = Count(maxResults);
            int start = Math.Max(0, Math.Min(i - (n - 1) / 2, board.Count - n));
            return board.Skip(start).Take(n).ToList();
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a => new GetLeaderboardResult
            {
                Leaderboard = Page(Board(PlayFabStandIn.Accounts, request.StatisticName), request.StartPosition, request.MaxResultsCount)
            });
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a => new GetLeaderboardAroundPlayerResult
            {
                Leaderboard = Around(PlayFabStandIn.Accounts, a, request.PlayFabId, request.StatisticName, request.MaxResultsCount)
            });
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a => new GetLeaderboardResult
            {
                Leaderboard = Page(Board(new[] { a }, request.StatisticName), request.StartPosition, request.MaxResultsCount)
            });
        }

        public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                // Any id other than the caller's fails here; PlayFab also accepts the ids of
                // friends.
                Require(string.IsNullOrEmpty(request.PlayFabId) || request.PlayFabId == a.PlayFabId, PlayFabErrorCode.AccountNotFound, "User is not a friend");
                return new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Around(new[] { a }, a, null, request.StatisticName, request.MaxResultsCount) };
            });
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Always an empty list; PlayFab returns the player's friends.
            Call(resultCallback, errorCallback, a => new GetFriendsListResult { Friends = new List<FriendInfo>() });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Returns no items or currencies; PlayFab reports the player's inventory.
            Call(resultCallback, errorCallback, a => new GetUserInventoryResult());
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                Require(request.Amount >= 0, PlayFabErrorCode.InvalidParams, "Amount must not be negative");
                return new ModifyUserVirtualCurrencyResult
                {
                    VirtualCurrency = request.VirtualCurrency,
                    BalanceChange = request.Amount,
                    Balance = a.Change(request.VirtualCurrency, request.Amount)
                };
            });
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a => new GetTimeResult { Time = PlayFabStandIn.ServerTime });
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                // Only checks that both strings are present; PlayFab verifies the receipt and
                // signature with Google Play.
                Require(!string.IsNullOrEmpty(request.ReceiptJson) && !string.IsNullOrEmpty(request.Signature), PlayFabErrorCode.InvalidReceipt, "Receipt or signature missing");
                return new ValidateGooglePlayPurchaseResult();
            });
        }

        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                PlayFabStandIn.Redeem(a, request.CouponCode);
                return new RedeemCouponResult();
            });
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a =>
            {
                Require(!string.IsNullOrEmpty(request.AccessToken), PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook token");
                var other = PlayFabStandIn.Accounts.FirstOrDefault(o => o != a && o.FacebookId == request.AccessToken);
                if (other != null)
                {
                    Require(request.ForceLink, PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Facebook account already linked to another player");
                    other.FacebookId = null;
                }
                // The access token itself is stored as the Facebook id; PlayFab resolves the token
                // to the Facebook user.
                a.FacebookId = request.AccessToken;
                return new LinkFacebookAccountResult();
            });
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(resultCallback, errorCallback, a => PlayFabStandIn.RunCloudScript(a, request));
        }
    }
}
