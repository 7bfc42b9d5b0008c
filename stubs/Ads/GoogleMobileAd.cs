// Stand-in for Stan's Assets Android Native AdMob (GoogleMobileAd, AndroidADBanner): banner calls are accepted, no
// banner ever loads or shows.
using UnityEngine;

public enum GADBannerSize
{
    SMART_BANNER
}

public class AndroidADBanner
{
    public AndroidADBanner(int id)
    {
        this.id = id;
    }

    public int id { get; private set; }
    public bool ShowOnLoad { get; set; }

    public void Show()
    {
    }

    public void Hide()
    {
    }
}

public static class GoogleMobileAd
{
    static int _lastBannerId;

    public static bool IsInited { get; private set; }

    public static void Init()
    {
        IsInited = true;
    }

    public static void AddKeyword(string keyword)
    {
    }

    public static void TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
    {
    }

    public static AndroidADBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        return new AndroidADBanner(++_lastBannerId);
    }

    public static void DestroyBanner(int id)
    {
    }
}
