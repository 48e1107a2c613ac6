// Stand-in for the NGUI widgets, events and tweens that the screens use. Nothing is drawn: the
// host reads the widgets' state.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps only the widget state that screens set and the host reads; buttons and listeners act on
/// the OnClick message, and tweens move their factor in Update.
/// </summary>
public class UIWidget : MonoBehaviour
{
    public int width = 100;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public float fillAmount = 1f;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector2 clipOffset;
}

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

public class UISlider : MonoBehaviour
{
    public float value = 1f;
}

public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour { }

// on the OnClick message it runs the methods the scene wired to it
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    private void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    private void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
}

// a callback, or a public method of a script as the scene names it
public class EventDelegate
{
    public delegate void Callback();
    private Callback callback;
    private MonoBehaviour target;
    private string methodName;

    public EventDelegate(Callback call) { callback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (callback != null) callback();
        else if (target) target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }
    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToList()) d.Execute();
    }
    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (!list.Any(d => d.callback == callback)) list.Add(new EventDelegate(callback));
    }
    internal EventDelegate Remapped(Dictionary<object, object> map)
    {
        return new EventDelegate((Callback)Engine.RemapValue(callback, map)) { target = (MonoBehaviour)Engine.RemapValue(target, map), methodName = methodName };
    }
}

public class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    // 0 at the from end, 1 at the to end
    public float tweenFactor;
    private int direction;

    protected void Play(bool forward) { direction = forward ? 1 : -1; }
    // forward from the from end, back from the to end
    public void Toggle() { Play(tweenFactor <= 0f); }
    private void Update()
    {
        if (direction == 0) return;
        tweenFactor = Mathf.Clamp01(tweenFactor + direction * (duration <= 0 ? 1f : Time.deltaTime / duration));
        if (tweenFactor < 1e-4f || tweenFactor > 1f - 1e-4f) tweenFactor = Mathf.Round(tweenFactor);
        Sample(tweenFactor);
        if (tweenFactor > 0f && tweenFactor < 1f) return;
        direction = 0;
        var finished = onFinished.ToList();
        onFinished.Clear();
        EventDelegate.Execute(finished);
    }
    protected virtual void Sample(float factor) { }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.zero, to = Vector3.one;
    public void PlayReverse() { Play(false); }
    protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

// lands on either end exactly
public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float factor) { transform.localPosition = factor >= 1f ? to : factor <= 0f ? from : Vector3.Lerp(from, to, factor); }
}

public static class NGUIDebug
{
    public static void Log(params object[] objs) { Debug.Log(string.Join(", ", objs)); }
}
