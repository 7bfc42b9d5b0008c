// Stand-in for Stan's Assets Android Native Google Play services: GooglePlayConnection (sign-in succeeds with a
// stand-in player), GooglePlayManager (player, OAuth token made at run time, achievements kept in a list).
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public enum GP_ConnectionResultCode
{
    SUCCESS = 0,
    SERVICE_MISSING = 1,
    SERVICE_VERSION_UPDATE_REQUIRED = 2,
    SERVICE_DISABLED = 3,
    SERVICE_INVALID = 9
}

public enum GP_PlayServicesStatus
{
    SUCCESS = 0
}

public enum GP_GamesStatusCodes
{
    STATUS_OK = 0,
    STATUS_ACHIEVEMENT_UNLOCK_FAILED = 3000,
    STATUS_ACHIEVEMENT_UNKNOWN = 3001,
    STATUS_ACHIEVEMENT_UNLOCKED = 3003
}

public enum GPAchievementState
{
    STATE_UNLOCKED = 0,
    STATE_REVEALED = 1
}

public class GooglePlayConnectionResult
{
    public GooglePlayConnectionResult(GP_ConnectionResultCode code)
    {
        this.code = code;
    }

    public GP_ConnectionResultCode code { get; private set; }

    public bool IsSuccess
    {
        get { return code == GP_ConnectionResultCode.SUCCESS; }
    }
}

public class GooglePlayResult
{
    public GooglePlayResult(GP_GamesStatusCodes response)
    {
        Response = response;
    }

    public GP_GamesStatusCodes Response { get; private set; }

    public bool IsSucceeded
    {
        get { return Response == GP_GamesStatusCodes.STATUS_OK; }
    }
}

public class GP_AchievementResult : GooglePlayResult
{
    public string achievementId;

    public GP_AchievementResult(GP_GamesStatusCodes response, string id) : base(response)
    {
        achievementId = id;
    }
}

public class GPAchievement
{
    public string Id;
    public string Name;
    public GPAchievementState State = GPAchievementState.STATE_REVEALED;
}

public class GooglePlayerTemplate
{
    public GooglePlayerTemplate()
    {
        // OnSignedIn makes this once and reuses it, so reconnecting keeps the same player.
        playerId = "g" + StandInDeferred.Digits(20);
        name = "Player" + playerId.Substring(15);
    }

    public string playerId { get; private set; }
    public string name { get; private set; }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    Action<GooglePlayConnectionResult> _resultReceived;
    Action _playerConnected;
    bool _connecting;

    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived
    {
        add { Instance._resultReceived += value; }
        remove { if (HasInstance) Instance._resultReceived -= value; }
    }

    public static event Action ActionPlayerConnected
    {
        add { Instance._playerConnected += value; }
        remove { if (HasInstance) Instance._playerConnected -= value; }
    }

    public bool IsConnected { get; private set; }

    public void Connect()
    {
        // Calling Connect while already connected, or while a connection is pending, does nothing,
        // so no second callback is raised.
        if (IsConnected || _connecting)
        {
            return;
        }
        _connecting = true;
        StandInDeferred.Next(() =>
        {
            _connecting = false;
            IsConnected = true;
            // The player is set before the handlers run, so they can already read
            // GooglePlayManager.player.
            GooglePlayManager.Instance.OnSignedIn();
            if (_playerConnected != null)
            {
                _playerConnected();
            }
            if (_resultReceived != null)
            {
                _resultReceived(new GooglePlayConnectionResult(GP_ConnectionResultCode.SUCCESS));
            }
        });
    }

    public void Disconnect()
    {
        // Only clears the flag; the player and the token are kept and no event is raised.
        IsConnected = false;
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    Action<string> _tokenLoaded;
    Action<GooglePlayResult> _achievementsLoaded;
    Action<GP_AchievementResult> _achievementUpdated;
    GooglePlayerTemplate _account;

    public static event Action<string> ActionOAuthTokenLoaded
    {
        add { Instance._tokenLoaded += value; }
        remove { if (HasInstance) Instance._tokenLoaded -= value; }
    }

    public static event Action<GooglePlayResult> ActionAchievementsLoaded
    {
        add { Instance._achievementsLoaded += value; }
        remove { if (HasInstance) Instance._achievementsLoaded -= value; }
    }

    public static event Action<GP_AchievementResult> ActionAchievementUpdated
    {
        add { Instance._achievementUpdated += value; }
        remove { if (HasInstance) Instance._achievementUpdated -= value; }
    }

    public GooglePlayerTemplate player { get; private set; }
    public string loadedAuthToken { get; private set; } = string.Empty;
    public List<GPAchievement> Achievements { get; } = new List<GPAchievement>();
    public int AchievementsUIShownCount { get; private set; }

    internal void OnSignedIn()
    {
        if (_account == null)
        {
            _account = new GooglePlayerTemplate();
        }
        player = _account;
    }

    public GP_PlayServicesStatus GetPlayServicesStatus()
    {
        return GP_PlayServicesStatus.SUCCESS;
    }

    public void LoadToken()
    {
        StandInDeferred.Next(() =>
        {
            // Connection is checked when the callback runs, so a token loaded while disconnected
            // is empty.
            loadedAuthToken = GooglePlayConnection.Instance.IsConnected ? "ya29." + Guid.NewGuid().ToString("N") : string.Empty;
            if (_tokenLoaded != null)
            {
                _tokenLoaded(loadedAuthToken);
            }
        });
    }

    public void InvalidateToken(string token)
    {
        StandInDeferred.Next(() =>
        {
            if (loadedAuthToken == token)
            {
                loadedAuthToken = string.Empty;
            }
        });
    }

    public void LoadAchievements()
    {
        StandInDeferred.Next(() =>
        {
            if (_achievementsLoaded != null)
            {
                // Reports OK without loading anything, so Achievements only ever holds entries
                // added by UnlockAchievementById.
                _achievementsLoaded(new GooglePlayResult(GP_GamesStatusCodes.STATUS_OK));
            }
        });
    }

    public void UnlockAchievementById(string achievementId)
    {
        StandInDeferred.Next(() =>
        {
            GPAchievement a = Achievements.Find(x => x.Id == achievementId);
            if (a == null)
            {
                a = new GPAchievement();
                a.Id = achievementId;
                a.Name = achievementId;
                Achievements.Add(a);
            }
            a.State = GPAchievementState.STATE_UNLOCKED;
            if (_achievementUpdated != null)
            {
                _achievementUpdated(new GP_AchievementResult(GP_GamesStatusCodes.STATUS_OK, achievementId));
            }
        });
    }

    public void ShowAchievementsUI()
    {
        // Shows no UI; it only counts the calls so tests can read the count.
        AchievementsUIShownCount++;
    }
}
