using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the level through the example, as the game would, presses the HUD's buttons
// and reads what the player sees or the car gets.
public class HudTests {
    /// <summary>
    /// Configure writes static fields that outlive a test, so every setting the HUD reads is set
    /// again on each load, and the extra settings in more go last so they override. The shared
    /// statics are also why the assembly runs tests one at a time.
    /// </summary>
    static HUDMenuEventListner Load(int level = 1, int steering = 2, bool tutorialShown = true, params string[] more) {
        Level.Configure(new[] { "currentLevel=" + level, "currentEpisode=1", "unlockLevelsArrays=1,1,1", "accelerometerFactor=" + steering, "isTutorialShown=" + tutorialShown, "GameMode=Career" });
        Level.Configure(more);
        return Level.Load();
    }

    static GameManager.GameState State { get { return GameManager.Instance.GetCurrentGameState(); } }
    static WheelControllerGenericNew.Status Status { get { return WheelControllerGenericNew.curStatus; } }
    /// <summary>
    /// These are the names Load gives the clips.
    /// </summary>
    static string Played { get { return SoundManager.Instance.audioSource.lastPlayed.name; } }

    /// <summary>
    /// The engine goes on first because the pedals do nothing with it off.
    /// </summary>
    static void Drive(HUDMenuEventListner hud, float seconds) {
        hud.onClickEngine();
        hud.onPressAccelerateForward(true);
        PlayerLoop.Run(seconds);
    }

    [Fact]
    public void LevelStartSetsUpTheHudForTheLevel() {
        var hud = Load(level: 8);
        Assert.True(hud.lv1_8.activeSelf);
        Assert.False(hud.lv8_.activeSelf);
        Assert.True(hud.penalties.activeSelf);
        Assert.False(hud.CollectCash.activeSelf);
        Assert.False(hud.CashLBL.activeSelf);
        Assert.True(hud.leftSteerBtn.activeSelf);
        Assert.False(hud.steeringWheel.gameObject.activeSelf);
        // hitsAllowed stays empty at load and reads "3" only after half a second.
        Assert.Equal("", hud.hitsAllowed.text);
        PlayerLoop.Run(0.5f);
        Assert.Equal("3", hud.hitsAllowed.text);

        // Level 9 is where fares start, and steering 0 shows the wheel instead of the buttons.
        hud = Load(level: 9, steering: 0);
        Assert.True(hud.lv8_.activeSelf);
        Assert.True(hud.CollectCash.activeSelf);
        Assert.True(hud.CashLBL.activeSelf);
        Assert.True(hud.steeringWheel.gameObject.activeSelf);
        Assert.False(hud.leftSteerBtn.activeSelf);
        Assert.StartsWith("Pick and drop passengers", hud.ShoutOut.text);
        // Level 2 hides the penalties that level 8 shows.
        Assert.False(Load(level: 2).penalties.activeSelf);
    }

    [Fact]
    public void PedalsDriveTheCarInItsGear() {
        var hud = Load();
        var car = hud.target;
        PlayerLoop.Run(0.5f);
        Assert.Equal(0f, hud.time);
        Drive(hud, 2f);
        Assert.True(car.speed > 5f);
        Assert.True(hud.time > 1.9f);
        hud.onReleaseAccelerateForward();
        // Without a pedal the car keeps the speed it had one frame after release.
        PlayerLoop.Run(0.02f);
        float rolling = car.speed;
        PlayerLoop.Run(1f);
        Assert.Equal(rolling, car.speed);
        hud.onPressBrake(true);
        PlayerLoop.Run(2f);
        Assert.Equal(0f, car.speed);
        hud.onReleaseBrake();
        hud.onClickRwdDrive();
        Assert.Equal("R-on", hud.RwdDrive.spriteName);
        Assert.Equal("D-off", hud.FwdDrive.spriteName);
        hud.onPressAccelerateForward(true);
        PlayerLoop.Run(1f);
        // Reverse gives a negative speed.
        Assert.True(car.speed < -1f);
    }

    [Fact]
    public void ButtonsWheelAndTiltSteerTheCar() {
        var hud = Load(steering: 2);
        hud.onPressTurnLeft(true);
        PlayerLoop.Run(0.2f);
        // Steering ramps up: after 0.2 s of holding left the input is below -0.2.
        Assert.True(hud.target.steerInput < -0.2f);
        Assert.Equal(-1, Status.turn);
        hud.onReleaseTurnLeft();
        PlayerLoop.Run(0.02f);
        Assert.Equal(0f, hud.target.steerInput);

        hud = Load(steering: 0);
        Level.Command(hud, "drag 90");
        PlayerLoop.Run(0.02f);
        // A drag of 90 gives half lock.
        Assert.Equal(0.5f, hud.target.steerInput);
        Assert.Equal(1, Status.turn);
        Level.Command(hud, "release");
        PlayerLoop.Run(0.02f);
        Assert.Equal(0, Status.turn);

        hud = Load(steering: 1);
        Level.Command(hud, "tilt -0.5");
        PlayerLoop.Run(0.02f);
        // With steering 1 a tilt of -0.5 gives -0.75, and a tilt of 0.1 gives 0, so small tilts
        // are ignored.
        Assert.Equal(-0.75f, hud.target.steerInput);
        Assert.Equal(-1, Status.turn);
        Level.Command(hud, "tilt 0.1");
        PlayerLoop.Run(0.02f);
        Assert.Equal(0f, hud.target.steerInput);
    }

    [Fact]
    public void DashboardShowsWhatTheCarComputed() {
        var hud = Load();
        Drive(hud, 2f);
        var car = hud.target;
        // The label truncates speed times 2.6; reverse uses -2.6 so the label stays positive.
        Assert.Equal(((int)(car.speed * 2.6f)).ToString(), hud.speedLabel.text);
        Assert.Equal(((int)car.GetComponent<EVP.VehicleVisuals>().getRPM()).ToString(), hud.rpmLabel.text);
        Assert.Equal(car.GetComponent<EVP.VehicleAudio>().simulatedGear.ToString(), hud.gearLabel.text);
        // The label shows minutes and seconds with spaces around the colon.
        Assert.Equal("0 : 01", hud.timerLabel.text);
        hud.onReleaseAccelerateForward();
        hud.onPressBrake(true);
        PlayerLoop.Run(2f);
        hud.onReleaseBrake();
        hud.onClickRwdDrive();
        hud.onPressAccelerateForward(true);
        PlayerLoop.Run(1f);
        Assert.Equal("R", hud.gearLabel.text);
        Assert.Equal(((int)(car.speed * -2.6f)).ToString(), hud.speedLabel.text);
    }

    [Fact]
    public void EngineStartsAndStops() {
        var hud = Load();
        hud.onClickEngine();
        Assert.Equal("vehicleStart", Played);
        Assert.True(hud.btnengineOn.activeSelf);
        Assert.False(HUDMenuEventListner.isBrakePressed);
        hud.onClickWiper();
        hud.onClickEngine();
        Assert.True(hud.btnengineOff.activeSelf);
        // Stopping the engine sets the brake and turns off the wipers that were switched on
        // before.
        Assert.True(HUDMenuEventListner.isBrakePressed);
        Assert.False(Status.isWiper);
        Assert.False(hud.target.GetComponent<EVP.VehicleVisuals>().wipers);
    }

    [Fact]
    public void HornAndWipers() {
        var hud = Load();
        hud.onClickHorn();
        Assert.Equal("horn", Played);
        hud.onClickWiper();
        Assert.Equal("wiper", Played);
        Assert.True(hud.btnwiperOn.activeSelf);
        Assert.True(hud.target.GetComponent<EVP.VehicleVisuals>().wipers);
        hud.onClickWiper();
        Assert.False(hud.btnwiperOn.activeSelf);
        Assert.False(hud.target.GetComponent<EVP.VehicleVisuals>().wipers);
    }

    [Fact]
    public void HazardsBlinkAndLightsCycle() {
        var hud = Load();
        var visuals = hud.target.GetComponent<EVP.VehicleVisuals>();
        hud.onClickHazard();
        Assert.True(visuals.hazards);
        PlayerLoop.Run(2.5f);
        // The hazard button blinks: the off sprite shows at 2.5 s and the on sprite at 3.5 s.
        Assert.True(hud.btnhazardOff.activeSelf);
        Assert.False(hud.btnhazardOn.activeSelf);
        PlayerLoop.Run(1f);
        Assert.True(hud.btnhazardOn.activeSelf);
        Assert.False(hud.btnhazardOff.activeSelf);
        hud.onClickHazard();
        PlayerLoop.Run(2f);
        Assert.False(visuals.hazards);
        Assert.True(hud.btnhazardOff.activeSelf);

        // Light modes cycle 1 to 4 and back to 1, head lights are on above mode 1, and only
        // lights[mode-1] is shown.
        foreach (int mode in new[] { 2, 3, 4, 1 }) {
            hud.onClickLights();
            Assert.Equal(mode, visuals.headLightsMode);
            Assert.Equal(mode > 1, visuals.headLights);
            for (int i = 0; i < 4; i++)
                Assert.Equal(i == mode - 1, hud.lights[i].activeSelf);
        }
    }

    [Fact]
    public void SeatBeltFastens() {
        // This static flag outlives earlier tests, so it is reset before loading.
        WheelControllerGenericNew.isFirstTime = true;
        var hud = Load();
        PlayerLoop.Run(0.5f);
        var hint = hud.btnseatBeltOff.GetComponent<TweenScale>();
        Assert.True(hint.enabled);
        hud.onClickSeatBelt();
        Assert.False(hint.enabled);
        Assert.True(hud.btnseatBeltOn.activeSelf);
        Assert.True(hud.beltOn.activeSelf);
        Assert.False(hud.beltOff.activeSelf);
        PlayerLoop.Run(0.5f);
        Assert.False(WheelControllerGenericNew.isFirstTime);
    }

    [Fact]
    public void IndicatorsBlinkOneAtATimeAndGoOffWhenNotTurning() {
        var hud = Load(steering: 2);
        var visuals = hud.target.GetComponent<EVP.VehicleVisuals>();
        hud.onClickLeftIndi();
        hud.onClickRightIndi();
        Assert.False(hud.btnleftIndiOn.activeSelf);
        // Switching on the right indicator cancels the left one.
        Assert.True(hud.btnrightIndiOn.activeSelf);
        Assert.Equal(1, Status.indi);
        Assert.True(visuals.rightIndicator);
        // Without turning, the indicator goes off by 3.5 s. The second half checks that holding a
        // turn keeps it blinking.
        PlayerLoop.Run(3.5f);
        Assert.False(HUDMenuEventListner.rightindi);
        Assert.False(visuals.rightIndicator);
        Assert.Equal(0, Status.indi);

        hud.onPressTurnLeft(true);
        hud.onClickLeftIndi();
        PlayerLoop.Run(2.5f);
        Assert.True(hud.btnleftIndiOff.activeSelf);
        Assert.False(hud.btnleftIndiOn.activeSelf);
        PlayerLoop.Run(1f);
        Assert.True(hud.btnleftIndiOn.activeSelf);
        Assert.True(visuals.leftIndicator);
        Assert.Equal(-1, Status.indi);
    }

    [Fact]
    public void PauseStopsTheGameAndHidingTheHudMutesTheCar() {
        var hud = Load();
        var engine = hud.target.GetComponent<AudioSource>();
        hud.onClickPauseButton();
        Assert.Equal(GameManager.GameState.PAUSED, State);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(engine.mute);
        PlayerLoop.Run(0.02f);
        // The map hides one frame after the pause, not at once.
        Assert.False(hud.Map.activeSelf);

        hud = Load();
        engine = hud.target.GetComponent<AudioSource>();
        hud.gameObject.SetActive(false);
        Assert.True(engine.mute);
        hud.gameObject.SetActive(true);
        Assert.False(engine.mute);
    }

    [Fact]
    public void CameraModeAndNextVehicle() {
        var hud = Load();
        hud.onClickCameraButton();
        Assert.Equal(1, hud.vm.cameraController.mode);
        hud.ChangeVehicle();
        // This is 1 because Load builds two vehicles.
        Assert.Equal(1, hud.vm.current);
    }

    [Fact]
    public void SportsModeRaisesTheTopSpeed() {
        var hud = Load();
        hud.ToggleSportsMode();
        Assert.True(hud.sportsModeOnBtn.activeSelf);
        Assert.False(hud.sportsModeOffBtn.activeSelf);
        Drive(hud, 6f);
        // With sports mode on, six seconds of throttle passes maxSpeed.
        Assert.True(hud.target.speed > hud.target.maxSpeed);
        hud.ToggleSportsMode();
        Assert.True(hud.sportsModeOffBtn.activeSelf);
        Assert.False(hud.target.sportsMode);
    }

    [Fact]
    public void RespawnPutsTheCarBackStanding() {
        var hud = Load();
        Drive(hud, 1f);
        Assert.True(hud.target.transform.position.z > 0f);
        hud.onPressRespawn(true);
        Assert.Equal(0f, hud.target.transform.position.z);
        Assert.Equal(0f, hud.target.speed);
    }

    [Fact]
    public void TutorialGoesThroughItsHintsOrIsSkipped() {
        var hud = Load(tutorialShown: false);
        Assert.True(hud.TutorialContainer.gameObject.activeSelf);
        Assert.False(hud.Map.activeSelf);
        // Each of the first three clicks hides label i-1, shows label i and shows
        // TutorialObjz[i-1]. The fourth click closes the tutorial. This relies on Load giving four
        // labels and three objects.
        for (int i = 1; i < 4; i++) {
            hud.OnClickNextTutorial();
            Assert.False(hud.TutorialLabels[i - 1].gameObject.activeSelf);
            Assert.True(hud.TutorialLabels[i].gameObject.activeSelf);
            Assert.True(hud.TutorialObjz[i - 1].activeSelf);
        }
        Assert.True(hud.CloseTutorialButton.activeSelf);
        Assert.False(hud.ShowTutorialButtons.activeSelf);
        hud.OnClickNextTutorial();
        Assert.False(hud.TutorialContainer.gameObject.activeSelf);
        Assert.False(hud.TutorialObjz[2].activeSelf);
        Assert.True(hud.Map.activeSelf);
        Assert.True(UserPrefs.isTutorialShown);

        hud = Load(tutorialShown: false);
        hud.OnClickSkipTutorial();
        Assert.False(hud.TutorialContainer.gameObject.activeSelf);
        Assert.True(hud.Map.activeSelf);
        Assert.True(UserPrefs.isTutorialShown);
    }

    [Fact]
    public void RuleMessagesCountAndFadeOut() {
        var hud = Load();
        hud.beltError();
        // One error counts one mistake, shows the message with its XP, and the panel fades to
        // nothing by 4.1 s.
        Assert.Equal(1, UserPrefs.mistakes);
        Assert.Equal("1", hud.hitsDone.text);
        Assert.True(hud.MinusXPLbl.enabled);
        Assert.False(hud.PlusXPLbl.enabled);
        Assert.Equal(Constants.msgBeltError + " -10XP", hud.MinusXPLbl.text);
        Assert.Equal(1f, hud.msgPanel.alpha);
        PlayerLoop.Run(4.1f);
        Assert.Equal(0f, hud.msgPanel.alpha);
        hud.signalCor();
        Assert.True(hud.PlusXPLbl.enabled);
        Assert.False(hud.MinusXPLbl.enabled);
        Assert.Equal(Constants.msgSignalCor + " +20XP", hud.PlusXPLbl.text);
    }

    [Fact]
    public void FaresCollectedAndPickupView() {
        var hud = Load(level: 9);
        hud.ttlCash = 500;
        hud.UpdateCash(200);
        // With ttlCash 500, UpdateCash(200) shows 300$ collected and 200 left.
        Assert.Equal("300$", hud.CollectCashCount.text);
        Assert.Equal("200", hud.cashLeft.text);
        Drive(hud, 0.1f);
        hud.PickUpCam(50);
        // The pickup view stops the throttle and swaps the top and bottom-left panels for the fare
        // label.
        Assert.False(HUDMenuEventListner.isAccel);
        Assert.False(hud.Top.activeSelf);
        Assert.False(hud.BL.activeSelf);
        Assert.True(hud.cashObj.activeSelf);
        Assert.Equal("+50$", hud.cashObj.GetComponent<UILabel>().text);
        hud.NormalCam();
        Assert.True(hud.Top.activeSelf);
        Assert.True(hud.Left.activeSelf);
        Assert.True(hud.BL.activeSelf);
        Assert.False(hud.cashObj.activeSelf);
    }

    [Fact]
    public void ShoutOutsFreezeOrSlideAway() {
        var hud = Load(level: 3);
        hud.enableShoutOut("Park here", 2);
        Assert.True(hud.Fsprite.activeSelf);
        Assert.False(hud.Msprite.activeSelf);
        PlayerLoop.Run(2.6f);
        Assert.True(hud.ShoutOut.gameObject.activeSelf);
        // At level 3 a shout-out freezes time after 2.6 s until it is dismissed.
        Assert.Equal(0f, Time.timeScale);
        hud.disableShoutOut();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hud.ShoutOut.gameObject.activeSelf);

        hud = Load(level: 9);
        PlayerLoop.Run(5.6f);
        Assert.True(hud.ShoutOut.gameObject.activeSelf);
        // At level 9 the shout-out slides in by tween without freezing time.
        Assert.True(hud.tweener.enabled);
        Assert.False(hud.ShoutBG.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        hud.lv1SHOUTOUT();
        hud.OnHit();
        hud.OnMiss();
        Assert.True(hud.N_Hit.activeSelf && hud.N_Miss.activeSelf && hud.lv1Shout.activeSelf);
        PlayerLoop.Run(0.5f);
        // The hit and miss marks hide within 0.5 s, and lv1Shout within 5 s.
        Assert.False(hud.N_Hit.activeSelf || hud.N_Miss.activeSelf);
        PlayerLoop.Run(4.5f);
        Assert.False(hud.lv1Shout.activeSelf);
    }

    [Fact]
    public void LevelCompleteHidesTheMap() {
        var hud = Load();
        hud.OnParkingComplete();
        PlayerLoop.Run(0.4f);
        // The complete state comes only after a short delay.
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, State);
        Assert.False(hud.Map.activeSelf);
    }

    // The rules and error paths that the jobs rest on.

    [Fact]
    public void PedalsDoNothingWithTheEngineOff() {
        var hud = Load();
        hud.onPressAccelerateForward(true);
        PlayerLoop.Run(1f);
        Assert.Equal(0f, hud.target.speed);
        // The press is still recorded with the engine off.
        Assert.True(hud.RacePressed);
    }

    [Fact]
    public void ControlsAreIgnoredOutsideGameplay() {
        var hud = Load();
        hud.onClickEngine();
        hud.onClickPauseButton();
        hud.onPressAccelerateForward(true);
        hud.onPressTurnLeft(true);
        hud.onPressBrake(true);
        hud.onClickRwdDrive();
        hud.onClickCameraButton();
        // While paused, none of these controls change any state.
        Assert.False(HUDMenuEventListner.isAccel || HUDMenuEventListner.isLeft || HUDMenuEventListner.isBrakePressed);
        Assert.Equal("R-off", hud.RwdDrive.spriteName);
        Assert.Equal(0, hud.vm.cameraController.mode);
    }

    [Fact]
    public void ReachingTheAllowedHitsFailsTheLevel() {
        var hud = Load();
        hud.collisionError();
        hud.speedError();
        PlayerLoop.Run(2.5f);
        // Three hits are allowed. Two errors keep the game going. The third ends the level at
        // once, and the failed state follows 2.1 s later.
        Assert.Equal(GameManager.GameState.GAMEPLAY, State);
        Assert.False(WheelControllerGenericNew.isLevelFinished);
        hud.CrossingError();
        Assert.True(WheelControllerGenericNew.isLevelFinished);
        PlayerLoop.Run(2.1f);
        Assert.Equal(GameManager.GameState.LEVELFAILED, State);
        Assert.Equal("3", hud.hitsDone.text);
    }

    [Fact]
    public void ButtonSteeringPastOneIsNotPassedOn() {
        var hud = Load(steering: 2);
        hud.onPressTurnRight(true);
        PlayerLoop.Run(2f);
        Assert.True(HUDMenuEventListner.steerPressedTime > 1f);
        // A held button stays just below full lock and never reaches 1.
        Assert.InRange(hud.target.steerInput, 0.97f, 1f);
        Assert.NotEqual(1f, hud.target.steerInput);
    }

    [Fact]
    public void CashOnlyFromLevelNineAndNeverForNothing() {
        var hud = Load(level: 8);
        hud.UpdateCash(200);
        hud.PickUpCam(50);
        // Before level 9 fares are ignored, and a zero fare never shows the label.
        Assert.Equal("", hud.cashLeft.text);
        Assert.False(hud.cashObj.activeSelf);
        hud = Load(level: 9);
        hud.PickUpCam(0);
        Assert.False(hud.cashObj.activeSelf);
    }

    [Fact]
    public void TutorialOnlyInEpisodeOneOutsideTimeTrialAndOnce() {
        // The tutorial shows only in episode one, outside time trial, and while not yet shown.
        Assert.False(Load(tutorialShown: false, more: "currentEpisode=2").TutorialContainer.gameObject.activeSelf);
        Assert.False(Load(tutorialShown: false, more: "GameMode=TimeTrial").TutorialContainer.gameObject.activeSelf);
        Assert.False(Load(tutorialShown: true).TutorialContainer.gameObject.activeSelf);
    }

    [Fact]
    public void IndicatorErrorTellsWrongUseFromNoUse() {
        var hud = Load(steering: 2);
        hud.indiError();
        Assert.StartsWith(Constants.msgnoIndiError, hud.MinusXPLbl.text);
        hud.onClickLeftIndi();
        PlayerLoop.Run(3.5f);
        hud.indiError();
        // The wrong-use message comes once after an indicator was used. The next error falls back
        // to no-use.
        Assert.StartsWith(Constants.msgIndiError, hud.MinusXPLbl.text);
        hud.indiError();
        Assert.StartsWith(Constants.msgnoIndiError, hud.MinusXPLbl.text);
    }

    [Fact]
    public void TimeTrialGivesNoBeltHint() {
        var hud = Load(more: "GameMode=TimeTrial");
        PlayerLoop.Run(1f);
        // Time trial gives no seat belt hint.
        Assert.False(hud.btnseatBeltOff.GetComponent<TweenScale>().enabled);
    }
}
