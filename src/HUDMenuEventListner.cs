/*
 * Runs the driving HUD of a Unity scene built with NGUI widgets. Button presses, an on-screen
 * steering wheel or the accelerometer become throttle, brake and steering inputs on an EVP vehicle
 * controller at each physics step, and speed, RPM, gear and a race timer are written back to
 * labels each frame. Toggle handlers for engine, seat belt, indicators, hazard, wipers, lights and
 * sports mode flip fields on WheelControllerGenericNew.curStatus, swap paired on/off button
 * objects and pass the change to the vehicle's visuals. Delayed coroutines blink buttons, show
 * tutorial hints and check indicator use, while the error and reward methods write text into the
 * shared static msg and show it on a fading panel. Start must run before the toggles are used,
 * because it fetches the tweens into static fields and resets every button.
 */
using UnityEngine;
using System.Collections;

public class HUDMenuEventListner : MonoBehaviour {
    public GameObject penalties;
    public GameObject Msprite;
    public GameObject Fsprite;

    public UILabel hitsAllowed;
    public UILabel hitsDone;

    //Tutorial objects
    public GameObject lv1_8, lv8_;
    public GameObject[] TutorialObjz;

    public GameObject CollectCash;
    public UILabel CollectCashCount;

    /// <summary>
    /// Cash gathered so far, recomputed in UpdateCash as ttlCash minus the amount still left.
    /// </summary>
    private int amountCollected;

    GameObject car;
    public EVP.VehicleController target; // Current selected Vehicle
    public EVP.VehicleManager vm; // VehicleManager
    DeviceOrientation orientation;      // Current orientation of Device

    public SteeringWheel steeringWheel; // Visual Steering Wheel

    AudioSource soundManagerAudio;
    /// <summary>
    /// Step added to the steering and throttle ramps on each FixedUpdate. Holding accelerate for 40
    /// steps gives 40 × 0.025 = 1.0 throttle.
    /// </summary>
    float factor = 0.025f;

    /// <summary>
    /// Local position of the message panel, captured in ini_Status; MoveLabel tweens the panel back
    /// to it after nudging it down.
    /// </summary>
    Vector3 org;

    /// <summary>
    /// True while the tutorial container is open. It keeps LateUpdate from showing the map and
    /// holds BlinkShout in its wait loop on levels up to 8.
    /// </summary>
    bool istut;
    /// <summary>
    /// Static, so these flags outlive this component while the app runs; Start resets the driving
    /// ones at each level load.
    /// </summary>
    public static bool isTutorialShown, isReverse, isAccel, isLeft, isRight, isBrakePressed;
    public static bool seatbelt, leftindi, rightindi, isReset;
    bool isTutorialPresent;
    bool isBackDrive;
    bool soundChanged;
    /// <summary>
    /// hazardon, lefton and righton hold the current blink phase of their buttons. invalidindi
    /// marks an indicator that was switched off automatically so indiError can pick its message.
    /// blinkSO lets BlinkShout re-show the shout-out.
    /// </summary>
    bool hazardon, lefton, righton, invalidindi, blinkSO;
    /// <summary>
    /// 1-based index into lights; position 1 is reported to the vehicle as lights off, because
    /// onClickLights passes lightsposition &gt; 1.
    /// </summary>
    private int lightsposition = 1;
    private int gearposition = 1;

    /// <summary>
    /// Total cash of the level, the base that UpdateCash subtracts the remaining amount from.
    /// </summary>
    public int ttlCash = 0;

    /// <summary>
    /// Steering value; FixedUpdate writes it to the vehicle only while it lies in −1..1.
    /// </summary>
    public static float steerPressedTime;
    public static float accelPressedTime;
    public static float reversePressedTime;
    public static float brakePressedTime;
    /// <summary>
    /// Display scale for vehicle speed. A speed of 10 shows as 26.
    /// </summary>
    public static float SpeedMultiplier = 2.6f;
    public float time;
    public GameObject lv1Shout;

    /// <summary>
    /// Assigned in Start from the off-state buttons. An enabled tween marks a pending tutorial hint
    /// on that button.
    /// </summary>
    public static TweenScale seatbeltTween, leftindiTween, rightindiTween, engineTween;
    /// <summary>
    /// Text shared by the error and reward methods, which set it just before ded_xp or inc_xp show
    /// it on the message panel.
    /// </summary>
    public static string msg = string.Empty;
    public static TweenScale msgTween;
    public static TweenPosition msgPosTween;
    public UIWidget msgPanel;

    // Speed, rpm, time labels
    public UISprite rpmSprite;
    public UILabel timerLabel;
    public UILabel speedLabel;
    public UILabel gearLabel;
    public UILabel rpmLabel;

    // MiniGame labels
    public UILabel MinusXPLbl;
    public UILabel PlusXPLbl;

    // cash left to pick or drop
    public UILabel cashLeft;

    // ShoutOut to efine goals
    public UILabel ShoutOut;

    // Game Control buttons
    public GameObject leftSteerBtn;       // left steering
    public GameObject rightSteerBtn;      // right steering
    public GameObject btnFwdDrive;        // forward motion
    public GameObject btnRwdDrive;        // backward motion
    public GameObject btnleftIndiOn;      // left turn on
    public GameObject btnleftIndiOff;     // left turn off
    public GameObject btnrightIndiOn;     // right turn on
    public GameObject btnrightIndiOff;    // right turn off
    public GameObject btnseatBeltOn;      // seat belt on
    public GameObject btnseatBeltOff;     // seat belt off
    public GameObject sportsModeOnBtn;	// sports mode on
    public GameObject sportsModeOffBtn;	// sports mode off
    public GameObject btnengineOn;        // start engine
    public GameObject btnengineOff;       // stop engine
    public GameObject horn;               // horn

    public GameObject[] lights;           // head lights with 4 modes off/min/avg/full
    public GameObject btnwiperOn;         // wipers on
    public GameObject btnwiperOff;        // wipers off
    public GameObject btnhazardOn;        // hazard on
    public GameObject btnhazardOff;       // hazard off

    // Others
    public GameObject speedometer;        // Car's speedometer
    public GameObject beltOn;             // belt on in midel of screen
    public GameObject beltOff;            // belt off in midel of screen

    // Messages
    public UIWidget TutorialContainer;
    UILabel currentTutorialLabel;
    public UILabel[] TutorialLabels;

    public GameObject ShowTutorialButtons, CloseTutorialButton;
    public GameObject N_Hit, N_Miss;

    public GameObject Top, Left, Bottom, Right, TL, BR, TR, BL;

    public GameObject cashObj, CashLBL;

    /// <summary>
    /// 1-based step counter; the label at index currentTutorialLabelNo − 1 is the one on screen.
    /// </summary>
    int currentTutorialLabelNo = 1;

    public TweenPosition tweener;

    public GameObject ShoutBG;

    public GameObject Map;

    /// <summary>
    /// Set by the first accelerate press; the timer in FixedUpdate only advances while it is true.
    /// </summary>
    public bool RacePressed = false;

    // Shout methods
    public void OnHit() {
        // Shows the hit marker and schedules hideHitMiss, which hides both markers after half a
        // second.
        N_Hit.SetActive(true);
        StartCoroutine(hideHitMiss());
    }

    public void OnMiss() {
        N_Miss.SetActive(true);
        StartCoroutine(hideHitMiss());
    }

    /// <summary>
    /// Hides both markers, so a hit and a miss shown close together vanish on the timer of the
    /// first one.
    /// </summary>
    IEnumerator hideHitMiss() {
        yield return new WaitForSeconds(0.5f);
        N_Miss.SetActive(false);
        N_Hit.SetActive(false);
    }

    public UISprite FwdDrive;
    public UISprite RwdDrive;

    /// <summary>
    /// Releases every driving input so the car is not left under throttle or steering, then hides
    /// the eight edge and corner objects and the cash label. The label returns only when cashAdded
    /// is non-zero above level 8; for example, 50 shows "+50$".
    /// </summary>
    public void PickUpCam(int cashAdded) {
        onReleaseAccelerateForward();
        onReleaseBrake();
        onReleaseTurnLeft();
        onReleaseTurnRight();

        Top.SetActive(false);
        Left.SetActive(false);
        Bottom.SetActive(false);
        Right.SetActive(false);

        TL.SetActive(false);
        BR.SetActive(false);
        TR.SetActive(false);
        BL.SetActive(false);

        cashObj.SetActive(false);

        if (cashAdded != 0 && UserPrefs.currentLevel > 8) {
            cashObj.SetActive(true);
            cashObj.GetComponent<UILabel>().text = "+" + cashAdded.ToString() + "$";
        }
    }

    public GameObject steerbtnsbg;

    /// <summary>
    /// Gender 1 shows Msprite and 2 shows Fsprite; any other value, including the default 0, leaves
    /// both sprites as they were.
    /// </summary>
    public void enableShoutOut(string Shout, int gender = 0) {
        if (gender == 1) {
            Msprite.SetActive(true);
            Fsprite.SetActive(false);
        } else if (gender == 2) {
            Msprite.SetActive(false);
            Fsprite.SetActive(true);
        }

        ShoutOut.text = Shout;

        blinkSO = true;
        // Invoke runs on scaled time, so BlinkShoutStart fires half a second of game time later.
        Invoke("BlinkShoutStart", 0.5f);
    }

    public void lv1SHOUTOUT() {
        lv1Shout.SetActive(true);
        StartCoroutine(hideLv1Shout());
    }

    //Hide the level 1 ShoutOut after a delay
    IEnumerator hideLv1Shout() {
        yield return new WaitForSeconds(5f);
        lv1Shout.SetActive(false);
    }

    //Start blinking the ShoutOut
    void BlinkShoutStart() {
        blinkSO = true;
        StartCoroutine(BlinkShout());
    }

    //Make Shout Out bounce when needed
    IEnumerator BlinkShout() {
        do
            yield return new WaitForSeconds(1.5f);
        while (istut && UserPrefs.currentLevel <= 8);

        ShoutOut.gameObject.SetActive(false);

        if (blinkSO || UserPrefs.currentLevel > 8) {
            yield return new WaitForSeconds(0.5f);

            ShoutOut.gameObject.SetActive(true);

            // On levels up to 8 the game stays frozen at time scale 0 until disableShoutOut
            // restores it. Later levels wait 3 s, then start the tweener and hide the shout
            // background.
            if (UserPrefs.currentLevel <= 8)
                Time.timeScale = 0f;
            else if (UserPrefs.currentLevel > 8) {
                yield return new WaitForSeconds(3f);
                tweener.enabled = true;
                ShoutBG.SetActive(false);
            }
        }
    }

    //destroy Shout Out
    public void disableShoutOut() {
        Time.timeScale = 1f;
        blinkSO = false;

        if (UserPrefs.currentLevel <= 8)
            ShoutOut.gameObject.SetActive(false);
    }

    #region NormalCam

    /// <summary>
    /// Reverses the hiding done in PickUpCam for the eight edge and corner objects; the cash label
    /// stays hidden.
    /// </summary>
    public void NormalCam() {
        Top.SetActive(true);
        Left.SetActive(true);
        Bottom.SetActive(true);
        Right.SetActive(true);

        TL.SetActive(true);
        BR.SetActive(true);
        TR.SetActive(true);
        BL.SetActive(true);

        cashObj.SetActive(false);
    }
    #endregion

    #region enable_disableHUD
    /// <summary>
    /// Reapplies the steering layout and unmutes the vehicle; target can still be null when the HUD
    /// is first enabled, hence the check.
    /// </summary>
    public void OnEnable() {
        changecontrols();
        if (target)
            target.GetComponent<EVP.VehicleAudio>().MuteSound(false);
    }
    public void OnDisable() {
        changecontrols();
        if (target)
            target.GetComponent<EVP.VehicleAudio>().MuteSound(true);
    }
    #endregion

    /// <summary>
    /// cash is the amount still left. With ttlCash 500 and cash 300, the collected label reads
    /// "200$". Levels up to 8 ignore the call.
    /// </summary>
    public void UpdateCash(int cash) {
        if (UserPrefs.currentLevel > 8) {
            cashLeft.text = cash.ToString();

            ShoutOut.text = "Pick and drop passengers to earn $" + cashLeft.text;

            amountCollected = ttlCash - cash;

            CollectCashCount.text = amountCollected.ToString() + "$";
        }
    }

    #region Start
    /// <summary>
    /// Order matters here. The static tweens are fetched before ini_bttns disables them, and
    /// ini_Status captures the panel position before any message moves it.
    /// </summary>
    void Start() {
        if (UserPrefs.currentLevel <= 8) {
            lv1_8.SetActive(true);
            lv8_.SetActive(false);
        } else {
            lv1_8.SetActive(false);
            lv8_.SetActive(true);
        }

        AdsManager.Instance.isLevelStart = true;

        GameManager.Instance.CPShown = false;

        RacePressed = false;

        blinkSO = false;

        // Sends a level-start progression event tagged with the episode and level, for example
        // "Episode1" and "Level3".
        GAManager.Instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "LevelStart", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel);

        // The orientation is read once here and not updated later in the shown code.
        orientation = Input.deviceOrientation;                                  // get device Orientation value
        // These flags are static and survive a scene reload, so they are cleared here to avoid
        // carrying input over from a previous level.
        isBrakePressed = isReverse = isAccel = isLeft = isRight = false;        // false all control states
        steerPressedTime = accelPressedTime = brakePressedTime = 0;             // No control is in use
        isReset = false;

        rpmSprite.fillAmount = 0;

        SubMenusManager.Instance.SetHud(gameObject);

        changecontrols();

        seatbeltTween = btnseatBeltOff.GetComponent<TweenScale>();
        leftindiTween = btnleftIndiOff.GetComponent<TweenScale>();
        rightindiTween = btnrightIndiOff.GetComponent<TweenScale>();
        engineTween = btnengineOff.GetComponent<TweenScale>();
        msgTween = msgPanel.gameObject.GetComponent<TweenScale>();
        msgPosTween = msgPanel.gameObject.GetComponent<TweenPosition>();

        ini_Status();       // initial everythng to default state
        ini_bttns();        // prepare buttons fror starting

        // Time trial mode gets no tutorial hints.
        if (Constants.GameMode != Constants.GAME_MODE.TimeTrial)
            StartCoroutine(seatBelt_tutorial());

        // unlockLevelsArrays is indexed by episode − 1, so episodes count from 1. An entry of 4
        // triggers the traffic signal hint.
        if (Constants.GameMode != Constants.GAME_MODE.TimeTrial && UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] == 4)
            StartCoroutine(signal_Tutorial());

        // The tutorial container opens only in episode 1, outside time trial, and only until
        // UserPrefs.isTutorialShown is set.
        if (!UserPrefs.isTutorialShown && (Constants.GameMode != Constants.GAME_MODE.TimeTrial && UserPrefs.currentEpisode == 1)) {
            TutorialContainer.gameObject.SetActive(true);
            istut = true;
            Map.SetActive(false);
        }

        if (UserPrefs.currentLevel <= 8)
            CashLBL.SetActive(false);
        else {
            enableShoutOut("Pick and drop passengers to earn $" + cashLeft.text);
        }

        amountCollected = 0;
        // The allowed-hits label is filled half a second after Start rather than at once.
        Invoke("fillHits", 0.5f);
        hitsDone.text = "0";
        
        // The penalty display appears from level 3 on.
        if (UserPrefs.currentLevel > 2)
            penalties.SetActive(true);
        else
            penalties.SetActive(false);
        
        if (UserPrefs.currentLevel > 8)
            CollectCash.SetActive(true);
        else
            CollectCash.SetActive(false);
    }

    /// <summary>
    /// Copies the static hit limit of WheelControllerGenericNew into the label.
    /// </summary>
    void fillHits() {
        hitsAllowed.text = WheelControllerGenericNew.NumberOfHitsAllowed.ToString();
    }
    #endregion

    void OnDestroy() {
        // When an audio source has been set, its volume is doubled as the HUD is destroyed.
        if (soundManagerAudio) soundManagerAudio.volume = soundManagerAudio.volume * 2;
    }

    #region FixedUpdate
    /// <summary>
    /// Runs each physics step. It turns the active steering mode and the drive flags into vehicle
    /// inputs and does nothing until a target vehicle is set.
    /// </summary>
    void FixedUpdate() {
        if (target == null) {
            return;
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer advances by one
        // physics step per call.
        if (RacePressed)
            time += Time.deltaTime;

        // Shows whole minutes, then whole seconds modulo 60; e.g. time 125.4 gives "2 : 05",
        // with the seconds formatted to two digits.
        timerLabel.text = string.Format("{0:0} : {1:00}", Mathf.Floor(time / 60), Mathf.Floor(time % 60));

        // This only for Steering Button control
        if (UserPrefs.accelerometerFactor == 2) {
            // Button steering ramps by 0.025 per step. Holding left for 20 steps gives −0.5, and
            // the value is reset only on release.
            if (isLeft)
                steerPressedTime -= factor;
            else if (isRight)
                steerPressedTime += factor;
        }
        // This only for Steering Wheel Control
        if (UserPrefs.accelerometerFactor == 0) {
            steerPressedTime = steeringWheel.GetInput();
        }
        // This only for Accelerometer Control
        if (UserPrefs.accelerometerFactor == 1) {
            // Dead zone: tilt must exceed 0.2 either way before steering applies. A tilt of 0.3
            // gives 0.45 steering, while 0.1 gives 0.
            if (Input.acceleration.x * 2 < -0.4f || Input.acceleration.x * 2 > 0.4f) {
                steerPressedTime = Input.acceleration.x * 1.5F;
            }
            else
                steerPressedTime = 0;
        }
        // The sign of the steering sets curStatus.turn, which rightIndi_check and leftIndi_check
        // compare against.
        if (steerPressedTime > 0) {
            WheelControllerGenericNew.curStatus.turn = 1;
        }
        else if (steerPressedTime < 0) {
            WheelControllerGenericNew.curStatus.turn = -1;
        } else {
            WheelControllerGenericNew.curStatus.turn = 0;
        }
        // Apply engine force for moving
        if (isAccel) {
            accelPressedTime += factor;
            reversePressedTime = 0;

            target.throttleInput = accelPressedTime;
            target.brakeInput = -accelPressedTime;
        }
        else if (isReverse) {
            reversePressedTime += factor;
            accelPressedTime = 0;

            target.throttleInput = -reversePressedTime;
            target.brakeInput = 0;
        }
        else {
            accelPressedTime = 0;
            reversePressedTime = 0;

            target.throttleInput = 0;
            target.brakeInput = 0;
        }
        // Stop the vehicle
        if (isBrakePressed) {
            accelPressedTime = 0;
            reversePressedTime = 0;

            target.brakeInput = 1;
        }
        // Values outside −1..1 are not written, so the vehicle keeps the last in-range steering.
        if (steerPressedTime >= -1 && steerPressedTime <= 1)
            target.steerInput = steerPressedTime;
    }
    #endregion

    #region LateUpdate
    /// <summary>
    /// Updates the dashboard after the frame's movement, then shows or hides the map to match the
    /// game state.
    /// </summary>
    void LateUpdate() {
        if (target == null) {
            return;
        }
        // Speed is shown as a positive whole number. −4 × −2.6 = 10.4 shows as "10".
        if (target.speed > 0)
            speedLabel.text = ((int)(target.speed * SpeedMultiplier)).ToString();
        else
            speedLabel.text = ((int)(target.speed * -SpeedMultiplier)).ToString();

        rpmLabel.text = ((int)target.GetComponent<EVP.VehicleVisuals>().getRPM()).ToString();
        gearLabel.text = target.GetComponent<EVP.VehicleAudio>().simulatedGear.ToString();

        // The simulated gear −1 is shown as reverse.
        if (gearLabel.text.Equals("-1")) {
            gearLabel.text = "R";
        }

        // The activeInHierarchy checks make the map and mute switch happen once per state change
        // rather than every frame. The map returns in gameplay only when no tutorial is open.
        if ((GameManager.Instance.GetCurrentGameState() == GameManager.GameState.PAUSED ||
            GameManager.Instance.GetCurrentGameState() == GameManager.GameState.RATEUS ||
            GameManager.Instance.GetCurrentGameState() == GameManager.GameState.LEVELENJOY ||
            GameManager.Instance.GetCurrentGameState() == GameManager.GameState.LEVELCOMPLETE) && Map.activeInHierarchy) {
            Map.SetActive(false);
            if (target)
                target.GetComponent<EVP.VehicleAudio>().MuteSound(true);
        } else if (GameManager.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY && !Map.activeInHierarchy && !istut) {
            Map.SetActive(true);
            if (target)
                target.GetComponent<EVP.VehicleAudio>().MuteSound(false);
        }
    }
    #endregion

    #region engine
    /// <summary>
    /// If the engine hint is pending, it is cleared and the seat belt hint is queued next. The
    /// engine state is then toggled.
    /// </summary>
    public void onClickEngine() {
        if (isTutorialShown && engineTween.enabled) {
            engineTween.enabled = false;
            isTutorialShown = false;
            StartCoroutine(seatBelt_tutorial());
        }

        WheelControllerGenericNew.curStatus.engine = !WheelControllerGenericNew.curStatus.engine;
        btnengineOff.SetActive(!WheelControllerGenericNew.curStatus.engine);
        btnengineOn.SetActive(WheelControllerGenericNew.curStatus.engine);
        if (WheelControllerGenericNew.curStatus.engine)
        {
            GameManager.Instance.ChangeState(GameManager.SoundState.VEHICLESTARTSOUND);
        }

        // Stopping the engine holds the brake and turns running wipers off. Starting it releases
        // the brake and plays the start sound.
        if (!WheelControllerGenericNew.curStatus.engine)
        {
            isBrakePressed = true;
            if (WheelControllerGenericNew.curStatus.isWiper)
            {
                WheelControllerGenericNew.curStatus.isWiper = !WheelControllerGenericNew.curStatus.isWiper;
                target.GetComponent<EVP.VehicleVisuals>().EnableWipers(WheelControllerGenericNew.curStatus.isWiper);
            }
        }
        else
        {
            isBrakePressed = false;
        }
    }
    #endregion
    
    #region horn
    public void onClickHorn() {
        SoundManager.Instance.CarHorn();
    }
    #endregion

    #region wiper
    /// <summary>
    /// Toggles the wipers in curStatus, mirrors the state on the button pair and the vehicle
    /// visuals, and plays the wiper sound.
    /// </summary>
    public void onClickWiper() {
        WheelControllerGenericNew.curStatus.isWiper = !WheelControllerGenericNew.curStatus.isWiper;
        btnwiperOn.SetActive(WheelControllerGenericNew.curStatus.isWiper);
        btnwiperOff.SetActive(!WheelControllerGenericNew.curStatus.isWiper);
        target.GetComponent<EVP.VehicleVisuals>().EnableWipers(WheelControllerGenericNew.curStatus.isWiper);
        SoundManager.Instance.Wiper();
    }
    #endregion

    #region hazard
    /// <summary>
    /// Switching the hazard on starts hazardson, which blinks the buttons until the hazard is
    /// switched off.
    /// </summary>
    public void onClickHazard() {
        WheelControllerGenericNew.curStatus.isHazard = !WheelControllerGenericNew.curStatus.isHazard;
        btnhazardOn.SetActive(WheelControllerGenericNew.curStatus.isHazard);
        btnhazardOff.SetActive(!WheelControllerGenericNew.curStatus.isHazard);
        target.GetComponent<EVP.VehicleVisuals>().SetHazardIndicators(WheelControllerGenericNew.curStatus.isHazard);
        if (WheelControllerGenericNew.curStatus.isHazard)
            StartCoroutine(hazardson());
    }
    #endregion
    
    #region Lights
    /// <summary>
    /// Cycles 1..lights.Length and shows only the matching light button. With four entries,
    /// position 4 wraps to 1, which tells the vehicle the lights are off.
    /// </summary>
    public void onClickLights() {
        lights[lightsposition - 1].SetActive(false);
        lightsposition++;
        if (lightsposition > lights.Length)
            lightsposition = 1;
        lights[lightsposition - 1].SetActive(true);
        target.GetComponent<EVP.VehicleVisuals>().EnableHeadLights(lightsposition > 1, lightsposition);
    }
    #endregion
    
    #region btnSeatBelt
    /// <summary>
    /// A pending seat belt hint is cleared. In episode 1, when its unlock entry is 2, the right
    /// indicator hint follows.
    /// </summary>
    public void onClickSeatBelt() {
        if (seatbeltTween.enabled) {
            seatbeltTween.enabled = false;
            if (Constants.GameMode != Constants.GAME_MODE.TimeTrial && UserPrefs.currentEpisode == 1 && UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] == 2)
                StartCoroutine(rightIndi_Tutorial());
        }
        // While the first-time flag is set, SeatBelt_check clears it half a second later if the
        // belt is then fastened.
        if (WheelControllerGenericNew.isFirstTime && Constants.GameMode != Constants.GAME_MODE.TimeTrial) {
            StartCoroutine(SeatBelt_check());
        }
        WheelControllerGenericNew.curStatus.seatbelt = !WheelControllerGenericNew.curStatus.seatbelt;
        beltOff.SetActive(!WheelControllerGenericNew.curStatus.seatbelt);
        btnseatBeltOff.SetActive(!WheelControllerGenericNew.curStatus.seatbelt);
        beltOn.SetActive(WheelControllerGenericNew.curStatus.seatbelt);
        btnseatBeltOn.SetActive(WheelControllerGenericNew.curStatus.seatbelt);
    }
    #endregion

    #region Left Indicator
    /// <summary>
    /// Switching on sets both indi and lastIndi to −1; switching off sets indi to 0 and keeps
    /// lastIndi. The right indicator is turned off first, so at most one side stays on.
    /// </summary>
    public void onClickLeftIndi() {
        if (leftindiTween.enabled) {
            leftindiTween.ResetToBeginning();
            leftindiTween.enabled = false;
        }

        if (!leftindi)
            WheelControllerGenericNew.curStatus.indi = WheelControllerGenericNew.curStatus.lastIndi = -1;
        else
            WheelControllerGenericNew.curStatus.indi = 0;
        leftindi = !leftindi;
        if (rightindi) {
            rightindi = !rightindi;
            btnrightIndiOn.SetActive(rightindi);
            btnrightIndiOff.SetActive(!rightindi);
        }
        btnleftIndiOn.SetActive(leftindi);
        btnleftIndiOff.SetActive(!leftindi);
        target.GetComponent<EVP.VehicleVisuals>().SetLeftIndicator(leftindi);
        // Starts the blink loop and a 3-second check that turns the indicator off if the car is
        // not steering left by then.
        if (leftindi) {
            StartCoroutine(indiLefton());
            StartCoroutine(leftIndi_check());
        }
    }
    #endregion

    #region Right Indicator
    /// <summary>
    /// Mirror of onClickLeftIndi, with direction 1 and the left side turned off.
    /// </summary>
    public void onClickRightIndi() {
        if (rightindiTween.enabled) {
            rightindiTween.ResetToBeginning();
            rightindiTween.enabled = false;
        }

        if (!rightindi)
            WheelControllerGenericNew.curStatus.indi = WheelControllerGenericNew.curStatus.lastIndi = 1;
        else
            WheelControllerGenericNew.curStatus.indi = 0;
        rightindi = !rightindi;
        if (leftindi) {
            leftindi = !leftindi;
            btnleftIndiOn.SetActive(leftindi);
            btnleftIndiOff.SetActive(!leftindi);
        }
        btnrightIndiOn.SetActive(rightindi);
        btnrightIndiOff.SetActive(!rightindi);
        target.GetComponent<EVP.VehicleVisuals>().SetRightIndicator(rightindi);
        if (rightindi) {
            StartCoroutine(indirighton());
            StartCoroutine(rightIndi_check());
        }
    }
    #endregion

    #region btnPopup
    /// <summary>
    /// Pausing only works from gameplay. It mutes the vehicle and freezes time before switching to
    /// the paused state.
    /// </summary>
    public void onClickPauseButton() {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;

        if (target)
            target.GetComponent<EVP.VehicleAudio>().MuteSound(true);

        Time.timeScale = 0;
        GameManager.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.PAUSED);
    }
    #endregion

    #region Camera
    /// <summary>
    /// Advances the camera mode of the vehicle manager; the press is ignored outside gameplay.
    /// </summary>
    public void onClickCameraButton() {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;

        vm.cameraController.NextCameraMode();
    }
    #endregion

    #region Forward
    /// <summary>
    /// RacePressed is set before the state check, so the timer starts even on a press outside
    /// gameplay. Drive flags are set only with the engine on, and the current gear picks forward or
    /// reverse.
    /// </summary>
    public void onPressAccelerateForward(bool isDown) {
        RacePressed = true;

        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;

        if (WheelControllerGenericNew.curStatus.engine) {
            if (Constants.GameMode != Constants.GAME_MODE.TimeTrial)
                StartCoroutine(SeatBelt_check());
            if (!isBackDrive)
                isAccel = true;
            else
                isReverse = true;
        }
    }

    /// <summary>
    /// Clears both drive flags and the forward ramp, but only while the engine is running.
    /// </summary>
    public void onReleaseAccelerateForward() {
        if (WheelControllerGenericNew.curStatus.engine) {
            if (soundChanged) {
                soundManagerAudio.volume = soundManagerAudio.volume * 4;
                soundChanged = false;
            }
            isAccel = false;
            isReverse = false;
            accelPressedTime = 0;
        }
    }
    #endregion

    #region Brake
    /// <summary>
    /// Sets the brake flag that FixedUpdate applies over any throttle; the press is ignored outside
    /// gameplay.
    /// </summary>
    public void onPressBrake(bool isDown) {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;
        isBrakePressed = true;
        accelPressedTime = 0;
    }
    /// <summary>
    /// Release needs no state check, so the brake always lets go.
    /// </summary>
    public void onReleaseBrake() {
        isBrakePressed = false;
    }
    #endregion

    #region Gear
    /// <summary>
    /// Changes only the gear flag and sprites. The new direction takes effect at the next
    /// accelerate press, since that press picks isAccel or isReverse.
    /// </summary>
    public void onClickFwdDrive() {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;

        isBackDrive = false;
        RwdDrive.spriteName = "R-off";
        FwdDrive.spriteName = "D-on";
    }

    public void onClickRwdDrive() {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;

        RwdDrive.spriteName = "R-on";
        FwdDrive.spriteName = "D-off";
        isBackDrive = true;
    }
    #endregion

    #region Steerng Left
    /// <summary>
    /// Sets turn to −1 at once. FixedUpdate then ramps the steering value while isLeft holds.
    /// </summary>
    public void onPressTurnLeft(bool isDown) {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;
        isLeft = true;
        WheelControllerGenericNew.curStatus.turn = -1;
    }
    /// <summary>
    /// Steering snaps back to 0 on release rather than ramping down. PickUpCam also calls this.
    /// </summary>
    public void onReleaseTurnLeft()
    {
        steerPressedTime = 0;
        isLeft = false;
        WheelControllerGenericNew.curStatus.turn = 0;
    }
    #endregion

    #region Steerng Right
    public void onPressTurnRight(bool isDown) {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;
        isRight = true;
        WheelControllerGenericNew.curStatus.turn = 1;
    }
    public void onReleaseTurnRight()
    {
        steerPressedTime = 0;
        isRight = false;
        WheelControllerGenericNew.curStatus.turn = 0;
    }
    #endregion

    #region ToggleSportsMode
    /// <summary>
    /// Toggles sports mode in curStatus, mirrors it on the button pair and passes it to the vehicle
    /// controller.
    /// </summary>
    public void ToggleSportsMode()
    {
        WheelControllerGenericNew.curStatus.sportsMode = !WheelControllerGenericNew.curStatus.sportsMode;
        sportsModeOffBtn.SetActive(!WheelControllerGenericNew.curStatus.sportsMode);
        sportsModeOnBtn.SetActive(WheelControllerGenericNew.curStatus.sportsMode);
        target.SportsModeStatus(WheelControllerGenericNew.curStatus.sportsMode);
    }
    #endregion

    #region Respawn
    /// <summary>
    /// Respawns the vehicle through the WheelControllerGenericNew on the target; ignored outside
    /// gameplay.
    /// </summary>
    public void onPressRespawn(bool isDown) {
        if (GameManager.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY)
            return;
        target.gameObject.GetComponent<WheelControllerGenericNew>().Respawn();
    }
    #endregion

    #region Hide Tuuorials Container
    /// <summary>
    /// Closes the tutorial for good: marks it shown, clears istut so the map can return, and hides
    /// every tutorial object.
    /// </summary>
    public void OnClickSkipTutorial() {
        TutorialContainer.gameObject.SetActive(false);
        UserPrefs.isTutorialShown = true;
        istut = false;
        Map.SetActive(true);
        foreach (GameObject a in TutorialObjz)
            a.SetActive(false);
    }
    #endregion

    #region Tutorial Label
    //Go For the next Hint
    public void OnClickNextTutorial() {
        // With four labels: clicks at steps 1, 2 and 3 show labels 1, 2 and 3, and the step-3
        // click also swaps in the close button. The next click, at step 4, closes the tutorial.
        if ((currentTutorialLabelNo + 1) == TutorialLabels.Length) {
            ShowTutorialButtons.SetActive(false);
            CloseTutorialButton.SetActive(true);
        }

        if (currentTutorialLabelNo >= TutorialLabels.Length) {
            foreach (GameObject a in TutorialObjz)
                a.SetActive(false);

            Map.SetActive(true);
            TutorialContainer.gameObject.SetActive(false);
            UserPrefs.isTutorialShown = true;
        } else {
            if (TutorialLabels[currentTutorialLabelNo - 1].gameObject) {
                foreach (GameObject a in TutorialObjz)
                    a.SetActive(false);

                // Only the first three steps have a matching tutorial object, so TutorialObjz
                // needs at least three entries.
                if ((currentTutorialLabelNo - 1) < 3 && TutorialObjz[currentTutorialLabelNo - 1])
                    TutorialObjz[currentTutorialLabelNo - 1].SetActive(true);

                TutorialLabels[currentTutorialLabelNo - 1].gameObject.SetActive(false);
            }

            TutorialLabels[currentTutorialLabelNo].gameObject.SetActive(true);
            currentTutorialLabelNo++;
        }
    }
    #endregion

    #region hazard_lefton_righton
    /// <summary>
    /// Every second while the hazard is on, flips the blink phase of the button pair and
    /// reschedules itself. Once the hazard is off it ends at the next tick.
    /// </summary>
    IEnumerator hazardson() {
        yield return new WaitForSeconds(1.0f);
        if (WheelControllerGenericNew.curStatus.isHazard) {
            hazardon = !hazardon;
            btnhazardOn.SetActive(hazardon);
            btnhazardOff.SetActive(!hazardon);
            StartCoroutine(hazardson());
        }
    }

    /// <summary>
    /// Blinks the left buttons each second for as long as indi stays −1.
    /// </summary>
    IEnumerator indiLefton() {
        yield return new WaitForSeconds(1.0f);
        if (WheelControllerGenericNew.curStatus.indi == -1) {
            lefton = !lefton;
            btnleftIndiOn.SetActive(lefton);
            btnleftIndiOff.SetActive(!lefton);
            StartCoroutine(indiLefton());
        }
    }
    /// <summary>
    /// Blinks the right buttons each second for as long as indi stays 1.
    /// </summary>
    IEnumerator indirighton() {
        yield return new WaitForSeconds(1.0f);
        if (WheelControllerGenericNew.curStatus.indi == 1) {
            righton = !righton;
            btnrightIndiOn.SetActive(righton);
            btnrightIndiOff.SetActive(!righton);
            StartCoroutine(indirighton());
        }
    }
    #endregion

    #region tutorial
    /// <summary>
    /// Half a second later, pulses the seat belt button if the belt is still unfastened.
    /// </summary>
    IEnumerator seatBelt_tutorial() {
        yield return new WaitForSeconds(0.5f);
        if (!WheelControllerGenericNew.curStatus.seatbelt)
            seatbeltTween.enabled = true;
    }

    //Show Tutorial for Left Indi
    IEnumerator leftIndi_Tutorial() {
        yield return new WaitForSeconds(0.5f);
        leftindiTween.enabled = true;
    }
    //Show Tutorial for Right Indi
    IEnumerator rightIndi_Tutorial() {
        yield return new WaitForSeconds(0.5f);
        rightindiTween.enabled = true;
    }

    //Check Invalid right Indi usage
    IEnumerator rightIndi_check() {
        yield return new WaitForSeconds(3f);
        if (WheelControllerGenericNew.curStatus.turn != 1 && rightindi) {
            onClickRightIndi();
            invalidindi = true;
        }
    }
    //Check Invalid left Indi usage
    IEnumerator leftIndi_check() {
        yield return new WaitForSeconds(3f);
        if (WheelControllerGenericNew.curStatus.turn != -1 && leftindi) {
            onClickLeftIndi();
            invalidindi = true;
        }
    }
    //Checl if seat belt is placed the first time
    IEnumerator SeatBelt_check() {
        yield return new WaitForSeconds(0.5f);
        if (WheelControllerGenericNew.curStatus.seatbelt && WheelControllerGenericNew.isFirstTime)
            WheelControllerGenericNew.isFirstTime = false;
    }

    /// <summary>
    /// Puts the traffic signal text into the shared message after one second.
    /// </summary>
    IEnumerator signal_Tutorial() {
        yield return new WaitForSeconds(1f);
        msg = "Traffic Signal ahead!";
    }
    #endregion

    #region MiniGame_Messages

    /// <summary>
    /// Per-update callback for the iTween fade in HideLabel.
    /// </summary>
    void updateLabelAlpha(float alpha) {
        msgPanel.alpha = alpha;
    }

    /// <summary>
    /// Fades the panel alpha from 1 to 0 over 2 seconds after a 2-second delay, calling
    /// updateLabelAlpha on this object with an ease-out cubic curve.
    /// </summary>
    public void HideLabel() {
        iTween.ValueTo(this.msgPanel.gameObject, iTween.Hash("from", 1, "to", 0, "delay", 2, "time", 2, "onupdate", "updateLabelAlpha", "easeType", "easeOutCubic", "OnFinished", "destroyobject", "onupdatetarget", gameObject));
    }

    /// <summary>
    /// Drops the panel 0.5 units in world space, tweens it back to org over 5 seconds, enables its
    /// scale and position tweens and starts the fade.
    /// </summary>
    void MoveLabel() {
        msgPanel.transform.position = new Vector3(msgPanel.transform.position.x, msgPanel.transform.position.y - 0.5f, msgPanel.transform.position.z);
        TweenPosition.Begin(msgPanel.gameObject, 5f, org);
        msgTween.enabled = true;
        msgPosTween.enabled = true;
        HideLabel();
    }
    #endregion

    #region ini_Status
    /// <summary>
    /// The panel is activated but set to alpha 0, so it stays invisible until a message raises the
    /// alpha.
    /// </summary>
    void ini_Status() {
        org = msgPanel.transform.localPosition;
        leftindi = rightindi = false;
        if (!msgPanel.gameObject.activeSelf) {
            msgPanel.gameObject.SetActive(true);
        }
        msgPanel.alpha = 0;
        beltOn.SetActive(false);
        beltOff.SetActive(true);
    }

    /// <summary>
    /// Puts every toggle button in its start state and disables the hint tweens. FwdDrive and
    /// RwdDrive show forward drive.
    /// </summary>
    public void ini_bttns() {
        // Reset all the buttons
        seatbeltTween.enabled = leftindiTween.enabled = rightindiTween.enabled = engineTween.enabled = false;
        btnseatBeltOn.SetActive(false);
        btnseatBeltOff.SetActive(true);
        btnleftIndiOn.SetActive(leftindi);
        btnleftIndiOff.SetActive(!leftindi);
        btnrightIndiOn.SetActive(rightindi);
        btnrightIndiOff.SetActive(!rightindi);
        btnwiperOn.SetActive(false);
        btnwiperOff.SetActive(true);
        btnengineOn.SetActive(true);
        btnengineOff.SetActive(false);
        sportsModeOffBtn.SetActive(true);
		sportsModeOnBtn.SetActive(false);
        // With lightsposition at 1, entry 0 stays visible and the loop hides entries 1 onward.
        lights[lightsposition - 1].SetActive(true);
        for (int i = 1; i < lights.Length; i++) {
            lights[i].SetActive(false);
        }
        FwdDrive.spriteName = "D-on";
        RwdDrive.spriteName = "R-off";
    }
    #endregion

    #region Income_Deduction_XP
    /// <summary>
    /// Counts a mistake and shows the count. At the hit limit the level fails 2 seconds later
    /// unless it has already finished, and then msg is shown in the minus label.
    /// </summary>
    public void ded_xp() {
        try
        {
        UserPrefs.mistakes++;

        hitsDone.text = UserPrefs.mistakes.ToString();

        if (UserPrefs.mistakes >= WheelControllerGenericNew.NumberOfHitsAllowed)
        {
            if (!WheelControllerGenericNew.isLevelFinished)
            {
                FindObjectOfType<WheelControllerGenericNew>().levelFailed(2f);
            }
        }
        PlusXPLbl.enabled = false;
        MinusXPLbl.enabled = true;
        MinusXPLbl.text = msg;
        msgPanel.alpha = 1;
        MoveLabel();
	    }

        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// Shows msg in the plus label at full alpha and runs the same move and fade as a deduction.
    /// </summary>
    public void inc_xp() {
        MinusXPLbl.enabled = false;
        PlusXPLbl.enabled = true;
        PlusXPLbl.text = msg;
        msgPanel.GetComponent<UIWidget>().alpha = 1;
        msgPanel.alpha = 1f;
        MoveLabel();
    }
    #endregion

    #region MiniGame External calls
    /// <summary>
    /// Each of these builds msg as the constant message, a sign, the XP amount and the XP suffix,
    /// then shows it as a deduction or a reward.
    /// </summary>
    public void beltError() {
        msg = Constants.msgBeltError + " -" + Constants.beltXP + Constants.xp;
        ded_xp();
    }
    public void beltCor() {
        msg = Constants.msgBeltCor + " +" + Constants.beltXP + Constants.xp;
        inc_xp();
    }
    /// <summary>
    /// invalidindi is set by an automatic switch-off in rightIndi_check or leftIndi_check. It picks
    /// the invalid-use message over the no-indicator one and is cleared after use.
    /// </summary>
    public void indiError() {
        if (invalidindi) {
            invalidindi = false;
            msg = Constants.msgIndiError + " -" + Constants.indiXP + Constants.xp;
        } else {
            msg = Constants.msgnoIndiError + " -" + Constants.indiXP + Constants.xp;
        }
        ded_xp();
    }
    public void indiCor() {
        msg = Constants.msgIndiCor + " +" + Constants.indiXP + Constants.xp;
        inc_xp();
    }
    public void CrossingError() {
        msg = Constants.msgNoCrossingError + " -" + Constants.nocrossingXP + Constants.xp;
        ded_xp();
    }

    public void signalError() {
        msg = Constants.msgSignalError + " -" + Constants.signalXP + Constants.xp;
        ded_xp();
    }
    public void signalCor() {
        msg = Constants.msgSignalCor + " +" + Constants.signalXP + Constants.xp;
        inc_xp();
    }
    public void speedError() {
        msg = Constants.msgSpeedError + " -" + Constants.speedXP + Constants.xp;
        ded_xp();
    }
    public void collisionError() {
        msg = Constants.msgCollision + " -" + Constants.collisionXP + Constants.xp;
        ded_xp();
    }
    #endregion

    #region Change Vehicle
    /// <summary>
    /// Passes the request to the vehicle manager, which picks the next vehicle.
    /// </summary>
    public void ChangeVehicle() {
        vm.SelectNextVehicle();
    }
    #endregion

    #region Change Control
    /// <summary>
    /// Factor 0 shows the steering wheel, 1 uses tilt with no steering control shown, and 2 shows
    /// the left and right buttons; other values change nothing. Exceptions are ignored.
    /// </summary>
    public void changecontrols() {
        try {
            if (UserPrefs.accelerometerFactor == 0) {
                leftSteerBtn.SetActive(false);
                rightSteerBtn.SetActive(false);
                steerbtnsbg.SetActive(false);
                steeringWheel.gameObject.SetActive(true);
            }
            else if (UserPrefs.accelerometerFactor == 1) {
                leftSteerBtn.SetActive(false);
                rightSteerBtn.SetActive(false);
                steerbtnsbg.SetActive(false);
                steeringWheel.gameObject.SetActive(false);
            }
            else if (UserPrefs.accelerometerFactor == 2) {
                leftSteerBtn.SetActive(true);
                rightSteerBtn.SetActive(true);
                steerbtnsbg.SetActive(true);
                steeringWheel.gameObject.SetActive(false);
            }
        }
        catch (System.Exception)
        {
        }
        
    }
    #endregion

    #region level_Complete (dummycall)
    /// <summary>
    /// Completes the level on the target's WheelControllerGenericNew after 0.3 seconds.
    /// </summary>
    public void OnParkingComplete() {
        target.gameObject.GetComponent<WheelControllerGenericNew>().levelCompleted(0.3f);
    }
    #endregion
}
