// Stand-in for Stan's Assets SPFacebook (Facebook sign-in): login succeeds with a stand-in user who has no friends;
// posting reports done.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Answers every call on a later frame through StandInDeferred and makes no network request.
    /// Scopes, share fields and the friends limit are ignored, and login never cancels. FB here is
    /// an empty class, unlike the Facebook SDK's FB with its sign-in and API calls.
    /// </summary>
    internal static class FB
    {
    }
}

public enum FB_ProfileImageSize
{
    square
}

public class FB_Result
{
    public FB_Result(string error)
    {
        Error = error;
    }

    public string Error { get; private set; }

    public bool IsSucceeded
    {
        get { return Error == null; }
    }

    public bool IsFailed
    {
        get { return Error != null; }
    }
}

public class FB_LoginResult : FB_Result
{
    public FB_LoginResult(string accessToken, string userId) : base(null)
    {
        AccessToken = accessToken;
        UserId = userId;
    }

    public string AccessToken { get; private set; }
    public string UserId { get; private set; }

    public bool IsCanceled
    {
        get { return IsSucceeded && AccessToken == null; }
    }
}

public class FB_PostResult : FB_Result
{
    public FB_PostResult() : base(null)
    {
    }
}

public class FB_AppRequestResult : FB_Result
{
    FB_AppRequestResult() : base(null)
    {
    }

    /// <summary>
    /// Neither property is ever set in this stub, so both stay null. With the private constructor,
    /// no app request result is ever made, and OnAppRequestCompleteAction is never raised.
    /// </summary>
    public string ReuqestId { get; }
    public List<string> Recipients { get; }
}

public class FB_UserInfo
{
    readonly Dictionary<FB_ProfileImageSize, Texture2D> _images = new Dictionary<FB_ProfileImageSize, Texture2D>();

    public FB_UserInfo(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }

    public event Action<FB_UserInfo> OnProfileImageLoaded;

    public void LoadProfileImage(FB_ProfileImageSize size)
    {
        StandInDeferred.Next(() =>
        {
            // Every size gives a blank 50 by 50 texture here, not the user's downloaded picture.
            _images[size] = new Texture2D(50, 50);
            if (OnProfileImageLoaded != null)
            {
                OnProfileImageLoaded(this);
            }
        });
    }

    public Texture2D GetProfileImage(FB_ProfileImageSize size)
    {
        Texture2D image;
        _images.TryGetValue(size, out image);
        return image;
    }
}

public class SPFacebook : Singleton<SPFacebook>
{
    Action _initComplete;
    Action<FB_LoginResult> _authComplete;
    Action<FB_Result> _userDataComplete;
    Action<FB_Result> _friendsDataComplete;
    Action _logOut;
    Action<FB_AppRequestResult> _appRequestComplete;
    Action<FB_PostResult> _postingComplete;
    string _userId;

    public static event Action OnInitCompleteAction
    {
        add { Instance._initComplete += value; }
        remove { if (HasInstance) Instance._initComplete -= value; }
    }

    public static event Action<FB_LoginResult> OnAuthCompleteAction
    {
        add { Instance._authComplete += value; }
        remove { if (HasInstance) Instance._authComplete -= value; }
    }

    public static event Action<FB_Result> OnUserDataRequestCompleteAction
    {
        add { Instance._userDataComplete += value; }
        remove { if (HasInstance) Instance._userDataComplete -= value; }
    }

    public static event Action<FB_Result> OnFriendsDataRequestCompleteAction
    {
        add { Instance._friendsDataComplete += value; }
        remove { if (HasInstance) Instance._friendsDataComplete -= value; }
    }

    public static event Action OnLogOut
    {
        add { Instance._logOut += value; }
        remove { if (HasInstance) Instance._logOut -= value; }
    }

    public static event Action<FB_AppRequestResult> OnAppRequestCompleteAction
    {
        add { Instance._appRequestComplete += value; }
        remove { if (HasInstance) Instance._appRequestComplete -= value; }
    }

    public static event Action<FB_PostResult> OnPostingCompleteAction
    {
        add { Instance._postingComplete += value; }
        remove { if (HasInstance) Instance._postingComplete -= value; }
    }

    public bool IsLoggedIn
    {
        get { return AccessToken != null; }
    }

    public string AccessToken { get; private set; }
    public FB_UserInfo userInfo { get; private set; }
    public Dictionary<string, FB_UserInfo> friends { get; } = new Dictionary<string, FB_UserInfo>();

    public void Init()
    {
        StandInDeferred.Next(() =>
        {
            if (_initComplete != null)
            {
                _initComplete();
            }
        });
    }

    public void Login(params string[] scopes)
    {
        StandInDeferred.Next(() =>
        {
            if (_userId == null)
            {
                _userId = "1" + StandInDeferred.Digits(15);
            }
            AccessToken = "EAAB" + Guid.NewGuid().ToString("N");
            if (_authComplete != null)
            {
                _authComplete(new FB_LoginResult(AccessToken, _userId));
            }
        });
    }

    public void Logout()
    {
        AccessToken = null;
        userInfo = null;
        if (_logOut != null)
        {
            _logOut();
        }
    }

    public void LoadUserData()
    {
        StandInDeferred.Next(() =>
        {
            userInfo = IsLoggedIn ? new FB_UserInfo(_userId) : null;
            if (_userDataComplete != null)
            {
                _userDataComplete(new FB_Result(IsLoggedIn ? null : "Not logged in"));
            }
        });
    }

    public void LoadFrientdsInfo(int limit)
    {
        StandInDeferred.Next(() =>
        {
            if (_friendsDataComplete != null)
            {
                _friendsDataComplete(new FB_Result(IsLoggedIn ? null : "Not logged in"));
            }
        });
    }

    public void FeedShare(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference)
    {
        StandInDeferred.Next(() =>
        {
            if (_postingComplete != null)
            {
                _postingComplete(new FB_PostResult());
            }
        });
    }
}
