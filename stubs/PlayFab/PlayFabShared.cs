// Stand-in for PlayFab's shared SDK types: PlayFabSettings, PlayFabError(Code), the GCM push plug-in, PlayFab.Json.JsonObject.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        LinkedAccountAlreadyClaimed = 1012,
        InvalidFacebookToken = 1013,
        CouponCodeNotFound = 1016,
        NameNotAvailable = 1058,
        InsufficientFunds = 1059,
        NotAuthenticated = 1074,
        InvalidVirtualCurrency = 1077,
        InvalidReceipt = 1080,
        ServiceUnavailable = 1123,
        InvalidGoogleToken = 1163,
        CouponAlreadyRedeemed = 1226
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return string.Format("/Client: {0} ({1}) {2}", Error, (int)Error, ErrorMessage);
        }

        public override string ToString()
        {
            return GenerateErrorReport();
        }
    }

    sealed class PlayFabFault : Exception
    {
        public readonly PlayFabErrorCode Code;

        public PlayFabFault(PlayFabErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }

    public static class PlayFabGoogleCloudMessaging
    {
        public static Action<bool> _RegistrationReadyCallback;
        public static Action<string, string> _RegistrationCallback;
        public static Action<string> _MessageCallback;
        public static string Token;

        public static void GetToken()
        {
            // The token here is built from the sender id on a later frame, with an error text only
            // when Init was never called; the Android plug-in gets a real registration token from
            // Google's messaging service instead.
            PlayFabStandIn.Enqueue(() =>
            {
                Token = "gcm-" + PlayFabAndroidPlugin.SenderId;
                if (_RegistrationCallback != null)
                    _RegistrationCallback(Token, PlayFabAndroidPlugin.SenderId == null ? "not initialized" : null);
            });
        }
    }

    public static class PlayFabAndroidPlugin
    {
        public static string SenderId;

        public static void Init(string senderId)
        {
            SenderId = senderId;
            PlayFabStandIn.Enqueue(() =>
            {
                if (PlayFabGoogleCloudMessaging._RegistrationReadyCallback != null)
                    PlayFabGoogleCloudMessaging._RegistrationReadyCallback(true);
            });
        }

        public static void UpdateRouting(bool enable)
        {
        }
    }
}

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object>
    {
    }
}
