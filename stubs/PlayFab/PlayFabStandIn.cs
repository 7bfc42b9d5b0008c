// Stand-in for the PlayFab title's server: one static in-process store (accounts, title data, coupons, cloud script) and the frame pump that delivers replies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
    public sealed class PlayFabAccount
    {
        public string PlayFabId;
        public string GoogleToken;
        public string DisplayName;
        public string FacebookId;
        public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
        public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
        public readonly HashSet<string> RedeemedCoupons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, int> _currencies = new Dictionary<string, int> { { "GM", 0 }, { "JW", 0 }, { "PP", PlayFabStandIn.PPMax } };
        DateTime _ppSince;

        void Settle()
        {
            var now = PlayFabStandIn.ServerTime;
            int pp = _currencies["PP"];
            if (pp >= PlayFabStandIn.PPMax)
            {
                _ppSince = now;
                return;
            }
            int n = (int)(Math.Max(0, (now - _ppSince).TotalSeconds) / PlayFabStandIn.PPRechargeSeconds);
            if (n <= 0)
                return;
            _currencies["PP"] = Math.Min(PlayFabStandIn.PPMax, pp + n);
            _ppSince = _currencies["PP"] >= PlayFabStandIn.PPMax ? now : _ppSince.AddSeconds(n * PlayFabStandIn.PPRechargeSeconds);
        }

        public int GetCurrency(string code)
        {
            if (code == null || !_currencies.ContainsKey(code))
                throw new PlayFabFault(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency " + code);
            Settle();
            return _currencies[code];
        }

        public int Change(string code, int delta)
        {
            int balance = GetCurrency(code);
            if (balance + delta < 0)
                throw new PlayFabFault(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
            _currencies[code] = balance + delta;
            Settle();
            return balance + delta;
        }

        public void SetCurrency(string code, int value)
        {
            Change(code, value - GetCurrency(code));
        }

        public int SecondsToRecharge()
        {
            Settle();
            if (_currencies["PP"] >= PlayFabStandIn.PPMax)
                return 0;
            return Math.Max(0, PlayFabStandIn.PPRechargeSeconds - (int)Math.Max(0, (PlayFabStandIn.ServerTime - _ppSince).TotalSeconds));
        }

        public Dictionary<string, int> Currencies()
        {
            Settle();
            return new Dictionary<string, int>(_currencies);
        }

        public Dictionary<string, VirtualCurrencyRechargeTime> RechargeTimes()
        {
            int seconds = SecondsToRecharge();
            return new Dictionary<string, VirtualCurrencyRechargeTime>
            {
                { "PP", new VirtualCurrencyRechargeTime { SecondsToRecharge = seconds } }
            };
        }
    }

    public static class PlayFabStandIn
    {
        public const int PPMax = 10;
        public const int PPRechargeSeconds = 600;
        public static readonly DateTime ClockStart = new DateTime(2018, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly List<PlayFabAccount> Accounts = new List<PlayFabAccount>();
        public static PlayFabAccount CurrentAccount { get; internal set; }
        static readonly Dictionary<string, string> _titleData = new Dictionary<string, string>();
        static readonly Dictionary<string, KeyValuePair<string, int>> _coupons = new Dictionary<string, KeyValuePair<string, int>>(StringComparer.OrdinalIgnoreCase);
        static readonly List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();
        static PlayFabPump _pump;

        /// <summary>
        /// Server time here is a fixed start plus the seconds since startup, so every run begins at
        /// the same moment; the PlayFab service reports the actual current UTC time.
        /// </summary>
        public static DateTime ServerTime => ClockStart.AddSeconds(Time.realtimeSinceStartup);
        public static IReadOnlyDictionary<string, string> TitleData => _titleData;
        public static int PendingReplies => _queue.Count;

        public static void Reset()
        {
            Accounts.Clear();
            CurrentAccount = null;
            _titleData.Clear();
            _coupons.Clear();
            _queue.Clear();
            PlayFabSettings.TitleId = null;
            PlayFabGoogleCloudMessaging._RegistrationReadyCallback = null;
            PlayFabGoogleCloudMessaging._RegistrationCallback = null;
            PlayFabGoogleCloudMessaging._MessageCallback = null;
            PlayFabGoogleCloudMessaging.Token = null;
            PlayFabAndroidPlugin.SenderId = null;
        }

        public static void SetTitleData(string key, string value)
        {
            if (value == null)
                _titleData.Remove(key);
            else
                _titleData[key] = value;
        }

        public static void AddCoupon(string code, string virtualCurrency, int amount)
        {
            _coupons[code] = new KeyValuePair<string, int>(virtualCurrency, amount);
        }

        public static PlayFabAccount CreateAccount(string googleToken)
        {
            // Ids here have the 16 hex digits of PlayFab ids, but are given in sequence from a
            // fixed number, one per account created since Reset, so each run repeats them.
            var account = new PlayFabAccount { PlayFabId = (0x5E1F00A0 + Accounts.Count).ToString("X16"), GoogleToken = googleToken };
            Accounts.Add(account);
            return account;
        }

        internal static void Enqueue(Action reply)
        {
            if (_pump == null)
            {
                var go = new GameObject("PlayFabHttp");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _pump = go.AddComponent<PlayFabPump>();
            }
            // Each reply runs on the first pump update after the frame it was queued in, with no
            // network delay, timeout or dropped call; the SDK waits on a real HTTP response.
            _queue.Add(new KeyValuePair<int, Action>(Time.frameCount, reply));
        }

        internal static void Deliver()
        {
            for (int i = 0; i < _queue.Count;)
            {
                if (_queue[i].Key == Time.frameCount)
                {
                    ++i;
                    continue;
                }
                var reply = _queue[i].Value;
                _queue.RemoveAt(i);
                try
                {
                    reply();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static KeyValuePair<string, int> Redeem(PlayFabAccount account, string code)
        {
            KeyValuePair<string, int> coupon;
            if (code == null || !_coupons.TryGetValue(code, out coupon))
                throw new PlayFabFault(PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found");
            if (account.RedeemedCoupons.Contains(code))
                throw new PlayFabFault(PlayFabErrorCode.CouponAlreadyRedeemed, "Coupon already redeemed");
            int balance = account.Change(coupon.Key, coupon.Value);
            account.RedeemedCoupons.Add(code);
            return new KeyValuePair<string, int>(coupon.Key, balance);
        }

        static object Arg(object parameters, string name)
        {
            var dictionary = parameters as IDictionary;
            if (dictionary != null)
                return dictionary.Contains(name) ? dictionary[name] : null;
            var property = parameters == null ? null : parameters.GetType().GetProperty(name);
            return property == null ? null : property.GetValue(parameters);
        }

        static int IntArg(object parameters, string name)
        {
            object value = Arg(parameters, name);
            int n = value == null ? -1 : Convert.ToInt32(value);
            if (n < 0)
                throw new PlayFabFault(PlayFabErrorCode.InvalidParams, name + " must be a number not below 0");
            return n;
        }

        internal static ExecuteCloudScriptResult RunCloudScript(PlayFabAccount a, ExecuteCloudScriptRequest request)
        {
            var result = new ExecuteCloudScriptResult { Logs = new List<LogStatement>() };
            var p = request.FunctionParameter;
            try
            {
                switch (request.FunctionName)
                {
                    case "checkAndSubtractVirtualCurrency":
                    {
                        string vc = (string)Arg(p, "virtualCurrency");
                        int num = IntArg(p, "numModified");
                        bool check = a.GetCurrency(vc) >= num;
                        int balance = check ? a.Change(vc, -num) : a.GetCurrency(vc);
                        int recharge = vc == "PP" ? a.SecondsToRecharge() : 0;
                        result.FunctionResult = new JsonObject { { "check", check }, { "numModified", (ulong)balance }, { "rechargeTime", (ulong)recharge } };
                        break;
                    }
                    case "tradeVirtualCurrency":
                    {
                        string from = (string)Arg(p, "virtualCurrencyFrom"), to = (string)Arg(p, "virtualCurrencyTo");
                        int numFrom = IntArg(p, "numFrom"), numTo = IntArg(p, "numTo");
                        a.GetCurrency(to);
                        bool check = a.GetCurrency(from) >= numFrom;
                        if (check)
                        {
                            a.Change(from, -numFrom);
                            a.Change(to, numTo);
                        }
                        result.FunctionResult = new JsonObject { { "check", check }, { "numModifiedFrom", (ulong)a.GetCurrency(from) }, { "numModifiedTo", (ulong)a.GetCurrency(to) } };
                        break;
                    }
                    case "customCoupon":
                    case "redeemCouponEx":
                    {
                        var reward = Redeem(a, (string)Arg(p, "couponCode"));
                        result.FunctionResult = new JsonObject { { "rewardVC", reward.Key }, { "rewardBalance", (ulong)reward.Value } };
                        break;
                    }
                    default:
                        result.Error = new ScriptExecutionError();
                        break;
                }
            }
            catch (PlayFabFault fault)
            {
                var apiError = new JsonObject { { "code", 400UL }, { "error", fault.Code.ToString() }, { "errorCode", (ulong)fault.Code }, { "errorMessage", fault.Message } };
                result.Logs.Add(new LogStatement { Data = new JsonObject { { "apiError", apiError } } });
                result.Error = new ScriptExecutionError { StackTrace = "Error: " + fault.Message + "\n    at handlers." + request.FunctionName };
                result.FunctionResult = null;
            }
            return result;
        }
    }

    sealed class PlayFabPump : MonoBehaviour
    {
        void Update()
        {
            PlayFabStandIn.Deliver();
        }
    }
}
