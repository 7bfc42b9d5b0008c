// Stand-in for Unity Ads (UnityEngine.Advertisements): initialises, but no ad ever becomes ready; a Show anyway
// reports Failed on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public enum DebugLevel
        {
            NONE = 0
        }

        public static DebugLevel debugLevel { get; set; }
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }

        public static bool isSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Only sets isInitialized and ignores the game id, whereas Unity Ads starts its service
        /// with that id.
        /// </summary>
        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return IsReady(null);
        }

        public static bool IsReady(string placementId)
        {
            return false;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                StandInDeferred.Next(() => showOptions.resultCallback(ShowResult.Failed));
            }
        }
    }
}
