// The host program: plays Unity's part for the scripts. It starts a run on the first scene,
// advances frames at a fixed step and turns typed commands into the input a person gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BrileVel.Configuration;
using BrileVel.Service;
using UnityEngine;
using Vuforia;

public static class Host
{
    /// <summary>
    /// Takes the API base URL and the data folder from the first two arguments, falling back to the
    /// defaults here. It boots one run and then treats each line of standard input as a command.
    /// Each line is echoed with "&gt; " so the output reads as a transcript. An exception from a
    /// command is printed as "error: ..." and the loop goes on, so one bad line does not end the
    /// session. It returns 0 both on "quit" and at the end of input.
    /// </summary>
    public static int Main(string[] args)
    {
        string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/v1/";
        string data = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "data");
        Boot(url, data);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // Only " #" with a space before it starts a trailing comment, so "#" inside a word is
            // kept: "wait 2 # let it load" becomes "wait 2 ", while "type X ab#c" stays whole.
            int comment = line.IndexOf(" #");
            if (comment >= 0) line = line.Substring(0, comment);
            if (line.Trim() == "quit") break;
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    /// <summary>A new run of the app: the player's state fresh, the first scene loaded.</summary>
    public static void Boot(string apiUrl, string dataPath)
    {
        // Engine.Reset comes first, and then every static field the scripts read is put back by
        // hand. Static fields live as long as the process, so values from a previous Boot would
        // otherwise leak into this run. Register has to fill Engine.Scenes before LoadLevel is
        // handed Scenes.First.
        Engine.Reset(dataPath);
        Application.platform = RuntimePlatform.Android;
        AppConfig.ApiPostUrl = apiUrl;
        Current.Reset();
        Current.IsUpdateTiped = false;
        Current.GoingSceneName = string.Empty;
        MsgBox.MsgwithInt.Clear();
        UILoading.IsInstance = false;
        ArUtils.Appinfo = null;
        TrackableEventHandler_WithOFFCard.Tracked = false;
        BehaviourComponentFactory.Instance = null;
        Scenes.Register();
        Engine.LoadLevel(Scenes.First);
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames: with a frame time of 0.02, "wait 1.5" runs 75 steps. Anything
        // under half a frame runs none, and a negative time also runs none. Math.Round rounds
        // exact halves to the even number. Input is not cleared between these steps, because
        // Engine.Step is called directly rather than through Frame.
        int frames = (int)Math.Round(seconds / Engine.FrameTime);
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    static GameObject Need(string name)
    {
        var go = GameObject.Find(name);
        // The message names the object, so Main prints "error: no active object X" and carries on.
        if (go == null) throw new ArgumentException("no active object " + name);
        return go;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any machine locale. Malformed text throws a
    /// FormatException, which Main reports.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Run(string line)
    {
        // Splitting into at most three parts keeps the spaces in the third one, so "type
        // Input_Password hello world" sets the value "hello world". A missing argument makes p[1]
        // or p[2] throw, and Main reports it.
        var p = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return;
        switch (p[0])
        {
            // Cases that return skip the Frame below. wait has stepped already, pan and pinch step
            // their own frames, and screen only reads. Every case that breaks sets its input first
            // and then gets exactly one Frame, so the scripts see that input for one frame only.
            case "wait": Wait(F(p[1])); return;
            case "click":
                var button = Need(p[1]);
                // OnPress(true) is sent before OnClick, in the order a press and click arrive on a
                // touch.
                button.SendMessage("OnPress", true);
                button.SendMessage("OnClick");
                break;
            // With no text after the name, the input is set to the empty string, so "type X"
            // clears the field.
            case "type": Need(p[1]).GetComponent<UIInput>().value = p.Length > 2 ? p[2] : string.Empty; break;
            case "slide": Need(p[1]).GetComponent<UISlider>().value = F(p[2]); break;
            // Only the horizontal clip offset comes from the command; y is always set to 0.
            case "scroll": Need(p[1]).GetComponent<UIPanel>().clipOffset = new Vector2(F(p[2]), 0); break;
            // Escape is how Unity reports Android's back key. Frame clears it after one step, so
            // it counts as a single press.
            case "back": Input.KeysDown.Add(KeyCode.Escape); break;
            case "see": Need(p[1]).GetComponent<TrackableBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.TRACKED); break;
            case "lose": Need(p[1]).GetComponent<TrackableBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND); break;
            case "drag": Drag(F(p[1]), F(p[2])); break;
            case "pan": Pan(F(p[1]), F(p[2])); return;
            case "pinch": Pinch(F(p[1])); return;
            case "tap": Tap(p[1], int.Parse(p[2])); break;
            case "screen": Console.Write(Screen()); return;
            default: throw new ArgumentException("unknown command " + p[0]);
        }
        Frame();
    }

    // one frame, then the input of that frame is gone
    static void Frame()
    {
        Engine.Step();
        Input.Clear();
    }

    static Touch Finger(int id, TouchPhase phase, Vector2 position, Vector2 delta)
    {
        return new Touch { fingerId = id, phase = phase, position = position, deltaPosition = delta };
    }

    /// <summary>
    /// One finger at the screen centre, moved by (dx, dy). The mouse axes get a tenth of the move,
    /// so "drag 50 -20" gives Mouse X 5 and Mouse Y -2. OnDrag is sent straight to the current
    /// tracked model, if there is one, with that model as its selection.
    /// </summary>
    static void Drag(float dx, float dy)
    {
        var center = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        Input.touches = new[] { Finger(0, TouchPhase.Moved, center + new Vector2(dx, dy), new Vector2(dx, dy)) };
        Input.Axes["Mouse X"] = dx / 10f;
        Input.Axes["Mouse Y"] = dy / 10f;
        if (Current.TrackerObject != null) Current.TrackerObject.SendMessage("OnDrag", new DragGesture { Selection = Current.TrackerObject, });
    }

    /// <summary>
    /// Two fingers 200 px apart at y 180 go through three frames: Began, then Moved by (dx, dy),
    /// then Ended. Both fingers shift by the same amount, so the distance between them stays 200
    /// and the gesture reads as a pan, not a pinch. The Ended frame puts them back at their
    /// starting points with zero delta.
    /// </summary>
    static void Pan(float dx, float dy)
    {
        var a = new Vector2(200, 180);
        var b = new Vector2(400, 180);
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            var d = phase == TouchPhase.Moved ? new Vector2(dx, dy) : new Vector2(0, 0);
            Input.touches = new[] { Finger(0, phase, a + d, d), Finger(1, phase, b + d, d) };
            Frame();
        }
    }

    /// <summary>
    /// Throws when no model is tracked. The finger distance starts at 200 and Updated is sent six
    /// times (i from 0 to 5). For "pinch 100" the steps are 200, 220, 240, 260, 280 and 300, then
    /// Ended at 300. That makes eight frames in all, since each Gesture steps one.
    /// </summary>
    static void Pinch(float delta)
    {
        var model = Current.TrackerObject;
        if (model == null) throw new ArgumentException("no model to pinch");
        float start = 200f;
        Gesture(model, ContinuousGesturePhase.Started, start);
        for (int i = 0; i <= 5; i++) Gesture(model, ContinuousGesturePhase.Updated, start + delta * i / 5f);
        Gesture(model, ContinuousGesturePhase.Ended, start + delta);
    }

    static void Gesture(GameObject model, ContinuousGesturePhase phase, float distance)
    {
        // The two fingers sit symmetrically about (320, 180), each half the distance away
        // horizontally, so their gap equals distance.
        var center = new Vector2(320, 180);
        Input.touches = new[] { Finger(0, TouchPhase.Moved, center - new Vector2(distance / 2, 0), new Vector2(0, 0)), Finger(1, TouchPhase.Moved, center + new Vector2(distance / 2, 0), new Vector2(0, 0)) };
        model.SendMessage("OnPinch", new PinchGesture { Phase = phase, Selection = model });
        Frame();
    }

    // FingerGestures' recogniser sits on the SenceController and tells it and the object tapped
    static void Tap(string name, int count)
    {
        // A name of "-" taps empty space: no object is looked up, and only the controller hears
        // the tap.
        var selection = name == "-" ? null : Need(name);
        var gesture = new TapGesture { Selection = selection };
        // 3 or more gives a triple tap and 2 a double; any other count, including 0 or a negative,
        // gives a single tap.
        string message = count >= 3 ? "OnThreeTap" : count == 2 ? "OnDoubleTap" : "OnTap";
        var controller = GameObject.Find("SenceController");
        if (controller != null) controller.SendMessage(message, gesture);
        // The second test stops the message reaching the controller twice when the tapped object
        // is the controller itself.
        if (selection != null && selection != controller) selection.SendMessage(message, gesture);
    }

    static string PathOf(GameObject go)
    {
        var names = new List<string>();
        // Inserting at the front puts the root first, e.g. "UI Root/Panel_Main/Btn_AR".
        for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }

    /// <summary>What a person would see.</summary>
    public static string Screen()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + Application.loadedLevelName);
        // Only objects that pass Visible are listed, in Engine.All order. Each of their components
        // may add one line.
        foreach (var go in Engine.All.Where(Visible))
        {
            string path = PathOf(go);
            foreach (var c in go.GetComponents<Component>())
            {
                // Disabled behaviours are skipped, so a disabled label or sprite prints nothing.
                // Components that are not Behaviours are never skipped this way.
                if (c is Behaviour && !((Behaviour)c).enabled) continue;
                // Newlines become a literal "\n" so each label stays on one output line. A "\r" is
                // left as it is.
                if (c is UILabel) s.AppendLine("label " + path + ": " + ((UILabel)c).text.Replace("\n", "\\n"));
                else if (c is UISprite) s.AppendLine("sprite " + path + ": " + ((UISprite)c).spriteName);
                else if (c is UITexture) s.AppendLine("texture " + path + ": " + Describe((UITexture)c));
                else if (c is UIInput) s.AppendLine("input " + path + ": " + ((UIInput)c).value);
                else if (c is UIPanel) s.AppendLine("panel " + path + ": alpha " + ((UIPanel)c).alpha);
                else if (c is UISlider) s.AppendLine("slider " + path + ": " + ((UISlider)c).value);
                // This is a separate if, outside the else chain, so a disabled button shows up as
                // its own line alongside whatever its other components print.
                if (c is UIButton && !((UIButton)c).isEnabled) s.AppendLine("button " + path + ": disabled");
            }
        }
        // The message box is found without the Visible test. OK and Cancel appear in brackets only
        // when their objects are active.
        var box = UnityEngine.Object.FindObjectOfType<MsgBox>();
        if (box != null)
            s.AppendLine("msgbox: " + box.Title.text + " | " + box.Word.text + " | " + (box.ButtonOK.activeSelf ? "[" + box.SureWord.text + "]" : "") + (box.ButtonCancel.activeSelf ? " [" + box.CancelWord.text + "]" : ""));
        var cam = CameraDevice.Instance;
        s.AppendLine("camera: " + (cam.Direction == CameraDevice.CameraDirection.CAMERA_FRONT ? "front" : "back") + (cam.Running ? ", running" : ", stopped") + (cam.TorchOn ? ", torch on" : ", torch off") + ", " + cam.Focus);
        if (Current.TrackerObject != null)
        {
            var t = Current.TrackerObject.transform;
            s.AppendLine("model: " + t.name + " position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale);
        }
        s.AppendLine("tracker: " + Current.TrackerType);
        return s.ToString();
    }

    // active, and not scaled to nothing
    static bool Visible(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
            if (t.localScale.x == 0 || t.localScale.y == 0) return false;
        return go.activeInHierarchy;
    }

    static string Describe(UITexture t)
    {
        // The fill is shown only below 1, to two decimals: 0.456 gives " fill 0.46". The size
        // prints as "none" or width x height, e.g. "4x4".
        string fill = t.fillAmount < 1f ? " fill " + t.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "";
        return (t.mainTexture == null ? "none" : t.mainTexture.width + "x" + t.mainTexture.height) + fill;
    }
}
