// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy 2.x/3.x API): ads load, show nothing and report they were watched.
using System;
using System.Collections.Generic;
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
        // Placements whose ad is on screen; each is ready again once its result is reported.
        private static readonly HashSet<string> showing = new HashSet<string>();

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            showing.Clear();
        }

        /// <summary>
        /// Every placement has an ad ready once the SDK is initialized, except while it is being shown.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return isInitialized && !showing.Contains(placementId);
        }

        /// <summary>
        /// Shows nothing; on the next frame the result callback hears the ad was watched to the end.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            showing.Add(placementId);
            FrameHook.NextFrame(() =>
            {
                showing.Remove(placementId);
                showOptions?.resultCallback?.Invoke(result);
            });
        }
    }
}
