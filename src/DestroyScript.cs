/*
 * Removes this tracked object after closing the intro if it is shown, and resets the shared
 * Current tracking fields to their no-target values.
 */
using UnityEngine;
using BrileVel.Configuration;
public class DestroyScript : MonoBehaviour {
    public void DestroyGameObject() {
        if (Current.IsInfoShowed) {
            GameObject.Find("SenceController").GetComponent<MainArUIController>().SwitchShowIntro();
        }
        Current.IsVoicePlayed = false;
        Current.TrackerType = TargetTrackerType.Nothing;
        Current.ImageTargetNum = -1;
        Current.IsVoicePlayed = false;
        Destroy(gameObject);
    }
}
