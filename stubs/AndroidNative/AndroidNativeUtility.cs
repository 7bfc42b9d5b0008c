// Stand-in for Stan's Assets Android Native: AndroidNativeUtility (locale from the machine's culture) and
// PermissionsManager (every requested permission is granted).
using System;
using System.Collections.Generic;
using System.Globalization;
using SA.Common.Pattern;

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
    Action<AN_Locale> _localeInfoLoaded;

    public static event Action<AN_Locale> LocaleInfoLoaded
    {
        add { Instance._localeInfoLoaded += value; }
        remove { if (HasInstance) Instance._localeInfoLoaded -= value; }
    }

    public void LoadLocaleInfo()
    {
        AN_Locale locale = new AN_Locale();
        locale.LanguageCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        StandInDeferred.Next(() =>
        {
            if (_localeInfoLoaded != null)
            {
                _localeInfoLoaded(locale);
            }
        });
    }
}

public class AN_Locale
{
    public string LanguageCode;
}

public enum AN_Permission
{
    INTERNET,
    ACCESS_NETWORK_STATE
}

public enum AN_PermissionState
{
    GRANTED = 0
}

public class AN_GrantPermissionsResult
{
    public AN_GrantPermissionsResult(Dictionary<AN_Permission, AN_PermissionState> states)
    {
        RequestedPermissionsState = states;
    }

    public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState { get; private set; }
}

public class PermissionsManager : Singleton<PermissionsManager>
{
    readonly HashSet<AN_Permission> _revoked = new HashSet<AN_Permission>();
    Action<AN_GrantPermissionsResult> _requestCompleted;

    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted
    {
        add { Instance._requestCompleted += value; }
        remove { if (HasInstance) Instance._requestCompleted -= value; }
    }

    public static bool IsPermissionGranted(AN_Permission permission)
    {
        // Every permission counts as granted until TestSetGranted revokes it, whereas the plug-in
        // asks Android.
        return !Instance._revoked.Contains(permission);
    }

    // Test hook: takes a permission away (or gives it back) so the game's request path can be exercised.
    public static void TestSetGranted(AN_Permission permission, bool granted)
    {
        if (granted)
        {
            Instance._revoked.Remove(permission);
        }
        else
        {
            Instance._revoked.Add(permission);
        }
    }

    public void RequestPermissions(params AN_Permission[] permissions)
    {
        Dictionary<AN_Permission, AN_PermissionState> states = new Dictionary<AN_Permission, AN_PermissionState>();
        foreach (AN_Permission p in permissions)
        {
            // Requesting a permission drops it from the revoked set, so it reads as granted from
            // then on; a permission listed twice gives one entry in the result.
            _revoked.Remove(p);
            states[p] = AN_PermissionState.GRANTED;
        }
        StandInDeferred.Next(() =>
        {
            if (_requestCompleted != null)
            {
                _requestCompleted(new AN_GrantPermissionsResult(states));
            }
        });
    }
}
