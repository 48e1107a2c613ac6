using BrileVel.Configuration;
using UnityEngine;

public class Version : MonoBehaviour {
    private void Start() {
        // Shows the version as "Ver" followed by AppConfig.AppVersion.
        gameObject.GetComponent<UILabel>().text = string.Format("Ver{0}", AppConfig.AppVersion);
    }
    // Update is called once per frame
    private void Update() {
    }
}
