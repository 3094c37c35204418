// Stand-in for Unity's ad service: whether an ad is ready (ADS_READY) and how the viewer ends it
// (ADS_RESULT) come from settings; by default it is ready and watched to the end.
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
        public static bool IsReady(string placementId) => Settings.Get("ADS_READY", "yes") != "no";

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? Settings.Get("ADS_RESULT", ShowResult.Finished) : ShowResult.Failed;
            Debug.Log($"Ad {placementId} shown: {result}");
            showOptions.resultCallback?.Invoke(result);
        }

        public static class Banner
        {
            public static void Show() => Debug.Log("Ad banner shown");

            public static void Hide() => Debug.Log("Ad banner hidden");
        }
    }
}
