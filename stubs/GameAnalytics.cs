// Stand-in for the GameAnalytics SDK: an event is logged, not sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
            => Debug.Log("Analytics: " + progressionStatus + " " + progression01);
    }
}

namespace GameAnalyticsSDK.Events { }
