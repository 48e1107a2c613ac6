// Stand-ins for the plug-ins: iTween (tweens by hash or arguments, linear), the FingerGestures
// gesture types (the host plays the recognisers and sends OnTap, OnDrag, OnPinch ...), and the
// phone-album screenshot plug-in (writes into an album folder under persistentDataPath).
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutBounce }

    private Vector3? scaleTo;
    private Quaternion fromRotation, toRotation;
    private Vector3 fromScale;
    private bool rotating;
    private float time, elapsed;
    private string onComplete;
    private GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // An odd trailing argument is dropped here, unlike iTween, which logs an error and returns
        // null when the argument count is odd.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    static float Number(Hashtable args, string key, float value) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : value; }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        Vector3 s = target.transform.localScale;
        tween.fromScale = s;
        // Only the keys x, y, z, time, oncomplete and oncompletetarget are read. iTween also
        // honours keys such as scale, delay and easetype, which this stub ignores.
        tween.scaleTo = new Vector3(Number(args, "x", s.x), Number(args, "y", s.y), Number(args, "z", s.z));
        tween.time = Number(args, "time", 1f);
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
    }
    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Rotate(target, Quaternion.Euler(rotation), time);
    }
    public static void RotateAdd(GameObject target, Vector3 amount, float time)
    {
        Rotate(target, target.transform.localRotation * Quaternion.Euler(amount), time);
    }
    static void Rotate(GameObject target, Quaternion to, float time)
    {
        var tween = target.AddComponent<iTween>();
        tween.rotating = true;
        tween.fromRotation = target.transform.localRotation;
        tween.toRotation = to;
        tween.time = time;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
        if (scaleTo.HasValue) transform.localScale = Vector3.Lerp(fromScale, scaleTo.Value, t);
        if (rotating) transform.localRotation = Quaternion.Slerp(fromRotation, toRotation, t);
        if (t < 1f) return;
        Destroy(this);
        if (onComplete != null) onCompleteTarget.SendMessage(onComplete);
    }
}

public class Gesture
{
    public GameObject Selection;
}

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class TapGesture : Gesture { }

public class DragGesture : Gesture { }

public class PinchGesture : Gesture
{
    public ContinuousGesturePhase Phase;
}

public class ScreenshotManager : MonoBehaviour
{
    public static event Action ScreenshotFinishedSaving;
    public static event Action ImageFinishedSaving;
    private static int saved;

    public static string AlbumPath { get { return Path.Combine(Application.persistentDataPath, "album"); } }

    internal static void Clear() { ScreenshotFinishedSaving = null; ImageFinishedSaving = null; }

    public static IEnumerator SaveTexture(Texture2D texture, string albumName, string screenshotName, bool callback)
    {
        yield return new WaitForEndOfFrame();
        Directory.CreateDirectory(Path.Combine(AlbumPath, albumName));
        File.WriteAllBytes(Path.Combine(AlbumPath, albumName, screenshotName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + (++saved) + ".png"), texture.EncodeToPNG());
        if (callback && ImageFinishedSaving != null) ImageFinishedSaving();
    }

    public static IEnumerator SaveExisting(string path, bool callback)
    {
        yield return new WaitForEndOfFrame();
        Directory.CreateDirectory(AlbumPath);
        File.Copy(path, Path.Combine(AlbumPath, Path.GetFileName(path)), true);
        if (callback && ImageFinishedSaving != null) ImageFinishedSaving();
    }
}
