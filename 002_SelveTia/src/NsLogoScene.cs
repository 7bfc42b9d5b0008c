/*
 * Shows the logo with a fade-in and makes sure the internet and network-state permissions are
 * granted before calling the Android login. Alongside this, it waits for the PlayFab connection
 * before reserving the intro scene load. After each refusal the permission request is repeated,
 * until both permissions are granted.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsLogoScene : NsBaseGameScene
{
    public override void OnEnter()
    {
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetFadeIn(1f);
        NsCoroutine.RunCoroutine(CoroutinePlayLogo());

        // Request Multiple Permissions:
        if (PermissionsManager.IsPermissionGranted(AN_Permission.INTERNET) && PermissionsManager.IsPermissionGranted(AN_Permission.ACCESS_NETWORK_STATE))
        {
            TryToLogin();
        }
        else
        {
            // The larger font is used only for the permission explanation and is cleared once the
            // user confirms.
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetDialogboxFontSize(22);
                
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox
                (
                    Localization.Get("InfoPermission"), DislogBoxType.OneButton, () =>
                        {
                            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ClearDialogboxFontSize();

                            // The handler is subscribed once here and stays subscribed, so the
                            // repeated requests made after a refusal also report back to it.
                            PermissionsManager.ActionPermissionsRequestCompleted += HandlePermissionRequestCompleted;
                            PermissionsManager.Instance.RequestPermissions(AN_Permission.INTERNET, AN_Permission.ACCESS_NETWORK_STATE);
                        }
                );
        }
    }

    private void HandlePermissionRequestCompleted(AN_GrantPermissionsResult result)
    {
        bool granted = false;

        AN_PermissionState internetPState, statePState;
        if(result.RequestedPermissionsState.TryGetValue(AN_Permission.INTERNET, out internetPState) &&
            result.RequestedPermissionsState.TryGetValue(AN_Permission.ACCESS_NETWORK_STATE, out statePState))
        {
            // Counts as granted only when the result holds entries for both permissions and both
            // are GRANTED; a missing entry counts as refused.
            granted = ((internetPState == AN_PermissionState.GRANTED) && (AN_PermissionState.GRANTED == statePState));
        }

        if (granted)
        {
            TryToLogin();
        }
        else
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox
                (
                    Localization.Get("PermissionDenied"), DislogBoxType.OneButton, () =>
                    {
                        // Asks again; the answer returns to this handler, so each refusal leads
                        // back to this dialog.
                        PermissionsManager.Instance.RequestPermissions(AN_Permission.INTERNET, AN_Permission.ACCESS_NETWORK_STATE);
                    }
                );
        }
    }

    private void TryToLogin()
    {
        NsSingletonBehaviour<AndroidManager>.instance.Login();
    }

    /// <summary>
    /// Waits one unscaled second, then yields each step until PlayFab reports connected, and only
    /// then reserves the intro scene; this wait runs independently of the login.
    /// </summary>
    private System.Collections.Generic.IEnumerator<float> CoroutinePlayLogo()
    {
        yield return NsCoroutine.WaitForSecondsUnscaled(1f);

        for (; ; )
        {
            if (!NsSingletonBehaviour<NsPlayfabManager>.instance.isConntected)
            {
                yield return 0;
            }
            else
            {
                break;
            }
        }

        NsSingletonManaged<NsLoadingManager>.instance.ReserveSceneLoad(SceneType.IntroScene);
    }
}
