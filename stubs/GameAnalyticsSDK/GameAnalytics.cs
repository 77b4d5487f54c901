// Stand-in for the analytics service (not the service): progression events go to the log.
using UnityEngine;

namespace GameAnalyticsSDK {
    public enum GAProgressionStatus { Start }

    public static class GameAnalytics {
        public static void ProgressionEvent(GAProgressionStatus status, string progression1, string progression2, string progression3) {
            Debug.Log("Progression " + status + ": " + progression1 + " " + progression2 + " " + progression3);
        }
    }
}
