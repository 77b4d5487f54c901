using UnityEngine;
using System.Collections;

public class GameManager : SingeltonBase<GameManager> {
    public enum GameState { GAMEPLAY, PAUSED, RATEUS, LEVELENJOY, LEVELCOMPLETE, LEVELFAILED }
    public enum SoundState { VEHICLESTARTSOUND, BUTTONCLICKSOUND }

    public bool CPShown;
    GameState currentState = GameState.GAMEPLAY;

    public GameState GetCurrentGameState() {
        return currentState;
    }

    /// <summary>
    /// This overload plays a sound only and leaves the game state unchanged.
    /// </summary>
    public void ChangeState(SoundState sound) {
        if (sound == SoundState.VEHICLESTARTSOUND)
            SoundManager.Instance.VehicleStart();
        else
            SoundManager.Instance.ButtonClick();
    }

    /// <summary>
    /// The sound plays first, so a failing sound call leaves the state as it was.
    /// </summary>
    public void ChangeState(SoundState sound, GameState state) {
        ChangeState(sound);
        currentState = state;
    }
}
