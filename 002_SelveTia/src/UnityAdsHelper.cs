/*
 * Static wrapper over Unity Advertisements. Init initializes the SDK with the Android game ID when
 * the platform is supported and it is not initialized yet, and IsReady starts Init lazily. All
 * ShowAd overloads funnel into the five-argument version, which stores the callbacks in static
 * fields and then either shows the ad or reports failure at once. HandleShowResult dispatches on
 * the result and then runs the continue callback.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsHelper
{
	/// <summary>
	/// These statics hold only the callbacks from the latest ShowAd call; each new call replaces
	/// all four.
	/// </summary>
	private static Action _handleFinished = null;
	private static Action _handleSkipped = null;
	private static Action _handleFailed = null;
	private static Action _onContinue = null;

	public static string unityAdsIosGameID = string.Empty;
	public static string unityAdsAndroidGameID = "YOUR_UNITY_ADS_ANDROID_GAME_ID";

    public static void Init()
    {
		string gameId = null;
		// The game ID is always taken from the Android field; the iOS field is not read here.
		gameId = unityAdsAndroidGameID;

        Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
        // On an unsupported platform this only warns, and when the SDK is already initialized it
        // does nothing.
        if( !Advertisement.isSupported ) 
        {
            Debug.LogWarning("Unity Ads is not supported on the current runtime platform.");
        }
        else if(!Advertisement.isInitialized)
        {
            if (string.IsNullOrEmpty(gameId))
            {
                Debug.LogError("The game ID value is not set. A valid game ID is required to initialize Unity Ads.");
            }
            else
            {
                Advertisement.Initialize(gameId);
            }
        }
    }

	public static bool isShowing
	{
		get { return Advertisement.isShowing; }
	}

	public static bool isSupported
	{
		get { return Advertisement.isSupported; }
	}
	public static bool isInitialized
	{
		get { return Advertisement.isInitialized; }
	}

	public static bool IsReady()
	{
		// When the SDK is not initialized, this starts Init and reports not ready for this call
		// even if initialization succeeds.
		if (IsInit() == false)
		{
			Init();
			return false;
		}
		return Advertisement.IsReady();
	}

	public static bool IsInit()
	{
		return Advertisement.isInitialized;
	}

	public static void ShowAd()
	{
		ShowAd( null, null, null, null, null );
	}

	public static void ShowAd( string zoneID )
	{
		ShowAd( zoneID, null, null, null, null );
	}

	public static void ShowAd( string zoneID, Action handleFinished )
	{
		ShowAd( zoneID, handleFinished, null, null, null );
	}

	public static void ShowAd( string zoneID, Action handleFinished, Action handleSkipped )
	{
		ShowAd( zoneID, handleFinished, handleSkipped, null, null );
	}

	public static void ShowAd( string zoneID, Action handleFinished, Action handleSkipped, Action handleFailed )
	{
		ShowAd( zoneID, handleFinished, handleSkipped, handleFailed, null );
	}

	public static void ShowAd( string zoneID, Action handleFinished, Action handleSkipped, Action handleFailed, Action onContinue )
	{
		// An empty zone becomes null, so the SDK uses its default placement and the warning prints
		// "default".
		if ( string.IsNullOrEmpty( zoneID ) )
		{
			zoneID = null;
		}

		_handleFinished = handleFinished;
		_handleSkipped = handleSkipped;
		_handleFailed = handleFailed;
		_onContinue = onContinue;

		if( Advertisement.IsReady( zoneID ) )
		{
			Debug.Log("Showing ad now...");

			// The outcome arrives later through HandleShowResult, which reads the statics stored
			// above.
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;

			Advertisement.Show( zoneID, options );
		}
		else
		{
			Debug.LogWarning( string.Format( "Unable to show ad. The ad placement zone {0} is not ready.",
				object.ReferenceEquals( zoneID, null ) ? "default" : zoneID ) );
            // When the placement is not ready the failure handler runs, then onContinue.
            if (handleFailed != null)
            {
                handleFailed();
            }
            if (onContinue != null)
            {
                onContinue();
            }
		}
	}

	private static void HandleShowResult(ShowResult result)
	{
		// Only Finished, Skipped and Failed have handlers. For example, Skipped runs
		// _handleSkipped and then _onContinue.
		switch ( result )
		{
			case ShowResult.Finished:
				Debug.Log( "The ad was successfully shown." );
				if ( object.ReferenceEquals( _handleFinished, null ) == false )
				{
					_handleFinished();
				}
				break;
			case ShowResult.Skipped:
				Debug.LogWarning( "The ad was skipped before reaching the end." );
				if ( object.ReferenceEquals( _handleSkipped, null ) == false )
				{
					_handleSkipped();
				}
				break;
			case ShowResult.Failed:
				Debug.LogError( "The ad failed to be shown." );
				if ( object.ReferenceEquals( _handleFailed, null ) == false )
				{
					_handleFailed();
				}
				break;
		}

        // Runs after every result, whatever its kind.
        if (object.ReferenceEquals(_onContinue, null) == false)
        {
            _onContinue();
        }
	}
}
