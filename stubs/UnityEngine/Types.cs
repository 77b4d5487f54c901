// Stand-in for the Unity engine's value types, time, input, audio and log (not the engine),
// with only the members that the HUD and the game's scripts call.
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public static class Time {
        public static float timeScale = 1f;
        public static float deltaTime { get { return PlayerLoop.frame * timeScale; } }
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    // Set as the device would set them.
    public static class Input {
        public static DeviceOrientation deviceOrientation;
        public static Vector3 acceleration;
    }

    public static class Mathf {
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
    }

    public class WaitForSeconds {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public float volume = 1f;
        public bool mute;
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip) {
            lastPlayed = clip;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }
}
