// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy 2.x/3.x API): ads load, show nothing and report they were watched.
using System;
using StandIns;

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
        private static bool isInitialized;

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        /// <summary>
        /// Every placement has an ad ready once the SDK is initialized.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        /// <summary>
        /// Shows nothing; on the next frame the result callback hears the ad was watched to the end.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            FrameHook.NextFrame(() => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
