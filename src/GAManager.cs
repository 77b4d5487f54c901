using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

public class GAManager : SingeltonBase<GAManager> {
    /// <summary>
    /// Hands the three progression names straight to GameAnalytics.
    /// </summary>
    public void LogProgressionEvent(GAProgressionStatus status, string progression1, string progression2, string progression3) {
        GameAnalytics.ProgressionEvent(status, progression1, progression2, progression3);
    }
}
