// Stand-in for the Unity Ads service. Nothing is ready unless the environment variable
// UNITY_ADS_READY is 1 (read at each call); a shown video reports that it finished.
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode)
        {
        }

        public static bool IsReady(string placementId)
        {
            return Environment.GetEnvironmentVariable("UNITY_ADS_READY") == "1";
        }

        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
