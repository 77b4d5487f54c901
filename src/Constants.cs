using UnityEngine;
using System.Collections;

public class Constants {
    public enum GAME_MODE { Career, TimeTrial }
    /// <summary>
    /// Configure can set this by name, e.g. GameMode=TimeTrial.
    /// </summary>
    public static GAME_MODE GameMode = GAME_MODE.Career;

    // Rule messages
    public static string msgBeltError = "Fasten your seat belt!";
    public static string msgBeltCor = "Seat belt fastened!";
    public static string msgIndiError = "Wrong use of the indicator!";
    public static string msgnoIndiError = "No indicator before turning!";
    public static string msgIndiCor = "Indicator used well!";
    public static string msgNoCrossingError = "No crossing here!";
    public static string msgSignalError = "You jumped the signal!";
    public static string msgSignalCor = "You stopped at the signal!";
    public static string msgSpeedError = "Over the speed limit!";
    public static string msgCollision = "Collision!";

    // Points for each rule, shown with the unit xp
    public static int beltXP = 10, indiXP = 10, nocrossingXP = 15, signalXP = 20, speedXP = 15, collisionXP = 25;
    public static string xp = "XP";
}
