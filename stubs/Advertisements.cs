// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements), an ad service that is not rebuilt.
// It behaves as the SDK's test mode: an ad is ready, shows (printed) and finishes. A test's own
// call may set TestReady or TestResult to see the other answers.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool TestReady = true;
        public static ShowResult TestResult = ShowResult.Finished;

        public static bool IsReady(string placementId) { return TestReady; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = TestReady ? TestResult : ShowResult.Failed;
            Console.WriteLine("ad: video " + placementId + " " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
