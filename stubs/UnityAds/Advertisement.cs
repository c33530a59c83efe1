// Stand-in for Unity Ads (UnityEngine.Advertisements): not supported here. isSupported and IsReady() are false,
// Initialize does nothing, and Show reports Failed to the options' result callback.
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
        public static bool isSupported
        {
            get { return false; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
        }

        public static bool IsReady()
        {
            return false;
        }

        /// <summary>
        /// Shows nothing, unlike Unity Ads, which shows an ad.
        /// </summary>
        public static void Show()
        {
        }

        public static void Show(ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Failed);
            }
        }
    }
}
