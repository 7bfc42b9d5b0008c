// Stand-in for the AppLovin Unity plug-in (AppLovin): no ad ever loads, so none is ready and none is shown.
public static class AppLovin
{
    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
    }

    public static void LoadRewardedInterstitial()
    {
    }

    public static void PreloadInterstitial()
    {
    }

    public static bool HasPreloadedInterstitial()
    {
        return false;
    }

    public static void ShowRewardedInterstitial()
    {
    }
}
