// Stand-in for UnityEngine.Advertisements (Unity Ads): no ad is ever ready unless a test sets TestFill.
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
        // Test switch: when on, placements of an initialized SDK are filled.
        public static bool TestFill;
        // Test switch: how the viewer ends a filled ad.
        public static ShowResult TestResult = ShowResult.Finished;

        private static bool isInitialized;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = !string.IsNullOrEmpty(gameId);
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && TestFill;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = IsReady(placementId) ? TestResult : ShowResult.Failed;
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
