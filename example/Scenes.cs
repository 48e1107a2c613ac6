// The scenes and prefabs that the scripts load by name, built as Unity's editor would have
// saved them: the objects the scripts look up by name, each public field wired as the
// Inspector would, and each button joined to its method as NGUI joins them. Art is blank.
using BrileVel.Configuration;
using UnityEngine;
using Vuforia;

public static class Scenes
{
    /// <summary>
    /// The scene Boot loads. It is also the key its builder is registered under.
    /// </summary>
    public const string First = "1.StartUp";

    /// <summary>
    /// Scenes are registered as builder methods and are only run when a level is loaded by that
    /// name. The two prefabs, by contrast, are built right away, between setting
    /// Engine.BuildingTemplate to true and back to false, the same way Card brackets ModelPrefab.
    /// These names have to match the ones the scene fields here point at, e.g. StartUp's arLevel
    /// "MainARSence" and loginLevel "3.LoginByAuthCodeByInput".
    /// </summary>
    public static void Register()
    {
        Engine.Scenes[First] = StartUp;
        Engine.Scenes["Loading"] = Loading;
        Engine.Scenes["2.MenuSence"] = Menu;
        Engine.Scenes["3.LoginByAuthCodeByInput"] = Login;
        Engine.Scenes["4.Help"] = Help;
        Engine.Scenes["6.Rest"] = Rest;
        Engine.Scenes["7.Gallery"] = Gallery;
        Engine.Scenes["MainARSence"] = MainAR;
        Engine.BuildingTemplate = true;
        Engine.Resources["Prefabs/UI/MsgBox"] = MsgBoxPrefab();
        Engine.Resources["Prefabs/UI/Loading"] = LoadingPrefab();
        Engine.BuildingTemplate = false;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so the position is relative to the parent.
        // Without a parent the object is a root.
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Obj(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(string name, GameObject parent, string sprite = "")
    {
        var s = Obj(name, parent).AddComponent<UISprite>();
        s.spriteName = sprite;
        return s;
    }

    static UIPanel Panel(string name, GameObject parent, bool active = true)
    {
        var panel = Obj(name, parent).AddComponent<UIPanel>();
        // An inactive panel hides all of its children too, because Host.Screen only lists objects
        // that are active in the hierarchy.
        panel.gameObject.SetActive(active);
        return panel;
    }

    // a button whose click runs target.method, as the scene wires it
    static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, float x = 0, float y = 0)
    {
        // The sprite takes the button's own name, so Screen prints e.g. "sprite UI
        // Root/Panel_Main/Btn_AR: Btn_AR".
        var go = Sprite(name, parent, name).gameObject;
        go.transform.localPosition = new Vector3(x, y, 0);
        var button = go.AddComponent<UIButton>();
        // A null target leaves onClick empty. Login and Gallery pass null: Login adds its own
        // OnClickForLogin component to the button instead.
        if (target != null) button.onClick.Add(new EventDelegate(target, method));
        return go;
    }

    static AudioSource Sound(string name, GameObject parent, float length)
    {
        var source = Obj(name, parent).AddComponent<AudioSource>();
        source.clipLength = length;
        return source;
    }

    static GameObject Controller(params System.Type[] scripts)
    {
        // Host.Tap looks this object up by the name SenceController. CommonController is always
        // added first, then the given scripts in order.
        var go = Obj("SenceController");
        go.AddComponent<CommonController>();
        foreach (var t in scripts) go.AddComponent(t);
        return go;
    }

    static void StartUp()
    {
        var root = Obj("UI Root");
        var start = Obj("StartUp", root).AddComponent<StartUpToARSence>();
        start.delaySecond = 1f;
        start.arLevel = "MainARSence";
        start.loginLevel = "3.LoginByAuthCodeByInput";
        start.UILable_Lable = Label("Label_Progress", root, "0%");
        Label("Label_Version", root).gameObject.AddComponent<Version>();
    }

    static void Loading()
    {
        var root = Obj("UI Root");
        var bar = Obj("ProgressBar", root).AddComponent<UITexture>();
        // The bar starts empty, so Screen shows " fill 0.00" until it grows.
        bar.fillAmount = 0;
        Obj("LoadingManager", root).AddComponent<LoadingManager>().go_ProgressBar = bar;
    }

    static void Menu()
    {
        // The menu's controller carries CommonController, MenuUIController and
        // StarSenceController. Buttons call either the star scene's methods or the common
        // navigation methods.
        var controller = Controller(typeof(MenuUIController), typeof(StarSenceController));
        var common = controller.GetComponent<CommonController>();
        var star = controller.GetComponent<StarSenceController>();
        var root = Obj("UI Root");
        // Panel_YDY, with its Btn_Enter, is what shows first. Panel_Main and Panel_Setup are built
        // inactive, so none of their buttons can be found until they are switched on.
        star.Panel_YDY = Panel("Panel_YDY", root);
        star.Panel_Help_Scrolls = Panel("Panel_Help_Scrolls", star.Panel_YDY.gameObject);
        Button("Btn_Enter", star.Panel_Help_Scrolls.gameObject, star, "NowStart");
        star.Panel_Main = Panel("Panel_Main", root, false);
        var main = star.Panel_Main.gameObject;
        foreach (var tip in new[] { "ARScene_top", "help_top", "msg_top", "gallery_top", "Help_Bg" }) Sprite(tip, main, tip);
        Button("Btn_Tips", main, star, "offThisTrue");
        Button("Btn_AR", main, common, "MainARSence");
        Button("Btn_Help", main, common, "GoHelpSence");
        Button("Btn_Login", main, common, "GoInputLoginSence");
        Button("Btn_LoginLoading", main, common, "GoLoginScene");
        Button("Btn_Rest", main, common, "GoRest");
        Button("Btn_Gallery", main, common, "GoGallery");
        Button("Btn_OfficeSite", main, common, "GoOfficeSite");
        Button("Btn_Store", main, common, "GoStore");
        Button("Btn_FreeDown", main, common, "GoFreeDown");
        Button("Btn_Setup", main, star, "infoStep");
        star.Panel_Setup = Panel("Panel_Setup", root, false);
        Button("Btn_CloseSetup", star.Panel_Setup.gameObject, star, "CloseInfoStep");
        star.BGVolume = Obj("Slider_Volume", star.Panel_Setup.gameObject).AddComponent<UISlider>();
        // The volume slider starts halfway, so Screen prints "slider .../Slider_Volume: 0.5".
        star.BGVolume.value = 0.5f;
        star.UI_Sprite = Sprite("Knob", star.BGVolume.gameObject, "knob").gameObject;
        star.BGAudio = Sound("Music", root, 600f);
        star.TipsQuitApp = Sprite("Sprite_QuitTip", root, "再按一次退出");
        // Disabling the sprite keeps it out of Screen until it is enabled again, because disabled
        // behaviours are skipped there.
        star.TipsQuitApp.enabled = false;
    }

    static void Login()
    {
        Controller(typeof(QuitScript));
        var root = Obj("UI Root");
        var input = Obj("Input_Password", root);
        input.AddComponent<UIInput>();
        input.AddComponent<LabelPasswordAction>();
        // The login button gets no onClick target. Its handling comes from the OnClickForLogin
        // component added next, which is given "Input_Password", the name of the input object made
        // above. The button also carries its own CommonController, separate from the one on
        // SenceController.
        var login = Button("Btn_Login", root, null, null);
        login.AddComponent<OnClickForLogin>().LoginInputPasswordName = "Input_Password";
        login.AddComponent<CommonController>();
    }

    static void Help()
    {
        Controller(typeof(QuitScript));
        // The text breaks lines with "\r\n". Screen escapes only the "\n", so the "\r" passes
        // through unchanged.
        var label = Label("Label_Help", Obj("UI Root"), "扫描卡片#2\r\n模型出现后可以拖动旋转\r\n双指缩放#1.5");
        label.gameObject.AddComponent<EffectTextFadeIn>();
    }

    static void Rest()
    {
        Controller(typeof(QuitScript));
        Label("Label_Rest", Obj("UI Root"), "休息一下");
    }

    static void Gallery()
    {
        var controller = Controller(typeof(GalleryController));
        var gallery = controller.GetComponent<GalleryController>();
        var common = controller.GetComponent<CommonController>();
        var root = Obj("UI Root");
        var box = Sprite("Sprite_Box_Gallery", root).gameObject;
        var containers = Obj("Gallery_PhotoContainers", box);
        // Nine photo slots, Photo_1 to Photo_9, each an empty texture that Screen prints as
        // "none".
        for (int i = 1; i <= 9; i++) Obj("Photo_" + i, containers).AddComponent<UITexture>();
        Button("Gallery_PagePrev", box, gallery, "PrevPage");
        Button("Gallery_PageNext", box, gallery, "NextPage");
        Label("Gallery_PageNumbers", box);
        // Zero scale hides the no-photos sprite from Screen until something gives it a size again.
        // The photo view below starts hidden the same way.
        Sprite("Sprite_Box_NoPhotos", root, "暂无照片").transform.localScale = Vector3.zero;
        var view = Panel("Panel_PhotoViewContainer", root).gameObject;
        view.transform.localScale = Vector3.zero;
        Obj("PhotoView_Shot", view).AddComponent<UITexture>();
        Label("PhotoView_PageNumber", view);
        var controls = Obj("PhotoView_Controls", view);
        foreach (var name in new[] { "PhotoView_CloseBtn", "PhotoView_RemoveBtn", "PhotoView_NextBtn", "PhotoView_PrevBtn", "PhotoView_ShareBtn" })
            Button(name, controls, null, null);
        var share = Panel("PhotoView_SharePanel", view).gameObject;
        // Alpha 0 keeps the share panel active but transparent. It stays out of Screen while its
        // parent view has zero scale, and shows up with "alpha 0" once the view is given a size.
        share.GetComponent<UIPanel>().alpha = 0;
        foreach (var name in new[] { "PhotoView_ShareSaveToAlbumBtn", "PhotoView_ShareToQQ", "PhotoView_ShareToWeiXin", "PhotoView_ShareToWeiXinCircle", "PhotoView_ShareToSina", "PhotoView_ShareToEmail", "PhotoView_ShareToSMS" })
            Button(name, share, null, null);
        var blank = Obj("KongBai_Texture", root);
        // A real 4x4 texture, so Describe prints "4x4" for it, though zero scale hides it to begin
        // with.
        blank.AddComponent<UITexture>().mainTexture = new Texture2D(4, 4);
        blank.transform.localScale = Vector3.zero;
        gallery.waterMark = Sprite("WaterMark", view, "watermark").gameObject;
        gallery.waterMark.SetActive(false);
        // prevewObjs holds only the photo view's controls group.
        gallery.prevewObjs = new[] { controls };
        Button("Btn_Back", root, common, "GoMenuSence");
    }

    static void MainAR()
    {
        // One controller object carries the UI, camera-follow, language and quit scripts, together
        // with the CommonController every controller gets.
        var controller = Controller(typeof(MainArUIController), typeof(FollowCameraController), typeof(LanguageController), typeof(QuitScript));
        var ui = controller.GetComponent<MainArUIController>();
        var common = controller.GetComponent<CommonController>();
        var language = controller.GetComponent<LanguageController>();
        ui.EffectRiseFromCard = true;
        ui.OpenOffCardMode = true;
        ui.MultiLanguage = true;
        ui.ShowScanTip = true;

        // the 3D side: the AR camera and the cards
        var arCamera = Obj("ARCamera", Obj("3D_UI"));
        arCamera.AddComponent<QCARBehaviour>();
        var camera = Obj("Camera", arCamera);
        // MainCamera is the tag Unity's Camera.main looks for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<FixedIphone6>();
        Obj("CameraNoAR", arCamera).AddComponent<Camera>();
        var follow = controller.GetComponent<FollowCameraController>();
        // Three points, children of the camera, 40 units in front of it at heights -5, 0 and 5.
        follow.OverlayPosition = new[] { Obj("OverlayPoint_0", camera, 0, -5, 40), Obj("OverlayPoint_1", camera, 0, 0, 40), Obj("OverlayPoint_2", camera, 0, 5, 40) };
        // Cards 1 to 3 are placed at x -30, 0 and 30, all at z 100.
        for (int n = 1; n <= 3; n++) Card(n, new Vector3((n - 2) * 30, 0, 100));
        var wire = Obj("ImageTarget_Wire", null, 0, -40, 100);
        wire.AddComponent<ImageTargetBehaviour>().mTrackableName = "wire";
        wire.AddComponent<WireframeTrackableEventHandler>();
        var wireMesh = Obj("Wireframe", wire);
        wireMesh.AddComponent<MeshRenderer>();
        wireMesh.AddComponent<Collider>();
        wireMesh.AddComponent<WireframeBehaviour>();
        var mask = Obj("MaskOut");
        // Two empty material slots on the mask renderer.
        mask.AddComponent<MeshRenderer>().sharedMaterials = new Material[2];
        mask.AddComponent<MaskOutBehaviour>().maskMaterial = new Material { name = "DepthMask" };
        var turnOff = Obj("TurnOff");
        turnOff.AddComponent<MeshRenderer>();
        turnOff.AddComponent<MeshFilter>();
        turnOff.AddComponent<TurnOffBehaviour>();
        var word = Obj("Word");
        word.AddComponent<MeshRenderer>();
        word.AddComponent<MeshFilter>();
        word.AddComponent<TurnOffWordBehaviour>();
        Obj("Text", word);

        // the 2D UI
        var root = Panel("UI_2DRoot", null).gameObject;
        ui.UI_2DRoot = root;
        ui.UI_MainPanel = Panel("Panel_Main", root).gameObject;
        ui.BtnTop = Obj("BtnTop", ui.UI_MainPanel);
        Button("Btn_Menu", ui.BtnTop, ui, "GoMenuSence");
        Button("Btn_Camera", ui.BtnTop, ui, "ReservedCamera");
        Button("Btn_FeedBack", ui.BtnTop, ui, "SwitchFeedBack");
        Button("Btn_Info", ui.BtnTop, ui, "SwitchShowIntro");
        Button("Btn_Refresh", ui.BtnTop, ui, "Refresh");
        ui.BtnSwitchFlashLight = Button("Btn_Flash", ui.BtnTop, ui, "SwitchFlashLight").GetComponent<UISprite>();
        var lan = Button("Btn_Lan", ui.BtnTop, ui, "ShowHideMenu_LanageCNEN");
        ui.BtnSwitchLan = lan.GetComponent<UISprite>();
        // The language button slides from y 0 to y -120 over 0.3 s. Btn_CN and Btn_EN are its
        // children and move with it.
        Slide(lan, new Vector3(0, 0, 0), new Vector3(0, -120, 0));
        Button("Btn_CN", lan, ui, "SwitchLanCN");
        Button("Btn_EN", lan, ui, "SwitchLanEN");
        ui.BtnAction = Obj("BtnAction", ui.UI_MainPanel);
        ui.Btn_OpenBtn = Button("Btn_OpenBtn", ui.BtnAction, ui, "ShowHideMenu", 0, 15);
        ui.Btn_OpenBtn.GetComponent<UISprite>().spriteName = "弹出";
        // The open button slides from y 15 up to y 85.
        Slide(ui.Btn_OpenBtn, new Vector3(0, 15, 0), new Vector3(0, 85, 0));
        string[] actions = { "Voice", "StudyWord", "Interactive", "AutoRotate", "TakePhoto" };
        for (int i = 0; i < actions.Length; i++)
            Slide(Button("Btn_" + actions[i], ui.BtnAction, ui, actions[i], 0, 15), new Vector3(0, 15, 0), new Vector3(-80 * (i + 1), 15, 0));

        // The info panel is built inactive; Btn_Info and Btn_CloseInfo both call SwitchShowIntro.
        ui.UI_InfoPanel = Panel("Panel_Info", root, false).gameObject;
        Button("Btn_CloseInfo", ui.UI_InfoPanel, ui, "SwitchShowIntro");
        Obj("InfoImages", ui.UI_InfoPanel).AddComponent<UIDragScrollView>();
        var info = Obj("InfoLanage", ui.UI_InfoPanel);
        info.AddComponent<UIDragScrollView>();
        var titles = Obj("ScrollView_Title", info);
        titles.AddComponent<UIScrollView>();
        var bodies = Obj("ScrollView_Body", info);
        bodies.AddComponent<UIScrollView>();
        // All four labels are called "cn" or "en", so only their paths tell them apart, e.g.
        // ".../ScrollView_Title/cn" against ".../ScrollView_Body/cn".
        language.LanguageCNBT = LanguageLabel("cn", titles);
        language.LanguageENBT = LanguageLabel("en", titles);
        language.LanguageCNWB = LanguageLabel("cn", bodies);
        language.LanguageENWB = LanguageLabel("en", bodies);

        ui.UI_TipsPanel = Panel("Panel_Tips", root).gameObject;
        Sprite("Sprite_ScanTips", ui.UI_TipsPanel, "scantips");
        Sprite("Sprite_MoveTips", ui.UI_TipsPanel, "movetips");
        ui.UI_DownTipsPanel = Panel("Panel_DownTips", root).gameObject;
        Button("Btn_CloseTips", ui.UI_DownTipsPanel, ui, "ShowScanTipColse");
        Button("Btn_TipsUrl", ui.UI_DownTipsPanel, ui, "ShowScanTipTipDown");
        Panel("Panel_Infos", root);
        ui.ShotContainer = Obj("ShotContainer", root);
        Obj("ShotShow", ui.ShotContainer).AddComponent<UITexture>();
        Button("Btn_SaveShot", ui.ShotContainer, ui, "SaveScreenShot");
        Button("Btn_CloseShot", ui.ShotContainer, ui, "CloseScreenShot");
        // The container is deactivated after its children are added, so the shot view and its two
        // buttons stay hidden until it is switched on.
        ui.ShotContainer.SetActive(false);
    }

    static void Slide(GameObject go, Vector3 from, Vector3 to)
    {
        var tween = go.AddComponent<TweenPosition>();
        tween.from = from;
        tween.to = to;
        // Every slide in this scene lasts 0.3 s.
        tween.duration = 0.3f;
    }

    static UILabel LanguageLabel(string name, GameObject parent)
    {
        var label = Label(name, parent);
        // Each language label gets its own StartController.
        label.gameObject.AddComponent<StartController>();
        return label;
    }

    // an image target with its handler and the model prefab it instantiates
    static void Card(int n, Vector3 position)
    {
        var target = Obj("ImageTarget_" + n, null, position.x, position.y, position.z);
        target.AddComponent<ImageTargetBehaviour>().mTrackableName = "card" + n;
        // The handler's imageTargetNum and infoNum are both set to the card number.
        var handler = target.AddComponent<TrackableEventHandler_WithOFFCard>();
        handler.imageTargetNum = n;
        handler.infoNum = n;
        Obj("CardFrame", target).AddComponent<MeshRenderer>();
        // The model is built as a template while the flag is set. The child of the same name,
        // "Model_" + n, placed under the target, only holds a reference to it through
        // InstantiateScript.
        Engine.BuildingTemplate = true;
        var model = ModelPrefab(n);
        Engine.BuildingTemplate = false;
        Obj("Model_" + n, target).AddComponent<InstantiateScript>().go = model;
    }

    static GameObject ModelPrefab(int n)
    {
        // Each model is tagged TrackerObject, and its Mesh child carries the renderer, collider
        // and animation.
        var model = new GameObject("Model_" + n) { tag = "TrackerObject" };
        var mesh = Obj("Mesh", model);
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<Collider>();
        var animation = mesh.AddComponent<Animation>();
        // Three clips, with lengths of 2, 1 and 1.5.
        animation.clips["idle"] = 2f;
        animation.clips["jump"] = 1f;
        animation.clips["wave"] = 1.5f;
        Obj("PlaneGround", model).AddComponent<MeshRenderer>();
        var end = Obj("EndPoint", model, 0, 10, 0);
        Obj("Label", model, 0, 20, 0).AddComponent<LookAtCamera>();
        var effects = Obj("anieffect", model);
        Sound("jump", effects, 0.5f);
        Sound("wave", effects, 0.5f);

        var manager = model.AddComponent<TrackerObjectManager>();
        // n - 1 gives 0, 1 and 2 for cards 1 to 3, the same range as the three OverlayPosition
        // entries.
        manager.cameraFollowObjectIndex = n - 1;
        manager.voiceSource = Sound("Voice", model, 8f);
        manager.voiceLearn = Sound("VoiceLearn", model, 3f);
        manager.voicePlayDelaySecond = 2f;
        var play = model.AddComponent<PlayAnimationController>();
        play.aniModel = mesh;
        // motions has four entries; the one at index 2 is an empty string.
        play.motions = new[] { "idle", "jump", "", "wave" };
        model.AddComponent<DestroyScript>();
        var rise = model.AddComponent<ModelTransformTargetPoint>();
        rise.goModel = mesh;
        // The rise moves the mesh towards EndPoint, which sits 10 units above the model's origin.
        rise.toPosition = end.transform;
        rise.effectAudio = Sound("RiseSound", model, 2f);
        return model;
    }

    static GameObject MsgBoxPrefab()
    {
        var root = new GameObject("MsgBox");
        // Host.Screen reads Title, Word, SureWord, CancelWord, ButtonOK and ButtonCancel from this
        // component, so all of them are filled in here.
        var msg = root.AddComponent<MsgBox>();
        msg.Box = Obj("Box", root);
        var tween = msg.Box.AddComponent<TweenScale>();
        tween.duration = 0.3f;
        // The scale tween is set to 0.3 s and a factor of 1.
        tween.tweenFactor = 1f;
        msg.Title = Label("Title", msg.Box);
        msg.Word = Label("Word", msg.Box);
        // OK and Cancel sit side by side at x -100 and 100, y -80, each 160 wide, and call the
        // box's OK and Cancel methods.
        msg.ButtonOK = Button("ButtonOK", msg.Box, msg, "OK", -100, -80);
        msg.ButtonOK.GetComponent<UISprite>().width = 160;
        msg.SureWord = Label("SureWord", msg.ButtonOK, "确定");
        msg.ButtonCancel = Button("ButtonCancel", msg.Box, msg, "Cancel", 100, -80);
        msg.ButtonCancel.GetComponent<UISprite>().width = 160;
        msg.CancelWord = Label("CancelWord", msg.ButtonCancel, "取消");
        return root;
    }

    static GameObject LoadingPrefab()
    {
        var root = new GameObject("Loading");
        root.AddComponent<UILoading>().LoadingTitle = Label("Title", root);
        return root;
    }
}
