/*
 * Drives the AR scene through scripted card sightings, losses, clicks, drags, pans, pinches and
 * timed waits. Each test checks the tracked model, the camera device, the camera masks and the UI
 * that result. Every test starts from Ar, an offline app with the scene already loaded, and reads
 * the model's state through Current and its TrackerObjectManager.
 */
using System.IO;
using System.Linq;
using BrileVel.Configuration;
using BrileVel.Entity;
using BrileVel.Service;
using UnityEngine;
using Vuforia;
using Xunit;

// Jobs 8-14, 19, 23, 24: the AR scene.
public class ArTests
{
    /// <summary>
    /// Offline, so no request reaches a server. The optional profile is saved before the scene
    /// opens, and setup runs after loading but before the first wait, so a changed controller flag
    /// is already in place when time first advances.
    /// </summary>
    static App Ar(bool profile = false, System.Action<MainArUIController> setup = null)
    {
        var app = new App(online: false);
        if (profile) ArUtils.SaveAppProfile(new MyAppProfile { Logincount = 1, Password = "1234" });
        app.Open("MainARSence");
        if (setup != null) setup(App.Get<MainArUIController>("SenceController"));
        app.Do("wait 0.1");
        return app;
    }

    static readonly Vector3 Forward = new Vector3(0, 0, 1);

    /// <summary>
    /// Compares two rotations by where they send the forward and up axes, within 1e-3. Rotations
    /// that are equal but have different Euler angles still compare equal.
    /// </summary>
    static bool Same(Quaternion a, Quaternion b)
    {
        return Vector3.Distance(a * Forward, b * Forward) < 1e-3f && Vector3.Distance(a * Vector3.up, b * Vector3.up) < 1e-3f;
    }

    /// <summary>
    /// Read afresh on each use, because the tracked object is replaced whenever another card is
    /// seen or the model is refreshed.
    /// </summary>
    static TrackerObjectManager Model { get { return Current.TrackerObject.GetComponent<TrackerObjectManager>(); } }

    [Fact]
    public void SeeingACardShowsItsModelAndLosingItFliesTheModelToItsOverlayPoint()
    {
        using (var app = Ar())
        {
            // The model is created as a child of the card that was seen, and the tracker type
            // becomes AtTarget.
            app.Do("see ImageTarget_1", "wait 0.1");
            var first = Current.TrackerObject;
            Assert.Equal("Model_1(Clone)", first.name);
            Assert.Equal("ImageTarget_1", first.transform.parent.name);
            Assert.Equal(TargetTrackerType.AtTarget, Current.TrackerType);
            Assert.Equal(1335, App.Get<Camera>("3D_UI/ARCamera/Camera").cullingMask);
            Assert.Equal(1 << 31, App.Get<Camera>("CameraNoAR").cullingMask);
            app.Do("see ImageTarget_2", "wait 0.1");
            // Unity's == reports a destroyed object as null, so this shows that seeing card 2
            // destroyed card 1's model.
            Assert.True(first == null);
            Assert.Equal("Model_2(Clone)", Current.TrackerObject.name);
            app.Do("lose ImageTarget_2", "wait 2");
            Assert.Equal(TargetTrackerType.OffTarget, Current.TrackerType);
            // After card 2 is lost and 2 s pass, the model ends up within 1 unit of
            // OverlayPoint_1.
            Assert.True(Vector3.Distance(Current.TrackerObject.transform.position, App.Find("OverlayPoint_1").transform.position) < 1f);
            app.Do("see ImageTarget_2", "wait 3");
            // Seeing the card again and waiting 3 s brings the model back to the card's origin.
            Assert.True(Current.TrackerObject.transform.localPosition.magnitude < 0.1f);
            var before = Current.TrackerObject;
            // Refresh destroys the current model and, within 0.7 s, builds a new one under the
            // same card.
            app.Do("click Btn_Refresh", "wait 0.7");
            Assert.True(before == null);
            var rebuilt = Current.TrackerObject;
            Assert.False(rebuilt == null);
            Assert.Equal("ImageTarget_2", rebuilt.transform.parent.name);
            Assert.Equal(TargetTrackerType.AtTarget, Current.TrackerType);
            app.Do("drag 30 0");
            // A 30-pixel horizontal drag turns the model to 358 degrees about y, which is 2
            // degrees the other way.
            Assert.Equal(358f, rebuilt.transform.eulerAngles.y, 1);
            app.Do("click Btn_Refresh", "wait 0.7");
            // A second refresh also replaces a model that has been turned.
            Assert.True(rebuilt == null);
            Assert.False(Current.TrackerObject == null);
            app.NoErrors();
        }
    }

    [Fact]
    public void TheTrialShowsTwoCardsAndTheThirdAsksToVerify()
    {
        using (var app = Ar())
        {
            // With no saved profile, the first two cards show without any message box.
            app.Do("see ImageTarget_1", "see ImageTarget_2", "wait 0.1");
            Assert.Null(app.Box);
            app.Do("see ImageTarget_3", "wait 0.1");
            // The third card leaves card 2's model in place and opens a message box instead.
            Assert.Equal("Model_2(Clone)", Current.TrackerObject.name);
            Assert.Equal("友情提示", app.Box.Title.text);
            // A card already shown in the trial can still be seen again.
            app.Do("lose ImageTarget_1", "see ImageTarget_1", "wait 0.1");
            Assert.Equal("Model_1(Clone)", Current.TrackerObject.name);
            // Confirming the box goes to Loading and, after 2.5 more seconds, to the auth-code
            // input scene.
            app.Do("click ButtonOK", "wait 0.5");
            Assert.Equal("Loading", app.Scene);
            app.Do("wait 2.5");
            Assert.Equal("3.LoginByAuthCodeByInput", app.Scene);
        }
        // A profile with Logincount 1 lifts the limit, so the third card shows its model and no
        // box appears.
        using (var app = Ar(profile: true))
        {
            app.Do("see ImageTarget_1", "see ImageTarget_2", "see ImageTarget_3", "wait 0.1");
            Assert.Null(app.Box);
            Assert.Equal("Model_3(Clone)", Current.TrackerObject.name);
        }
    }

    [Fact]
    public void ArButtonsSlideMenusSwitchTheTorchTheCameraAndTheInfoText()
    {
        using (var app = Ar())
        {
            Assert.Null(App.Find("Panel_Main"));
            Assert.NotNull(App.Find("Sprite_ScanTips"));
            app.Do("see ImageTarget_1", "wait 0.1");
            // The scan tips go away once a card is tracked.
            Assert.Null(App.Find("Sprite_ScanTips"));
            // Each click toggles the slide menu: the sprite swaps, and Btn_Voice slides to x -80
            // while the menu is open.
            app.Do("click Btn_OpenBtn", "wait 0.5");
            Assert.Equal("弹回", App.Get<UISprite>("Btn_OpenBtn").spriteName);
            Assert.Equal(-80f, App.Find("Btn_Voice").transform.localPosition.x);
            app.Do("click Btn_OpenBtn", "wait 0.5");
            Assert.Equal("弹出", App.Get<UISprite>("Btn_OpenBtn").spriteName);
            app.Do("click Btn_Lan", "wait 0.5");
            Assert.Equal(-120f, App.Find("Btn_Lan").transform.localPosition.y);
            app.Do("click Btn_TipsUrl", "click Btn_CloseTips", "click Btn_FeedBack");
            Assert.Null(App.Find("Panel_DownTips"));
            // Of these three clicks, two open a URL.
            Assert.Equal(2, Engine.OpenedUrls.Count);
            app.Do("click Btn_Flash");
            // With the back camera, the torch turns on and the button shows the sprite for turning
            // it off.
            Assert.True(CameraDevice.Instance.TorchOn);
            Assert.Equal("闪光灯关@3x", App.Get<UISprite>("Btn_Flash").spriteName);
            // Switching to the front camera turns the torch off again, changes both culling masks
            // and turns the front camera on.
            app.Do("click Btn_Flash", "click Btn_Camera");
            Assert.Equal("闪光灯开@3x", App.Get<UISprite>("Btn_Flash").spriteName);
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.Direction);
            Assert.Equal(0x337, App.Get<Camera>("3D_UI/ARCamera/Camera").cullingMask);
            Assert.Equal(0x400, App.Get<Camera>("CameraNoAR").cullingMask);
            app.Do("click Btn_Info");
            // The info panel's StartController children are named after the current language, so
            // switching to EN renames them to en.
            Assert.Equal(new[] { "cn", "cn" }, App.Find("InfoLanage").GetComponentsInChildren<StartController>().Select(c => c.name));
            Assert.Null(App.Find("InfoImages"));
            // While the info panel is open, the action buttons are hidden; closing it brings them
            // back.
            Assert.Null(App.Find("BtnAction"));
            app.Do("click Btn_CloseInfo");
            Assert.NotNull(App.Find("BtnAction"));
            app.Do("click Btn_EN", "click Btn_Info");
            Assert.Equal(new[] { "en", "en" }, App.Find("InfoLanage").GetComponentsInChildren<StartController>().Select(c => c.name));
            app.Do("click Btn_CloseInfo", "tap - 1");
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.Focus);
            app.Do("click Btn_Menu");
            // Leaving for the menu puts the saved direction back to the back camera.
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, Current.CameraDirection);
            Assert.Equal("2.MenuSence", app.Scene);
            app.NoErrors();
        }
    }

    [Fact]
    public void TheTorchIsRefusedOnTheFrontCameraAndAFailedSwitchKeepsTheDirection()
    {
        using (var app = Ar())
        {
            // On the front camera, a torch click changes neither the stored flag nor the device.
            app.Do("see ImageTarget_1", "click Btn_Camera", "click Btn_Flash");
            Assert.False(Current.FlashOn);
            Assert.False(CameraDevice.Instance.TorchOn);
            app.Do("click Btn_Camera");
            // With no front camera, the switch fails: the direction stays back, the mask keeps the
            // back-camera value and every image target stays enabled.
            CameraDevice.Instance.HasFrontCamera = false;
            app.Do("click Btn_Camera");
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, Current.CameraDirection);
            Assert.Equal(0x737, App.Get<Camera>("3D_UI/ARCamera/Camera").cullingMask);
            Assert.True(FindTargets().All(t => t.enabled));
        }
    }

    static ImageTargetBehaviour[] FindTargets() { return Object.FindObjectsOfType<ImageTargetBehaviour>(); }

    [Fact]
    public void APhotoIsCapturedWithoutTheUiAddedToTheGalleryAndSavedToTheAlbum()
    {
        using (var app = Ar())
        {
            // During the capture, the 2D UI is hidden (alpha 0) so it doesn't show in the photo,
            // which is saved to the gallery at once.
            app.Do("see ImageTarget_1", "click Btn_TakePhoto");
            Assert.Equal(0f, App.Get<UIPanel>("UI_2DRoot").alpha);
            Assert.Equal(1, GalleryUtils.PhotoCount());
            Assert.True(File.Exists(GalleryUtils.GetPhotoPath(GalleryUtils.PhotoAtIndex(0))));
            // Finds the screen-dump line for ShotShow and takes its last word, the shown size.
            Assert.Equal("640x360", app.Screen.Split('\n').First(l => l.Contains("ShotShow")).Split(' ').Last().Trim());
            // After 0.6 s the UI is back, audio is paused and the camera is stopped while the shot
            // is shown.
            app.Do("wait 0.6");
            Assert.Equal(1f, App.Get<UIPanel>("UI_2DRoot").alpha);
            Assert.True(AudioListener.pause);
            Assert.False(CameraDevice.Instance.Running);
            // Saving writes one file to album/MagicCard, closes the shot, restarts the camera and
            // opens a box.
            app.Do("click Btn_SaveShot", "wait 0.1");
            Assert.Single(Directory.GetFiles(Path.Combine(app.Data, "album", "MagicCard")));
            Assert.Null(App.Find("ShotContainer"));
            Assert.True(CameraDevice.Instance.Running);
            Assert.Equal("信息提示", app.Box.Title.text);
            // The second save opens no box, so it appears only on the first save.
            app.Do("click ButtonOK", "wait 0.5", "click Btn_TakePhoto", "wait 0.6", "click Btn_SaveShot", "wait 0.1");
            Assert.Null(app.Box);
            Assert.Equal(2, GalleryUtils.PhotoCount());
            // Closing the shot also resumes audio and the camera.
            app.Do("click Btn_TakePhoto", "wait 0.6", "click Btn_CloseShot");
            Assert.Null(App.Find("ShotContainer"));
            Assert.False(AudioListener.pause);
            Assert.True(CameraDevice.Instance.Running);
            // closed before the pause is due: the pause is dropped
            app.Do("click Btn_TakePhoto", "wait 0.1", "click Btn_CloseShot", "wait 0.6");
            Assert.False(AudioListener.pause);
            Assert.True(CameraDevice.Instance.Running);
            app.NoErrors();
        }
    }

    [Fact]
    public void VoiceLearnMotionAndAutoRotateButtons()
    {
        using (var app = Ar())
        {
            app.Do("see ImageTarget_1", "wait 0.1", "click Btn_Voice");
            // Btn_Voice toggles the narration clip.
            Assert.True(Model.voiceSource.isPlaying);
            app.Do("click Btn_Voice");
            Assert.False(Model.voiceSource.isPlaying);
            // The learn clip stops the narration and clears IsVoicePlayed.
            app.Do("click Btn_Voice", "click Btn_StudyWord");
            Assert.True(Model.voiceLearn.isPlaying);
            Assert.False(Model.voiceSource.isPlaying);
            Assert.False(Current.IsVoicePlayed);
            app.Do("click Btn_Interactive");
            // Btn_Interactive plays the model's next motion with its effect sound.
            Assert.Equal("jump", App.Get<Animation>("Model_1(Clone)/Mesh").current);
            Assert.True(App.Get<AudioSource>("anieffect/jump").isPlaying);
            app.Do("click Btn_AutoRotate", "wait 1");
            Assert.True(Model.AutoRotate);
            Assert.False(Model.UpDownRotate);
            // Auto-rotate turns the model about 10 to 12 degrees about y in one second.
            Assert.InRange(Current.TrackerObject.transform.localEulerAngles.y, 10f, 12f);
            app.Do("click Btn_AutoRotate");
            // Turning auto-rotate off turns on UpDownRotate.
            Assert.False(Model.AutoRotate);
            Assert.True(Model.UpDownRotate);
            // without a learn clip, the learn button turns the narration on
            Model.voiceLearn = null;
            app.Do("click Btn_StudyWord");
            Assert.True(Model.voiceSource.isPlaying);
        }
    }

    [Fact]
    public void MotionsWrapPastTheLastAndABlankMotionIsSkipped()
    {
        using (var app = Ar())
        {
            // The second click comes after a 2 s wait and leaves the index at motion 2, playing
            // jump.
            app.Do("see ImageTarget_1", "wait 0.1", "click Btn_Interactive", "wait 2", "click Btn_Interactive");
            var play = Current.TrackerObject.GetComponent<PlayAnimationController>();
            Assert.Equal(2, play.curMotion);
            Assert.Equal("jump", App.Get<Animation>("Model_1(Clone)/Mesh").current);
            app.Do("click Btn_Interactive", "click Btn_Interactive");
            // Two more clicks from motion 2 land on motion 0 (idle), so the index wraps past the
            // last motion.
            Assert.Equal(0, play.curMotion);
            Assert.Equal("idle", App.Get<Animation>("Model_1(Clone)/Mesh").current);
        }
    }

    [Fact]
    public void TouchTurnsPansPinchesAndFlipsTheModel()
    {
        // AutoVoice is set through setup, so the narration is expected to start by itself.
        using (var app = Ar(setup: ui => ui.AutoVoice = true))
        {
            app.Do("see ImageTarget_1", "wait 0.1", "drag 30 0");
            var t = Current.TrackerObject.transform;
            Assert.Equal(358f, t.eulerAngles.y, 1);
            // Straight after a drag the narration is silent; it plays once 2 s have passed.
            Assert.False(Model.voiceSource.isPlaying);
            app.Do("wait 2");
            Assert.True(Model.voiceSource.isPlaying);
            app.Do("lose ImageTarget_1", "wait 2");
            Quaternion offCard = t.localRotation;
            app.Do("drag 0 30");
            // Off the card with UpDownRotate off, a vertical drag leaves the rotation unchanged.
            Assert.True(Same(offCard, t.localRotation));
            app.Do("drag -30 0");
            // A -30 drag turns +2 degrees about y on top of the off-card rotation, the opposite of
            // the 358 seen for +30.
            Assert.True(Same(offCard * Quaternion.Euler(0, 2, 0), t.localRotation));
            Vector3 before = t.position;
            app.Do("pan 40 0");
            // A 40-pixel pan moves the model more than 1 unit along x.
            Assert.True(t.position.x > before.x + 1f);
            Vector3 scale = t.localScale;
            // Pinching out grows the model and pinching in shrinks it.
            app.Do("pinch 100");
            Assert.True(t.localScale.x > scale.x);
            scale = t.localScale;
            app.Do("pinch -100");
            Assert.True(t.localScale.x < scale.x);
            // Three taps on the model, followed by 2.1 s, flip it to 180 degrees about z.
            app.Do("tap Model_1(Clone) 3", "wait 2.1");
            Assert.Equal(180f, t.localEulerAngles.z, 1);
        }
    }

    [Fact]
    public void UpDownTurnsOnlyOffTheCardWithUpDownRotate()
    {
        using (var app = Ar())
        {
            // On the card, a vertical drag doesn't tilt the model.
            app.Do("see ImageTarget_1", "wait 0.1", "drag 0 30");
            var t = Current.TrackerObject.transform;
            Assert.Equal(0f, t.eulerAngles.x, 1);
            // Clicking auto-rotate on and then off leaves UpDownRotate on, and only then does a
            // 30-pixel vertical drag off the card tilt the model to 2 degrees about x.
            app.Do("lose ImageTarget_1", "wait 2", "click Btn_AutoRotate", "click Btn_AutoRotate", "drag 0 30");
            Assert.True(Model.UpDownRotate);
            Assert.Equal(2f, t.eulerAngles.x, 1);
        }
    }

    [Fact]
    public void ExhibitLabelsShowTheTrackedCardsText()
    {
        using (var app = Ar())
        {
            app.Do("see ImageTarget_2", "wait 0.1");
            var language = App.Get<LanguageController>("SenceController");
            // Card 2 fills the Chinese title and body labels; the English title stays empty.
            Assert.Equal("“汉编钟”“太清宫”铭铜钟", language.LanguageCNBT.text);
            Assert.StartsWith("南宋\n长12.5厘米", language.LanguageCNWB.text);
            Assert.Equal("", language.LanguageENBT.text);
        }
    }

    [Fact]
    public void TheModelRisesFromTheCardWithItsSoundAndTheGroundGoes()
    {
        using (var app = Ar())
        {
            app.Do("see ImageTarget_1", "wait 0.1");
            // Seeing a card plays the rise sound and shows the ground plane.
            Assert.True(App.Get<AudioSource>("RiseSound").isPlaying);
            Assert.NotNull(App.Find("PlaneGround"));
            app.Do("wait 4");
            // After 4 s the ground is gone, and seeing another card doesn't bring it back.
            Assert.Null(App.Find("PlaneGround"));
            app.Do("see ImageTarget_2", "wait 0.1", "lose ImageTarget_2", "wait 0.1");
            Assert.Null(App.Find("PlaneGround"));
            // Card 2's mesh sits at y 10 after a short sighting and loss.
            Assert.Equal(new Vector3(0, 10, 0), App.Find("Model_2(Clone)/Mesh").transform.localPosition);
        }
        // With EffectRiseFromCard off, neither the ground nor the sound appears.
        using (var app = Ar(setup: ui => ui.EffectRiseFromCard = false))
        {
            app.Do("see ImageTarget_1", "wait 0.1");
            Assert.Null(App.Find("PlaneGround"));
            Assert.False(App.Get<AudioSource>("RiseSound").isPlaying);
        }
    }

    [Fact]
    public void TheLabelFacesTheCameraAndTheCameraSetsTheBackFaceFlag()
    {
        using (var app = Ar())
        {
            app.Do("see ImageTarget_1", "wait 0.1");
            var label = App.Find("Model_1(Clone)/Label").transform;
            Vector3 toCamera = (Camera.main.transform.position - label.position).normalized;
            // The label's forward axis points at the main camera.
            Assert.True(Vector3.Distance(label.rotation * Forward, toCamera) < 1e-3f);
            Assert.False(Engine.RevertBackfacing.Value);
        }
    }

    [Fact]
    public void ReverseArCameraRestartsTheCameraAndScreenPointsMapOntoZeroPlane()
    {
        using (var app = Ar())
        {
            // With no argument it switches to the front camera and leaves the camera running;
            // passing false switches back.
            BrileVel.Utility.UIOP.ReverseArCamera();
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.Direction);
            Assert.True(CameraDevice.Instance.Running);
            BrileVel.Utility.UIOP.ReverseArCamera(false);
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.Direction);
            Camera.main.transform.position = new Vector3(0, 0, -10);
            // With the camera at z -10, the centre point (320, 180) of the 640x360 screen maps to
            // the origin on the z = 0 plane.
            Assert.Equal(new Vector3(0, 0, 0), Tools.GetWorldPos(new Vector2(320, 180)));
            Vector3 right = Tools.GetWorldPos(new Vector2(640, 180));
            // The right edge, 320 pixels from the centre, lands 10.264 units along x on that same
            // plane.
            Assert.Equal(10.264f, right.x, 2);
            Assert.Equal(0f, right.z, 3);
        }
    }

    [Fact]
    public void VuforiaBehavioursSetThePlayerFactoryMasksAndTurnOffRenderers()
    {
        using (var app = Ar())
        {
            // On the default platform the camera gets the Android player, and the component
            // factory is the Vuforia one.
            Assert.IsType<AndroidUnityPlayer>(App.Get<QCARBehaviour>("ARCamera").UnityPlayer);
            Assert.IsType<VuforiaBehaviourComponentFactory>(BehaviourComponentFactory.Instance);
            Assert.All(App.Get<Renderer>("MaskOut").sharedMaterials, m => Assert.Equal("DepthMask", m.name));
            // TurnOff loses both its renderer and its mesh filter; Word keeps its filter but loses
            // its renderer and its Text child.
            Assert.Null(App.Get<MeshRenderer>("TurnOff"));
            Assert.Null(App.Get<MeshFilter>("TurnOff"));
            Assert.Null(App.Get<MeshRenderer>("Word"));
            Assert.NotNull(App.Get<MeshFilter>("Word"));
            Assert.Null(App.Find("Word/Text"));
            app.Do("see ImageTarget_Wire");
            // The wireframe's renderer, collider and behaviour are all on while its target is
            // tracked, and all off once it is lost.
            Assert.True(App.Get<Renderer>("Wireframe").enabled && App.Get<Collider>("Wireframe").enabled && App.Get<WireframeBehaviour>("Wireframe").enabled);
            app.Do("lose ImageTarget_Wire");
            Assert.False(App.Get<Renderer>("Wireframe").enabled || App.Get<Collider>("Wireframe").enabled || App.Get<WireframeBehaviour>("Wireframe").enabled);
        }
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, typeof(IOSUnityPlayer))]
    [InlineData(RuntimePlatform.LinuxEditor, typeof(PlayModeUnityPlayer))]
    [InlineData(RuntimePlatform.LinuxPlayer, typeof(NullUnityPlayer))]
    public void ThePlayerFollowsThePlatform(RuntimePlatform platform, System.Type player)
    {
        using (var app = new App(online: false))
        {
            // The platform is set before the scene opens, because the player is chosen when the AR
            // camera starts.
            Application.platform = platform;
            app.Open("MainARSence");
            Assert.IsType(player, App.Get<QCARBehaviour>("ARCamera").UnityPlayer);
        }
    }
}
