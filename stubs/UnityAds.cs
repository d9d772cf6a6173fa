// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is fetched or played. Initialize marks
// it initialized; a rewarded ad then counts as watched to the end, and fails while it is not.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        public static bool isInitialized;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log($"Unity Ads initialized (game {gameId}, test mode {testMode})");
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log(isInitialized ? $"Unity Ads: {placementId} watched to the end" : $"Unity Ads: {placementId} failed, not initialized");
            showOptions.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
