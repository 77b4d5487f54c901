using UnityEngine;
using System.Collections;

/// <summary>
/// On the car: the level's status, its allowed hits, and how it ends.
/// </summary>
public class WheelControllerGenericNew : MonoBehaviour {
    public class Status {
        public int turn, indi, lastIndi;
        public bool engine, seatbelt, isWiper, isHazard, sportsMode;
    }

    public static Status curStatus = new Status();
    public static int NumberOfHitsAllowed;
    public static bool isFirstTime = true;      // until the belt is first fastened
    public static bool isLevelFinished;

    public int hitsAllowed = 3;                 // set in the scene
    Vector3 startPosition;

    void Start() {
        curStatus = new Status();
        isLevelFinished = false;
        UserPrefs.mistakes = 0;
        NumberOfHitsAllowed = hitsAllowed;
        startPosition = transform.position;
    }

    public void levelFailed(float delay) {
        isLevelFinished = true;
        Invoke("showLevelFailed", delay);
    }

    public void levelCompleted(float delay) {
        isLevelFinished = true;
        Invoke("showLevelComplete", delay);
    }

    void showLevelFailed() {
        GameManager.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LEVELFAILED);
    }

    void showLevelComplete() {
        GameManager.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LEVELCOMPLETE);
    }

    // Back where the level began, standing still.
    public void Respawn() {
        transform.position = startPosition;
        GetComponent<EVP.VehicleController>().speed = 0;
    }
}
