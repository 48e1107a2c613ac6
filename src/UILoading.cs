/*
 * Shows a single loading overlay with a title, reusing the open one when ShowTitle is called
 * again; Close destroys it and clears the flag.
 */
using System;
using UnityEngine;
public class UILoading : MonoBehaviour
{
    private static UILoading load = null;
    public static bool IsInstance;
    public UILabel LoadingTitle;

    private void Awake()
    {
        if (!IsInstance)
        {
            IsInstance = true;
        }
    }

    public static void ShowTitle(string title)
    {
        // Null or blank titles are replaced by a default waiting message.
        title = ((title == null) || (title.Trim() == string.Empty)) ? "正在通信,请稍等..." : title;
        if (!IsInstance)
        {
            load = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/Loading"))).GetComponent<UILoading>();
        }
        load.LoadingTitle.text = title;
    }

    public static void Close()
    {
        Debug.Log("close loading:" + (load == null));
        IsInstance = false;
        if (load != null) Destroy(load.gameObject);
        load = null;
    }
}
