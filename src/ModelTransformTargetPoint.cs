/*
 * Runs a rise-from-card effect when Current.EffectRiseFromCard is on. It plays the optional sound
 * and stops it after effectAudioTime, or 3 s if that is zero, and hides the PlaneGround child
 * after animationTime, or 4 s if zero. With the flag off, the plane is hidden at once and the
 * script disables itself.
 */
using UnityEngine;

public class ModelTransformTargetPoint : MonoBehaviour {
    public float effectAudioTime;
    public float animationTime;
    public GameObject goModel;
    public Transform toPosition;
    public AudioSource effectAudio;
    private void Start() {
        if (!BrileVel.Configuration.Current.EffectRiseFromCard) {
            DisablePlane();
            enabled = false;
            return;
        }
        if (effectAudio != null) {
            effectAudio.Play();
            Invoke("StopAudio", effectAudioTime == 0 ? 3 : effectAudioTime);
        }
        Invoke("DisablePlane", animationTime == 0 ? 4 : animationTime);
    }
    private void DisablePlane() {
        if (gameObject.transform.FindChild("PlaneGround")) {
            gameObject.transform.FindChild("PlaneGround").transform.gameObject.SetActive(false);
        }
    }
    private void StopAudio() {
        if (effectAudio != null) {
            effectAudio.Stop();
        }
    }
    private void Update() {
        // While off the card and while the plane child is found, the model snaps to toPosition and
        // the sound is cut short.
        if (BrileVel.Configuration.Current.TrackerType == BrileVel.Configuration.TargetTrackerType.OffTarget && gameObject.transform.FindChild("PlaneGround")) {
            goModel.transform.localPosition = toPosition.transform.localPosition;
            StopAudio();
            if (gameObject.transform.FindChild("PlaneGround")) {
                gameObject.transform.FindChild("PlaneGround").transform.gameObject.SetActive(false);
            }
        }
    }
}
