// Small working replacement for the vehicle package: a car that speeds up with the throttle,
// stops under the brake, and reports gear and rpm from its speed.
using UnityEngine;

namespace EVP {
    public class VehicleController : MonoBehaviour {
        public float acceleration = 5f, deceleration = 10f, maxSpeed = 20f, sportsMaxSpeed = 30f;
        public float speed;
        public bool sportsMode;
        float throttle, brake, steer;

        public float throttleInput { get { return throttle; } set { throttle = Mathf.Clamp(value, -1f, 1f); } }
        // At or below 0 the brake is not pressed.
        public float brakeInput { get { return brake; } set { brake = Mathf.Clamp(value, 0f, 1f); } }
        public float steerInput { get { return steer; } set { steer = Mathf.Clamp(value, -1f, 1f); } }

        public void SportsModeStatus(bool on) {
            sportsMode = on;
        }

        void FixedUpdate() {
            float top = sportsMode ? sportsMaxSpeed : maxSpeed;
            float stop = brake * deceleration * Time.deltaTime;
            if (brake > 0)
                speed = speed > 0 ? System.Math.Max(0f, speed - stop) : System.Math.Min(0f, speed + stop);
            else
                speed = Mathf.Clamp(speed + throttle * acceleration * Time.deltaTime, -top, top);
            var p = transform.position;
            transform.position = new Vector3(p.x + steer * speed * Time.deltaTime, p.y, p.z + speed * Time.deltaTime);
        }
    }

    public class VehicleAudio : MonoBehaviour {
        public const float gearSpan = 8f;

        // -1 going backward, 0 standing, then one gear for each span of speed up to 5.
        public int simulatedGear {
            get {
                float speed = GetComponent<VehicleController>().speed;
                return speed < -0.1f ? -1 : speed < 0.1f ? 0 : System.Math.Min(5, 1 + (int)(speed / gearSpan));
            }
        }

        // Mutes the car's engine sound.
        public void MuteSound(bool mute) {
            GetComponent<AudioSource>().mute = mute;
        }
    }

    public class VehicleVisuals : MonoBehaviour {
        public bool wipers, hazards, headLights, leftIndicator, rightIndicator;
        public int headLightsMode;

        // Idle at 800, rising to 6000 across each gear's span of speed.
        public float getRPM() {
            float speed = System.Math.Abs(GetComponent<VehicleController>().speed);
            int gear = System.Math.Max(1, System.Math.Abs(GetComponent<VehicleAudio>().simulatedGear));
            return 800f + Mathf.Clamp(speed - (gear - 1) * VehicleAudio.gearSpan, 0f, VehicleAudio.gearSpan) / VehicleAudio.gearSpan * 5200f;
        }

        public void EnableWipers(bool on) { wipers = on; }
        public void SetHazardIndicators(bool on) { hazards = on; }
        public void EnableHeadLights(bool on, int mode) { headLights = on; headLightsMode = mode; }
        public void SetLeftIndicator(bool on) { leftIndicator = on; }
        public void SetRightIndicator(bool on) { rightIndicator = on; }
    }

    public class CameraController : MonoBehaviour {
        public int mode, modeCount = 3;

        public void NextCameraMode() {
            mode = (mode + 1) % modeCount;
        }
    }

    // Keeps one of the scene's vehicles active at a time.
    public class VehicleManager : MonoBehaviour {
        public VehicleController[] vehicles;
        public int current;
        public CameraController cameraController;

        public void SelectNextVehicle() {
            current = (current + 1) % vehicles.Length;
            for (int i = 0; i < vehicles.Length; i++)
                vehicles[i].enabled = i == current;
        }
    }
}
