/*
 * Goes to the menu scene through CommonController whenever Escape is pressed.
 */
using UnityEngine;

public class QuitScript : MonoBehaviour {
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GameObject.Find("SenceController").GetComponent<CommonController>().GoMenuSence();
        }
    }
}
