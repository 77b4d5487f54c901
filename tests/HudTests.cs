using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the level through the example, as the game would, and reads what the player sees.
public class HudTests {
    static HUDMenuEventListner Load(int level = 1, int steering = 2, bool tutorialShown = true) {
        Level.Configure(new[] { "currentLevel=" + level, "currentEpisode=1", "unlockLevelsArrays=1,1,1", "accelerometerFactor=" + steering, "isTutorialShown=" + tutorialShown, "GameMode=Career" });
        return Level.Load();
    }

    [Fact]
    public void LevelStartSetsUpTheHudForTheLevel() {
        var hud = Load(level: 8);
        Assert.True(hud.lv1_8.activeSelf);
        Assert.False(hud.lv8_.activeSelf);
        Assert.True(hud.penalties.activeSelf);
        Assert.False(hud.CollectCash.activeSelf);
        Assert.True(hud.leftSteerBtn.activeSelf);
        Assert.False(hud.steeringWheel.gameObject.activeSelf);
        Assert.Equal("", hud.hitsAllowed.text);
        PlayerLoop.Run(0.5f);
        Assert.Equal("3", hud.hitsAllowed.text);

        hud = Load(level: 9, steering: 0);
        Assert.True(hud.lv8_.activeSelf);
        Assert.True(hud.CollectCash.activeSelf);
        Assert.True(hud.steeringWheel.gameObject.activeSelf);
        Assert.False(hud.leftSteerBtn.activeSelf);
        Assert.StartsWith("Pick and drop passengers", hud.ShoutOut.text);
        Assert.False(Load(level: 2).penalties.activeSelf);
    }
}
