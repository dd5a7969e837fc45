// Stand-in for Unity's ad service (UnityEngine.Advertisements): no ad network; Show prints that an ad
// is shown and reports it finished.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public enum DebugLevel { NONE }

        public static bool isSupported { get { return true; } }
        public static bool allowPrecache;
        public static DebugLevel debugLevel;

        public static void Initialize(string appId, bool testMode) { }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Ad shown");
            if (options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public enum ShowResult { Failed, Skipped, Finished }
}
