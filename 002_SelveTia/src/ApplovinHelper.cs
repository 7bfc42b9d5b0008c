/*
 * Static wrapper over the AppLovin SDK. Init loads both ad kinds and names the GameObject that
 * receives events. IsReady checks only the preloaded interstitial, while ShowAd shows the rewarded
 * interstitial.
 */
using UnityEngine;

public class ApplovinHelper
{
    public static void Init(string eventListenerGameObjectName)
    {
        AppLovin.InitializeSdk();
        AppLovin.LoadRewardedInterstitial();
        AppLovin.PreloadInterstitial();
        AppLovin.SetUnityAdListener(eventListenerGameObjectName);
    }

    public static bool IsReady()
    {
        if (AppLovin.HasPreloadedInterstitial())
        {
            return true;
        }
        // When nothing is preloaded, a new preload is started and false is returned, so a later
        // call may succeed.
        AppLovin.PreloadInterstitial();
        return false;
    }

    public static void ShowAd()
    {
        AppLovin.ShowRewardedInterstitial();
    }
}
