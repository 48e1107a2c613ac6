/*
 * Drives the AR screen's 2D controls. At Start it copies inspector flags into the shared
 * Configuration.Current, and from then on it answers button handlers for menus, language, camera
 * direction, flashlight, narration and photos. Most handlers act on
 * Configuration.Current.TrackerObject and its TrackerObjectManager, so they return early when
 * tracking is OFF or no tracker object is set. Photo capture runs as a chain: TakePhoto hides the
 * UI and starts CaptureScreenshot, which fills screenShotImg and shows the preview.
 * ScreenshotManager events then reach ScreenshotSaved or ImageSaved, and closing the preview calls
 * PlayVoice. Update keeps two button sprites in step with state every frame.
 */
using UnityEngine;
using System.Collections;
using System;
using BrileVel.Entity;
using BrileVel.Service;
using Configuration = BrileVel.Configuration;
using BrileVel.Utility;

public class MainArUIController : MonoBehaviour
{
    /// <summary>
    /// The first four flags are copied into Configuration.Current in Start, and ShowScanTip is read
    /// only there, so changing any of them later has no effect through this class.
    /// </summary>
    public bool EffectRiseFromCard;
    public bool OpenOffCardMode;
    public bool MultiLanguage;
    public bool AutoVoice;
    public bool ShowScanTip;
    public GameObject UI_2DRoot;    
    public GameObject UI_MainPanel;    
    public GameObject UI_InfoPanel;
    public GameObject UI_TipsPanel;
    public GameObject UI_DownTipsPanel;
    public UISprite BtnSwitchLan;
    public UISprite BtnSwitchFlashLight;
    public GameObject BtnTop;
    public GameObject BtnAction;
    public GameObject Btn_OpenBtn;
    /// <summary>
    /// Holds the latest capture. CaptureScreenshot destroys and replaces it, and SaveScreenShot and
    /// SaveAssetImage read it, so they need a capture to have been taken first.
    /// </summary>
    private Texture2D screenShotImg;
    public GameObject ShotContainer;
    public string screenShotImgFileName;

    /// <summary>
    /// Keeps the ImageTargetNum saved by Refresh so that the delayed RefreshTwo can match it
    /// against the event handlers.
    /// </summary>
    private int imageTargetNum = 0;
    private string scanTipName = "Sprite_ScanTips";

    void Start()
    {
        // AudioListener.pause is global, so a pause left set by PauseVoice is cleared on entry.
        AudioListener.pause = false;
        // These static events are unsubscribed in OnDisable, so they stop calling into this
        // controller once it is disabled.
        ScreenshotManager.ScreenshotFinishedSaving += ScreenshotSaved;
        ScreenshotManager.ImageFinishedSaving += ImageSaved;
        Configuration.Current.OpenOffCardMode = OpenOffCardMode;
        Configuration.Current.MultiLanguage = MultiLanguage;
        Configuration.Current.AutoVoice = AutoVoice;
        Configuration.Current.EffectRiseFromCard = EffectRiseFromCard;
        Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        // Camera following is enabled only in off-card mode.
        FindObjectOfType<FollowCameraController>().enabled = Configuration.Current.OpenOffCardMode;
        BtnSwitchLan.gameObject.SetActive(Configuration.Current.MultiLanguage);
        if (ShowScanTip) { 
          // Passing false also hides the main panel while the scan tip is shown.
          ShowPanelTips(false, scanTipName); 
        }
    }

    public void ShowHideMenu()
    {
        // Each button under BtnAction that has a TweenPosition is toggled, so every call slides
        // the buttons to the opposite end of their tweens. Buttons without one are left alone.
        UIButton[] uiBtns = this.BtnAction.GetComponentsInChildren<UIButton>();
        foreach (UIButton btn in uiBtns)
        {
            if (btn.GetComponent<TweenPosition>() != null)
            {
                btn.GetComponent<TweenPosition>().Toggle();
            }
        }
    }

    //切换语言
    public void ShowHideMenu_LanageCNEN()
    {
        // Works like ShowHideMenu, but only for the language button.
        if (BtnSwitchLan.GetComponent<TweenPosition>() != null)
        {
            BtnSwitchLan.GetComponent<TweenPosition>().Toggle();
        }
    }

    //关闭应用内 tips
    public void ShowScanTipColse() {
        UI_DownTipsPanel.SetActive(false); 
    }
    //打开应用外tips追踪器说明
    public void ShowScanTipTipDown() {
      Application.OpenURL("http://www.scantips.example/a/mkxz/slb");
    }

    //非摄像模式切换到首页
    public void GoMenuSence() {
        Application.LoadLevel("2.MenuSence");
        // ReservedCamera flips the current direction, so calling it while on the front camera
        // returns to the back camera before the shared configuration is reset.
        if (Configuration.Current.CameraDirection == Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            ReservedCamera();
        }
        Configuration.Current.Reset();
        Destroy(GameObject.Find("SenceController"));
    }

    /// <summary>
    /// tipNames is a comma-separated list. Each UISprite under UI_TipsPanel, inactive ones
    /// included, is shown only if its name is in the list. For example, "Sprite_ScanTips" shows
    /// that sprite and hides all the others.
    /// </summary>
    public void ShowPanelTips(bool showPanelMain, string tipNames) {
        UI_MainPanel.SetActive(showPanelMain); 
        UISprite[] uiSprites = UI_TipsPanel.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite uiSprite in uiSprites){
          uiSprite.gameObject.SetActive(Utils.InArray(uiSprite.name, tipNames.Split(',')));
        }
    }

    public void OfficeSite() {
    }

    /// <summary>
    /// Switches between the front and back camera. Trackers are disabled and the device is stopped
    /// and deinitialised, then Init is called with the opposite direction. Start and tracker
    /// re-enabling run whether or not Init succeeds.
    /// </summary>
    public void ReservedCamera()
    {
        Camera oriCamera1 = GameObject.Find("3D_UI/ARCamera/Camera").GetComponent<Camera>();
        Camera oriCamera2 = GameObject.Find("3D_UI/ARCamera/CameraNoAR").GetComponent<Camera>();
        //获取场景中所有激活的追踪器
        Vuforia.ImageTargetBehaviour[] oriTargetBehaviours = FindObjectsOfType<Vuforia.ImageTargetBehaviour>();
        //禁用所有追踪器
        foreach (Vuforia.ImageTargetBehaviour behaviour in oriTargetBehaviours)
        {
            behaviour.enabled = false;
        }
        Vuforia.CameraDevice.Instance.Stop();
        Vuforia.CameraDevice.Instance.Deinit();
        if (Vuforia.CameraDevice.Instance.Init(Configuration.Current.CameraDirection == Vuforia.CameraDevice.CameraDirection.CAMERA_BACK ? Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT : Vuforia.CameraDevice.CameraDirection.CAMERA_BACK))
        {
            // This mirrors the ternary passed to Init, so the stored direction matches the one
            // just initialised. It and the culling masks change only when Init succeeds.
            Configuration.Current.CameraDirection = Configuration.Current.CameraDirection == Vuforia.CameraDevice.CameraDirection.CAMERA_BACK ? Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT : Vuforia.CameraDevice.CameraDirection.CAMERA_BACK;
            if (Configuration.Current.CameraDirection == Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT)
            {
                oriCamera1.cullingMask = 0x337;
                oriCamera2.cullingMask = 0x400;
            }
            else
            {
                oriCamera1.cullingMask = 0x737;
                oriCamera2.cullingMask = int.MinValue;
            }
        }
        Vuforia.CameraDevice.Instance.Start();
        foreach (Vuforia.ImageTargetBehaviour behaviour in oriTargetBehaviours)
        {
            behaviour.enabled = true;
        }
    }

    public void SwitchFlashLight()
    {
        // FlashOn changes only when SetFlashTorchMode reports success. For example, with FlashOn
        // true and a call returning false, the flag stays true, and so does the sprite chosen in
        // Update.
        if (Configuration.Current.FlashOn)
        {
            Configuration.Current.FlashOn = !Vuforia.CameraDevice.Instance.SetFlashTorchMode(false) ? Configuration.Current.FlashOn : false;
        }
        else
        {
            Configuration.Current.FlashOn = Vuforia.CameraDevice.Instance.SetFlashTorchMode(true) ? true : Configuration.Current.FlashOn;
        }
    }

    public void SwitchFeedBack() {
        Application.OpenURL("http://www.mikecrm.com/f.php?t=C7kWNq");
    }

    public void AutoRotate()
    {
        if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.OFF ||
            Configuration.Current.TrackerObject == null)
        {
            return;
        }

        // Turning auto-rotate on works differently by mode. At target, the model keeps only its
        // yaw, with x and z set to 0. Off target, the model resets to Rotation_x/y/z. In both
        // cases UpDownRotate is cleared. Turning auto-rotate off restores Rotation_x/y/z and sets
        // UpDownRotate.
        if (!Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().AutoRotate)
        {
            if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.AtTarget)
            {
                Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Model.transform.localEulerAngles = new Vector3(0, Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Model.transform.localEulerAngles.y, 0);
            }          
            else if(Configuration.Current.TrackerType == Configuration.TargetTrackerType.OffTarget)
            {
                Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Model.transform.localEulerAngles = new Vector3(Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_x, Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_y, Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_z);
            }
            Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().UpDownRotate = false;
        }
        else
        {
            Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Model.transform.localEulerAngles = new Vector3(Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_x, Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_y, Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().Rotation_z);
            Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().UpDownRotate = true;
        }

        // The flag is flipped last because the branches above read its old value.
        Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().AutoRotate = !Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().AutoRotate;
    }

    public void StudyWord()
    {
        if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.OFF ||
            Configuration.Current.TrackerObject == null)
        {
            return;
        }

        // voiceLearn may be null and is checked. voiceSource below is used without a check, so it
        // must be set.
        AudioSource audioSource_learn = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().voiceLearn;
        if (audioSource_learn != null && !audioSource_learn.isPlaying)
        {
            audioSource_learn.Play();
        }

        AudioSource audioSource = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().voiceSource;
        Configuration.Current.IsVoicePlayed = audioSource.isPlaying;
        // While the learn clip plays, the narration is paused; without a learn clip it toggles on.
        if (audioSource_learn != null && audioSource_learn.isPlaying)
        {
            audioSource.Pause();
            Configuration.Current.IsVoicePlayed = false;
        }
        else
        {
            audioSource.Play();
            Configuration.Current.IsVoicePlayed = true;
        }
    }

    public void Interactive()
    {
        if (Configuration.Current.TrackerObject != null)
        {
            // Advances the tracked object to its next motion; the index wraps to 0 after the last
            // motion.
            Configuration.Current.TrackerObject.GetComponent<PlayAnimationController>().Effect();
        }
    }

    public void TakePhoto()
    {
        // The 2D UI is faded to alpha 0 so it is not in the captured frame. CaptureScreenshot
        // reads pixels only at the end of the frame.
        Configuration.Current.IsTakingPhoto = true;

        try
        {
            UI_2DRoot.GetComponent<UIPanel>().alpha = 0f;
            // StartCoroutine by name can start this class's private IEnumerator.
            StartCoroutine("CaptureScreenshot");
        }
        catch
        {

        }

        // The UI and the flag are restored 0.2 s later, on a timer that does not wait for the
        // capture to finish.
        Invoke("TakePhotoChangeStatus", 0.2f);
    }

    public void TakePhotoChangeStatus()
    {
        Configuration.Current.IsTakingPhoto = false;
        UI_2DRoot.GetComponent<UIPanel>().alpha = 1f;
    }

    public IEnumerator SaveAssetImage()
    {
        byte[] bytes = screenShotImg.EncodeToJPG();
        // Writes JPG-encoded bytes in persistent storage, using a random time-based name.
        string path = Application.persistentDataPath + "/" + Rand.RamTime() + ".jpg";
        System.IO.File.WriteAllBytes(path, bytes);

        // SaveExisting receives the path one end-of-frame after the file was written.
        yield return new WaitForEndOfFrame();
        StartCoroutine(ScreenshotManager.SaveExisting(path, true));
    }

    public void CloseScreenShot()
    {
        // PlayVoice restarts the camera and audio that PauseVoice may have stopped.
        ShotContainer.SetActive(false);
        PlayVoice();
    }

    /// <summary>
    /// Hides the preview and resets its scale. Unlike OnPhotoSaveScaleCompleate, it does not resume
    /// the camera or audio.
    /// </summary>
    private void OnPhotoShareCloseScaleCompleate()
    {
        Configuration.Current.IsTakingPhoto = false;
        ShotContainer.SetActive(false);
        ShotContainer.transform.localScale = Vector3.one;
    }

    public void SaveScreenShot() {
        // Saves the current capture, so CaptureScreenshot must have run first.
        StartCoroutine(ScreenshotManager.SaveTexture(screenShotImg, "MagicCard", "MagicCard", true));
    }

    private IEnumerator CaptureScreenshot()
    {
        // -----------------------  ShotContainer 全屏截图 -----------------------
        Rect captureRect = new Rect(0, 0, Screen.width, Screen.height);
        // The previous capture is released before a new one is made.
        if (screenShotImg != null) Destroy(screenShotImg);
        // Sized to the full screen in RGB24, with no mipmaps.
        screenShotImg = new Texture2D((int)captureRect.width, (int)captureRect.height, TextureFormat.RGB24, false);
        // ReadPixels reads the current render target, so it waits until this frame, with the 2D UI
        // hidden, has been rendered.
        yield return new WaitForEndOfFrame();
        try
        {
            screenShotImg.ReadPixels(new Rect(0, 0, captureRect.width, captureRect.height), 0, 0, false);
            screenShotImg.Apply();
            ShotContainer.transform.Find("ShotShow").GetComponent<UITexture>().mainTexture = screenShotImg;
            ShotContainer.SetActive(true);
            // Pauses audio and the camera half a second after the preview appears, unless it has
            // been closed by then; PlayVoice restarts both when the preview is closed.
            StartCoroutine(PauseVoice(0.5f));
            // Besides the preview, the capture is also written to the gallery as JPG.
            GalleryUtils.SavePhoto(screenShotImg.EncodeToJPG());
        }
        catch (Exception e)
        {
            // Any failure is reported with this method's tag. If it happens before SetActive, the
            // preview stays hidden.
            ArUtils.HttpErrorTracker(e, "MainArUIController_CaptureScreenshot");
        }
    }

    private void ScreenshotSaved()
    {
        // Only clears the photo flag and leaves the preview open.
        Configuration.Current.IsTakingPhoto = false;
    }

    private void ImageSaved()
    {
        try
        {
            // Scales the preview's local y to 0 over zero time, then calls
            // OnPhotoSaveScaleCompleate on this object by name. Errors are logged through FDebug.
            iTween.ScaleTo(ShotContainer, iTween.Hash("time", 0d, "y", 0, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", "OnPhotoSaveScaleCompleate", "oncompletetarget", gameObject));
        }
        catch (Exception e)
        {
            ArUtils.FDebug(string.Format("msg:{0},trace:{1}", e.Message, e.StackTrace));
        }

    }

    private void OnPhotoSaveScaleCompleate()
    {
        ShotContainer.SetActive(false);
        PlayVoice();
        // The scale is restored so the next preview appears at full size.
        ShotContainer.transform.localScale = Vector3.one;
        Configuration.Current.IsTakingPhoto = false;

        // The saved-photo message shows only while the count is below 1, which is the first save
        // per Configuration state. The count keeps growing after that.
        if (Configuration.Current.shotTipsShowCount < 1) {
            MsgBox.ShowMsg(MsgBoxType.onebutton, 1, "信息提示", "您的创意合影已经保存到您的手机相册！您可以到您的相册选择您的创意合影分享到微信或微博！", null, null);
        }
        Configuration.Current.shotTipsShowCount++;
        Debug.Log(Configuration.Current.shotTipsShowCount.ToString()+ "保存提示只出现一次");
    }

    public void Voice()
    {
        if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.OFF ||
            Configuration.Current.TrackerObject == null)
        {
            return;
        }

        AudioSource audioSource = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().voiceSource;
        // The flag is resynced from the source's actual isPlaying state, so a clip that ended on
        // its own counts as stopped and the next call plays it.
        Configuration.Current.IsVoicePlayed = audioSource.isPlaying;
        if (Configuration.Current.IsVoicePlayed)
        {
            audioSource.Pause();
            Configuration.Current.IsVoicePlayed = false;
        }
        else
        {
            audioSource.Play();
            Configuration.Current.IsVoicePlayed = true;
        }
    }

    private IEnumerator PauseVoice(float WaitTime) 
    {
        yield return new WaitForSeconds(WaitTime);
        if (!ShotContainer.activeSelf) yield break;
        // This pauses all audio globally, not only the narration.
        AudioListener.pause = true;
        Vuforia.CameraDevice.Instance.Stop();
    }

    private void PlayVoice()
    {
        Vuforia.CameraDevice.Instance.Start();
        AudioListener.pause = false;
    }

    public void SwitchShowIntro()
    {       
        if (UI_InfoPanel == null || Configuration.Current.TrackerType == Configuration.TargetTrackerType.OFF ||
            Configuration.Current.TrackerObject == null)
        {
            return;
        }

        // ShowIntroLogic sets the same panel state again. The toggle must come first because that
        // method reads IsInfoShowed.
        UI_InfoPanel.SetActive(!Configuration.Current.IsInfoShowed);
        Configuration.Current.IsInfoShowed = !Configuration.Current.IsInfoShowed;

        ShowIntro();
    }

    private void ShowIntroLogic()
    {
        if (Configuration.Current.IsInfoShowed)
        {
            // While the info panel is shown, the top and action buttons are hidden.
            BtnTop.SetActive(false);
            BtnAction.SetActive(false);
            UI_InfoPanel.SetActive(true);

        }
        else
        {
            UI_InfoPanel.SetActive(false);
            BtnTop.SetActive(true);
            BtnAction.SetActive(true);
        }
    }

    private void ShowIntro()
    {
        // Unlike SwitchShowIntro, this does not require a TrackerObject, so a language switch
        // refreshes the panel even with nothing tracked.
        if (UI_InfoPanel == null || Configuration.Current.TrackerType == Configuration.TargetTrackerType.OFF)
        {
            return;
        }
       
        ShowIntroLogic();
        UIDragScrollView[] dragScrollViews = UI_InfoPanel.GetComponentsInChildren<UIDragScrollView>(true);

        foreach (UIDragScrollView dragScrollView in dragScrollViews)
        {
            // Every UIDragScrollView under the panel is hidden except the one named "InfoLanage".
            dragScrollView.gameObject.SetActive(false);
            if (dragScrollView.name == "InfoLanage")
            {
                dragScrollView.gameObject.SetActive(true);
                // Inside it, the first two UIScrollViews are used, so at least two must exist. In
                // each, only the StartController whose name equals Language, such as "cn", is
                // shown.
                StartController[] languageItems1 = dragScrollView.transform.GetComponentsInChildren<UIScrollView>(true)[0].gameObject.GetComponentsInChildren<StartController>(true);
                foreach (StartController languageItem in languageItems1)
                {
                    languageItem.gameObject.SetActive(languageItem.name == Configuration.Current.Language);
                }
                StartController[] languageItems2 = dragScrollView.transform.GetComponentsInChildren<UIScrollView>(true)[1].gameObject.GetComponentsInChildren<StartController>(true);
                foreach (StartController languageItem in languageItems2)
                {
                    languageItem.gameObject.SetActive(languageItem.name == Configuration.Current.Language);
                }
            }
        }
    }

    public void SwitchLanCN()
    {
        // The value must match StartController object names for ShowIntro to show any text.
        Configuration.Current.Language = "cn";
        ShowIntro();
    }
    public void SwitchLanEN()
    {
        Configuration.Current.Language = "en";
        ShowIntro();
    }

    void OnTap(TapGesture gesture)
    {
        // Each tap replaces the continuous autofocus set in Start with the normal mode.
        Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
    }

    public void Refresh()
    {
        if(Configuration.Current.TrackerObject == null)
        {
            // With no tracked object, the only action is resetting the focus mode.
            Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            return;
        }
        bool atTarget = Configuration.Current.TrackerType == Configuration.TargetTrackerType.AtTarget;
        if (atTarget)
        {
          // The number is copied before the object is destroyed, so the delayed RefreshTwo uses
          // the value from this moment.
          imageTargetNum = Configuration.Current.ImageTargetNum;
        }
        GameObject.FindGameObjectWithTag("TrackerObject").GetComponent<DestroyScript>().DestroyGameObject();

        if (atTarget)
        {
            // Only the at-target mode schedules RefreshTwo.
            Invoke("RefreshTwo", 0.5f);
        }
    }

    public void RefreshTwo()
    {
        Vuforia.TrackableEventHandler_WithOFFCard[] oriTrackableEventHandler_WithOFFCards = FindObjectsOfType<Vuforia.TrackableEventHandler_WithOFFCard>();
        
        foreach (Vuforia.TrackableEventHandler_WithOFFCard et in oriTrackableEventHandler_WithOFFCards)
        {
          // Every handler with a matching imageTargetNum is flagged, so duplicate numbers are all
          // marked.
          if (imageTargetNum == et.imageTargetNum)
          {
            et.isRefresh = true;
          }
        }
    }


    // Update is called once per frame
    void Update()
    {
        // These are exact comparisons, so the sprite changes only once the button's tween rests
        // exactly at 15 or 85. While it moves, the button keeps its last sprite.
        if (Btn_OpenBtn.transform.localPosition.y == 15f)
        {
            Btn_OpenBtn.GetComponent<UISprite>().spriteName = "弹出";
        }
          
        if (Btn_OpenBtn.transform.localPosition.y == 85f)
        {
            Btn_OpenBtn.GetComponent<UISprite>().spriteName = "弹回";
        }
          

        if (Configuration.Current.FlashOn)
        {
            // Re-chosen every frame, so the icon follows FlashOn whether SwitchFlashLight
            // succeeded or not.
            BtnSwitchFlashLight.spriteName = "闪光灯关@3x";
        }
        else
        {
            BtnSwitchFlashLight.spriteName = "闪光灯开@3x";
        }
    }

    void OnDisable()
    {
        // The handlers are added in Start, which runs once per component, so after a disable and
        // re-enable the saving events no longer reach this controller.
        ScreenshotManager.ScreenshotFinishedSaving -= (ScreenshotSaved);
        ScreenshotManager.ImageFinishedSaving -= (ImageSaved);
    }
}
