/*
 * Shows a rewarded ad through one of two providers and reports completion through one stored
 * callback. AdvertisingShow tries the Unity Ads helper first, then the AppLovin helper, and runs
 * the callback at once if neither provider is ready. Initialize must run first so that both SDKs
 * are set up.
 */
using UnityEngine;

public class AdsManager : NsSingletonBehaviour<AdsManager>
{
    /// <summary>
    /// Only the callback from the latest AdvertisingShow call is kept. Only AdvertisingFinished
    /// runs it, because the skipped, failed and continued handlers are empty.
    /// </summary>
    System.Action m_adsResult;

    public void Initialize()
    {
        UnityAdsHelper.Init();
        ApplovinHelper.Init("AdsManager");
    }

    public void AdvertisingShow(System.Action adsResult = null)//변수를 Action class로 선언해서 추가, 값을 넘겨준다.
    {
        m_adsResult = adsResult;
        if (UnityAdsHelper.IsReady())
        {
            UnityAdsHelper.ShowAd(null,
            AdvertisingFinished,
            AdvertisingSkiped,
            AdvertisingFailed,
            AdvertisingContinued);
        }
        else if (ApplovinHelper.IsReady())
        {
            ApplovinHelper.ShowAd();
        }
        else if (m_adsResult != null)
        {
            m_adsResult();
        }
    }

    public void AdvertisingFinished()
    {
        if (m_adsResult != null)
        {
            m_adsResult();
        }
    }
    public void AdvertisingSkiped()
    {
    }
    public void AdvertisingFailed()
    {
    }
    public void AdvertisingContinued()
    {
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            return;
        }
    }

    /// <summary>
    /// A VIDEOSTOPPED event goes through the same completion path as a finished Unity ad. A
    /// HIDDENREWARDED event reloads both AppLovin ad kinds so that IsReady can succeed next time.
    /// </summary>
    private void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("VIDEOSTOPPED"))
            AdvertisingFinished();
		else if( ev.Contains("HIDDENREWARDED"))
		{
			AppLovin.LoadRewardedInterstitial();
			AppLovin.PreloadInterstitial();
		}
    }
}
