using UnityEngine;
using System.Collections;

/// <summary>
/// The on-screen wheel: dragging turns it within its limit, letting go centres it.
/// </summary>
public class SteeringWheel : MonoBehaviour {
    public float maximumSteeringAngle = 180f;
    public float wheelAngle;

    // -1 full left to 1 full right
    public float GetInput() {
        return wheelAngle / maximumSteeringAngle;
    }

    // NGUI's drag message; each unit dragged turns the wheel a degree.
    void OnDrag(Vector2 delta) {
        wheelAngle = Mathf.Clamp(wheelAngle + delta.x, -maximumSteeringAngle, maximumSteeringAngle);
    }

    void OnPress(bool isPressed) {
        if (!isPressed)
            wheelAngle = 0;
    }
}
