using UnityEngine;
using System.Collections;

public class SoundManager : SingeltonBase<SoundManager> {
    public AudioSource audioSource;
    public AudioClip hornClip, wiperClip, vehicleStartClip, buttonClickClip;    // set in the scene

    /// <summary>
    /// Each of these plays one shot on the same audioSource, so sounds overlap rather than cut each
    /// other off.
    /// </summary>
    public void CarHorn() {
        audioSource.PlayOneShot(hornClip);
    }

    public void Wiper() {
        audioSource.PlayOneShot(wiperClip);
    }

    public void VehicleStart() {
        audioSource.PlayOneShot(vehicleStartClip);
    }

    public void ButtonClick() {
        audioSource.PlayOneShot(buttonClickClip);
    }
}
