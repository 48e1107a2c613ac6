/*
 * Turns this object each frame to face the MainCamera-tagged object that Start finds once.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
    private GameObject targetCamera;
    private void Start() {
        targetCamera = GameObject.FindWithTag("MainCamera");
    }
    private void Update() {
        transform.LookAt(targetCamera.transform);
    }
}
