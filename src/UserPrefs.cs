using UnityEngine;
using System.Collections;

// The player's progress and settings.
public static class UserPrefs {
    public static int currentLevel = 1;
    public static int currentEpisode = 1;
    public static int[] unlockLevelsArrays = { 1, 1, 1 };    // progress value for each episode
    public static bool isTutorialShown;
    public static int accelerometerFactor;                   // 0 wheel, 1 tilt, 2 buttons
    public static int mistakes;
}
