/*
 * Controls the start menu scene: a first-run guide panel, step-by-step tips on the main panel,
 * background volume, an update check and press-Escape-twice-to-quit. Awake reads the launchSence
 * preference to decide whether the guide shows. Finishing the guide stores launchSence, so later
 * runs open on the main panel. TipsUIState walks the tips from 1 to 5 through offThisTrue; state 5
 * hides them all and stores offThisTrue so they stay hidden. The volume slider is saved to
 * VOIDAUDIO and applied to BGAudio every frame.
 */
using System;
using System.Collections;
using LitJson;
using BrileVel.Configuration;
using BrileVel.Entity;
using BrileVel.Service;
using BrileVel.Utility;
using UnityEngine;

public class StarSenceController : MonoBehaviour {
    public UIPanel Panel_Help_Scrolls;
    public UIPanel Panel_Main;
    public UIPanel Panel_YDY;
    public UIPanel Panel_Setup;
    public UISlider BGVolume;
    public GameObject UI_Sprite;
    public AudioSource BGAudio;
    private int WaitSecondSence = 2;
    private GameObject ARScene_top;
    private GameObject help_top;
    private GameObject msg_top;
    private GameObject gallery_top;
    private GameObject Help_Bg;
    private Vector2 Target;
    public bool openAuth = true;
    private int TipsUIState = 1;
    private void Awake() {
        // With deleAuth set, all saved preferences and app data are cleared first, so the guide
        // and tips show as on a first run.
        if (deleAuth) {
            PlayerPrefs.DeleteKey("launchSence");
            PlayerPrefs.DeleteKey("offThisTrue");
            PlayerPrefs.DeleteAll();
            ArUtils.DelAppData();
        }
        // launchSence stays 0 until NowStart has run once, so openAuth is true only while the
        // guide has never been finished.
        validate = PlayerPrefs.GetInt("launchSence", 0);
        openAuth = validate == 0;
    }
    public bool deleAuth;
    private int validate;
    private float savedVolume;
    private void Start() {
        // Falls back to the slider's scene value when no volume has been saved.
        savedVolume = PlayerPrefs.GetFloat("VOIDAUDIO", BGVolume.value);
        BGVolume.value = savedVolume;
        StartCoroutine("GetHttpInfo");
    }
    private IEnumerator GetHttpInfo() {
        yield return new WaitForSeconds(1);
        // Any exception from the request or from reading the JSON fields goes to HttpErrorTracker,
        // so the scene carries on without the prompt.
        try {
            var jData = ArUtils.HttpGetAppInfo(true);
            if (jData != null) {
                var code = jData["result"]["status"]["code"].ToString();
                var ignoreVers = jData["result"]["data"]["ignorevers"].ToString().Trim();
                Current.AppLatestVersion = jData["result"]["data"]["version"].ToString().Trim();
                Current.AppLatestDownLink = jData["result"]["data"]["downlink"].ToString().Trim();
                // Versions are compared part by part as numbers, so "1.10" is newer than "1.9". The
                // prompt shows at most once per run, because of IsUpdateTiped.
                if (!Current.IsUpdateTiped && Current.AppLatestVersion != string.Empty && Current.AppLatestDownLink != string.Empty
                    && code == "0" && new System.Version(Current.AppLatestVersion) > new System.Version(AppConfig.AppVersion) && !Utils.InArray(AppConfig.AppVersion, ignoreVers)) {
                    Current.IsUpdateTiped = true;
                    // A mustupdate value of 1 picks the one-button box, and any other value picks
                    // the two-button box, whose decline callback is ToArSense.
                    MsgBox.ShowMsg(jData["result"]["data"]["mustupdate"].ToString().Trim() == "1" ? MsgBoxType.onebutton : MsgBoxType.twobutton, 1, "更新提示",
                        string.Format("您的版本太旧！{0}版本已经发布,小伙伴赶快更新吧！", Current.AppLatestVersion), "马上更新",
                        () => Application.OpenURL(Current.AppLatestDownLink), "先不更新", ToArSense);
                }
            }
        } catch (Exception e) {
            ArUtils.HttpErrorTracker(e, "MainArUIController_CaptureScreenshot");
        }
    }
    /// <summary>
    /// Empty decline callback for the update prompt.
    /// </summary>
    private void ToArSense() { }
    // Update is called once per frame
    private float doubeClickDelay = 3.0f;
    private void Update() {
        if (openAuth) {
            // The guide's scroll offset shows how far the user has paged. Past 2650, the main
            // panel opens after 1 s. At exactly 2299, the last page, it opens after
            // WaitSecondSence seconds, but that wait is stopped as soon as the offset moves off
            // 2299.
            Target = Panel_Help_Scrolls.clipOffset;
            if (Target.x > 2650) {
                StartCoroutine("InforMenuSenceTwo");
            }
            if (Target.x == 2299) {
                //点击最后的进入
                StartCoroutine("InforMenuSence");
            } else {
                StopCoroutine("InforMenuSence");
            }
        } else {
            // Once the guide has been finished, the main panel is forced on every frame.
            Panel_YDY.gameObject.SetActive(false);
            Panel_Main.gameObject.SetActive(true);
        }
        // A stored offThisTrue jumps straight to state 5, so tips that were finished once stay
        // hidden on later runs.
        if (PlayerPrefs.HasKey("offThisTrue")) {
            TipsUIState = 5;
        }

        // The tip sprites are found by name each frame, and only while the main panel is active.
        if (Panel_Main.gameObject.activeSelf) {
            ARScene_top = GameObject.Find("ARScene_top");
            help_top = GameObject.Find("help_top");
            msg_top = GameObject.Find("msg_top");
            gallery_top = GameObject.Find("gallery_top");
            Help_Bg = GameObject.Find("Help_Bg");
            // States 1 to 4 each show one tip, in turn for the AR scene, help, message and gallery
            // buttons. Values above 5 match no case and leave the sprites unchanged.
            switch (TipsUIState) {
             case 1:
                    ARScene_top.GetComponent<UISprite>().enabled = true;
                    help_top.GetComponent<UISprite>().enabled = false;
                    msg_top.GetComponent<UISprite>().enabled = false;
                    gallery_top.GetComponent<UISprite>().enabled = false;
                break;
             case 2:
                    ARScene_top.GetComponent<UISprite>().enabled = false;
                    help_top.GetComponent<UISprite>().enabled = true;
                    msg_top.GetComponent<UISprite>().enabled = false;
                    gallery_top.GetComponent<UISprite>().enabled = false;
                break;
             case 3:
                    ARScene_top.GetComponent<UISprite>().enabled = false;
                    help_top.GetComponent<UISprite>().enabled = false;
                    msg_top.GetComponent<UISprite>().enabled = true;
                    gallery_top.GetComponent<UISprite>().enabled = false;
                break;
             case 4:
                    ARScene_top.GetComponent<UISprite>().enabled = false;
                    help_top.GetComponent<UISprite>().enabled = false;
                    msg_top.GetComponent<UISprite>().enabled = false;
                    gallery_top.GetComponent<UISprite>().enabled = true;
                break;
             case 5:
                    ARScene_top.GetComponent<UISprite>().enabled = false;
                    help_top.GetComponent<UISprite>().enabled = false;
                    msg_top.GetComponent<UISprite>().enabled = false;
                    gallery_top.GetComponent<UISprite>().enabled = false;
                    Help_Bg.GetComponent<UISprite>().enabled = false;
                    PlayerPrefs.SetInt("offThisTrue", 1);
                break;
            }
        }
       
            
        // Volume is saved and applied every frame, so slider moves take effect at once.
        PlayerPrefs.SetFloat("VOIDAUDIO", BGVolume.value);
        BGAudio.volume = BGVolume.value;
        // Moves UI_Sprite along x with the volume, from 0 at silence to 696 at full; a volume of
        // 0.5 puts it at 348.
        UI_Sprite.transform.localPosition = new Vector3(BGAudio.volume * 696, 0, 0);

        tipsQuitApp();
    }
    /// <summary>
    /// Path used past offset 2650: waits 1 s, then NowStart.
    /// </summary>
    private IEnumerator InforMenuSenceTwo() {
        yield return new WaitForSeconds(1);
        NowStart();
    }
    /// <summary>
    /// Path used on the last guide page: waits WaitSecondSence (2) seconds, then NowStart.
    /// </summary>
    private IEnumerator InforMenuSence() {
        yield return new WaitForSeconds(WaitSecondSence);
        NowStart();
    }
    /// <summary>
    /// Swaps the guide for the main panel and stores launchSence so Awake skips the guide next
    /// time.
    /// </summary>
    public void NowStart() {
        Panel_YDY.gameObject.SetActive(false);
        Panel_Main.gameObject.SetActive(true);
        PlayerPrefs.SetInt("launchSence", 1);
    }
    /// <summary>
    /// Advances to the next tip; reaching 5 hides them all.
    /// </summary>
    public void offThisTrue() {
        TipsUIState++;
    }

    public UISprite TipsQuitApp;
    /// <summary>
    /// Opens the setup panel and cancels any pending quit tip and window, so the next Escape counts
    /// as a first press.
    /// </summary>
    public void infoStep() {
        TipsQuitApp.GetComponent<UISprite>().enabled = false;
        Panel_Setup.gameObject.SetActive(true);
        StopCoroutine("HideTipTexTure");
        firstClickTime = 0f;
        firstClick = false;
    }
    public void CloseInfoStep() {
        Panel_Setup.gameObject.SetActive(false);
    }

    private bool firstClick = false;
    private float firstClickTime = 0f;
    /// <summary>
    /// The first Escape shows TipsQuitApp, and a second Escape within doubeClickDelay seconds
    /// quits. An Escape while setup is open only closes setup, and an Escape while the guide is
    /// shown is ignored.
    /// </summary>
    private void tipsQuitApp() {
        // Once the window has passed, the next Escape is a first press again: presses at 10 s and
        // 14 s show the tip twice and do not quit.
        if (Time.time - firstClickTime > doubeClickDelay) {
            firstClick = false;
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (!firstClick) {
                firstClick = true;
                firstClickTime = Time.time;
                if (Panel_Setup.gameObject.activeSelf) {
                    CloseInfoStep();
                    firstClickTime = 0f;
                    firstClick = false;
                } else {
                    if (Panel_YDY.gameObject.activeSelf) {
                        firstClick = false;
                        return;
                    }
                    TipsQuitApp.GetComponent<UISprite>().enabled = true;
                    StartCoroutine("HideTipTexTure");
                }
            } else if (firstClick) {
                TipsQuitApp.GetComponent<UISprite>().enabled = false;
                Application.Quit();
            }
        }

    }
    /// <summary>
    /// Hides the quit tip when the double-press window ends.
    /// </summary>
    IEnumerator HideTipTexTure() {
        yield return new WaitForSeconds(this.doubeClickDelay);
        TipsQuitApp.GetComponent<UISprite>().enabled = false;
    }
}
