// Stand-in for the Unity Ads service (UnityEngine.Advertisements, API of the Unity 5 era): no ad is
// ready unless a test says so; a shown ad ends only when a test finishes it.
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
        static bool ready;
        static ShowOptions pending;


        public static bool IsReady(string placementId = null)
        {
            return ready;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            if (ready) pending = options ?? new ShowOptions();
        }

        /// <summary>Tests only: whether an ad is ready to show.</summary>
        public static void SetReadyForTests(bool isReady)
        {
            ready = isReady;
        }

        /// <summary>Tests only: ends the ad being shown with this result (calls its resultCallback).</summary>
        public static void FinishForTests(ShowResult result)
        {
            var o = pending;
            pending = null;
            if (o != null && o.resultCallback != null) o.resultCallback(result);
        }
    }
}
