/*
 * Shows one modal dialog at a time from the prefab Prefabs/UI/MsgBox and queues further requests
 * by priority. The static IsInstance flag and the box field track the open dialog; ShowMsg builds
 * a dialog when none is open and otherwise stores the request in MsgwithInt. OK and Cancel play
 * the scale tween backwards, run the matching callback when it finishes, and schedule GameDestroy
 * after the tween's duration. GameDestroy clears the flag and shows the next queued message before
 * destroying the dialog.
 */
using BrileVel.Entity;
using UnityEngine;
public class MsgBox : MonoBehaviour
{
    public GameObject Box;

    /// <summary>
    /// The dialog currently shown; only meaningful while IsInstance is true.
    /// </summary>
    private static MsgBox box = null;

    public GameObject ButtonCancel;
    public GameObject ButtonOK;
    public UILabel CancelWord;
    private Callback Function1;
    private Callback Function2;

    /// <summary>
    /// True while a dialog exists; Current.Reset also clears it.
    /// </summary>
    public static bool IsInstance = false;

    /// <summary>
    /// Pending messages keyed by priority, holding at most one entry per priority, which later
    /// requests overwrite.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, MsgList> MsgwithInt = new System.Collections.Generic.Dictionary<int, MsgList>();

    public UILabel SureWord;
    public UILabel Title;
    public UILabel Word;

    private void Awake()
    {
        // Instantiate runs Awake at once, so IsInstance is already true by the time ShowMsg fills
        // in the new dialog.
        if (!IsInstance)
        {
            IsInstance = true;
        }
    }

    public void Cancel()
    {
        // The callback is attached to the tween's onFinished, so it runs once the closing
        // animation ends rather than immediately.
        if (Function2 != null)
            EventDelegate.Add(Box.GetComponent<TweenScale>().onFinished, DoFunction2);
        Box.GetComponent<TweenScale>().PlayReverse();
        // Destruction is timed to the tween duration so the box is not removed mid-animation.
        Invoke("GameDestroy", Box.GetComponent<TweenScale>().duration);
    }

    public void DoFunction1()
    {
        Function1();
    }

    public void DoFunction2()
    {
        Function2();
    }

    public void GameDestroy()
    {
        IsInstance = false;
        if (MsgwithInt.Count > 0)
        {
            // Picks the next key; with positive priorities this is the smallest one, so lower
            // numbers show first, e.g. keys 3 and 7 show 3.
            int priority = 0;
            foreach (int i in MsgwithInt.Keys)
            {
                if (((priority == 0) || (priority > i)) && (priority != i))
                {
                    priority = i;
                }
            }
            // IsInstance was cleared above, so this ShowMsg builds a new dialog; the entry is
            // removed only after it has been shown.
            if (MsgwithInt.ContainsKey(priority))
            {
                MsgList msgList = MsgwithInt[priority];
                // Entries queued by the shorter overload have null button words, so the new dialog
                // falls back to the default labels.
                ShowMsg(msgList.boxtype, priority, msgList.title, msgList.word, msgList.sureword, msgList.Function1, msgList.cancelword, msgList.Function2);
                MsgwithInt.Remove(priority);
            }
        }
        Destroy(gameObject);
    }

    private void MsgBoxType(MsgBoxType type)
    {
        switch (type)
        {
            case BrileVel.Entity.MsgBoxType.none:
                ButtonOK.SetActive(false);
                ButtonCancel.SetActive(false);
                break;

            case BrileVel.Entity.MsgBoxType.onebutton:
                ButtonOK.SetActive(true);
                ButtonCancel.SetActive(false);
                // The one-button layout centers OK horizontally and widens it to 320.
                ButtonOK.transform.localPosition = new Vector3(0f, ButtonOK.transform.localPosition.y, ButtonOK.transform.localPosition.z);
                ButtonOK.GetComponent<UIWidget>().width = 320;
                break;

            case BrileVel.Entity.MsgBoxType.twobutton:
                ButtonOK.SetActive(true);
                ButtonCancel.SetActive(true);
                break;
        }
    }

    public void OK()
    {
        if (Function1 != null)
        {
            EventDelegate.Add(Box.GetComponent<TweenScale>().onFinished, DoFunction1);
        }
        Box.GetComponent<TweenScale>().PlayReverse();
        Invoke("GameDestroy", Box.GetComponent<TweenScale>().duration);
    }

    public static void ShowMsg(MsgBoxType type, int priority, string title, string word, Callback function1 = null, Callback function2 = null)
    {
        // This overload leaves the prefab's own button labels unchanged when it builds a new
        // dialog.
        if (!IsInstance)
        {
            box = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/MsgBox"))).GetComponent<MsgBox>();
            box.Title.text = title;
            box.Word.text = word;
            box.MsgBoxType(type);
            box.Function1 = function1;
            box.Function2 = function2;
        }
        else if (box.Word.text != word)
        {
            // A request is queued only when its text differs from the open dialog's, so repeating
            // the message already shown is dropped.
            if (!MsgwithInt.ContainsKey(priority))
            {
                MsgList list = new MsgList
                {
                    boxtype = type,
                    title = title,
                    word = word,
                    Function1 = function1,
                    Function2 = function2
                };
                MsgwithInt.Add(priority, list);
            }
            else if (MsgwithInt[priority].word != word)
            {
                // An existing entry with different text is overwritten in full, and its button
                // words are cleared so the defaults apply when it is shown.
                MsgwithInt[priority].boxtype = type;
                MsgwithInt[priority].title = title;
                MsgwithInt[priority].sureword = null;
                MsgwithInt[priority].cancelword = null;
                MsgwithInt[priority].Function1 = function1;
                MsgwithInt[priority].Function2 = function2;
                MsgwithInt[priority].word = word;
            }
        }
    }

    public static void ShowMsg(MsgBoxType type, int priority, string title, string word, string sureword, Callback function1, string cancelword, Callback function2)
    {
        if (!IsInstance)
        {
            box = ((GameObject)Instantiate(Resources.Load("Prefabs/UI/MsgBox"))).GetComponent<MsgBox>();
            box.Title.text = title;
            box.Word.text = word;
            // Null or empty button words fall back to fixed default labels.
            if (!string.IsNullOrEmpty(sureword))
            {
                box.SureWord.text = sureword;
            }
            else
            {
                box.SureWord.text = "确定";
            }
            if (!string.IsNullOrEmpty(cancelword))
            {
                box.CancelWord.text = cancelword;
            }
            else
            {
                box.CancelWord.text = "取消";
            }
            box.MsgBoxType(type);
            box.Function1 = function1;
            box.Function2 = function2;
        }
        else if (box.Word.text != word)
        {
            // Same queueing rules as the other overload, except that the custom button words are
            // kept.
            if (!MsgwithInt.ContainsKey(priority))
            {
                MsgList list = new MsgList
                {
                    boxtype = type,
                    title = title,
                    word = word,
                    sureword = sureword,
                    cancelword = cancelword,
                    Function1 = function1,
                    Function2 = function2
                };
                MsgwithInt.Add(priority, list);
            }
            else if (MsgwithInt[priority].word != word)
            {
                MsgwithInt[priority].boxtype = type;
                MsgwithInt[priority].title = title;
                MsgwithInt[priority].sureword = sureword;
                MsgwithInt[priority].cancelword = cancelword;
                MsgwithInt[priority].Function1 = function1;
                MsgwithInt[priority].Function2 = function2;
                MsgwithInt[priority].word = word;
            }
        }
    }

    /// <summary>
    /// One queued request, holding everything ShowMsg needs to rebuild the dialog later.
    /// </summary>
    public class MsgList
    {
        public MsgBoxType boxtype;
        public string cancelword;
        public Callback Function1;
        public Callback Function2;
        public string sureword;
        public string title;
        public string word;
    }
}
