/*
 * Checks three UI helpers inside a scene opened through the App harness: the MsgBox queue and its
 * button layouts, the UILoading overlay title, and the EffectTextFadeIn label that shows one line
 * at a time. Callbacks and scene changes are observed after waits, because closing and line
 * changes happen on timers.
 */
using BrileVel.Entity;
using UnityEngine;
using Xunit;

// Jobs 16-18: the message box, the loading title, line-by-line text.
public class UiTests
{
    [Fact]
    public void MessageBoxShowsItsWordsRunsCallbacksAfterTheTweenAndQueuesByPriority()
    {
        using (var app = new App(online: false))
        {
            app.Open("6.Rest");
            int ok = 0, cancel = 0;
            // Priorities 2, 5 and 3 are queued in that order. The first box is shown at once, and
            // the waiting ones follow lowest priority number first: T3, then T5.
            MsgBox.ShowMsg(MsgBoxType.twobutton, 2, "T2", "W2", "", () => ok++, null, () => cancel++);
            MsgBox.ShowMsg(MsgBoxType.onebutton, 5, "T5", "W5", () => ok++, null);
            MsgBox.ShowMsg(MsgBoxType.onebutton, 3, "T3", "W3", () => ok++, null);
            app.Do("wait 0.1");
            Assert.Contains("msgbox: T2 | W2 | [确定] [取消]", app.Screen);
            Assert.Equal(new Vector3(-100, -80, 0), app.Box.ButtonOK.transform.localPosition);
            // The cancel callback runs only after the closing tween, so the count is still 0 at
            // once and 1 after 0.4 s.
            app.Do("click ButtonCancel");
            Assert.Equal(0, cancel);
            app.Do("wait 0.4");
            Assert.Equal(1, cancel);
            Assert.Equal("T3", app.Box.Title.text);
            // In the one-button layout, cancel is hidden and OK is centred at x 0 with width 320.
            Assert.False(app.Box.ButtonCancel.activeSelf);
            Assert.Equal(0f, app.Box.ButtonOK.transform.localPosition.x);
            Assert.Equal(320, app.Box.ButtonOK.GetComponent<UIWidget>().width);
            app.Do("click ButtonOK", "wait 0.4");
            Assert.Equal(1, ok);
            Assert.Equal("T5", app.Box.Title.text);
            app.Do("click ButtonOK", "wait 0.4");
            Assert.Equal(2, ok);
            Assert.Null(app.Box);
            Assert.False(MsgBox.IsInstance);
        }
    }

    [Fact]
    public void LoadingTitleDefaultsAndCloses()
    {
        using (var app = new App(online: false))
        {
            app.Open("6.Rest");
            // A null title falls back to the default wait text.
            UILoading.ShowTitle(null);
            Assert.Equal("正在通信,请稍等...", app.Text("Loading(Clone)/Title"));
            UILoading.ShowTitle("连接中");
            Assert.Equal("连接中", app.Text("Loading(Clone)/Title"));
            // A second ShowTitle reuses the same overlay instead of adding one.
            Assert.Single(Object.FindObjectsOfType<UILoading>());
            UILoading.Close();
            app.Do("wait 0.1");
            Assert.Null(Object.FindObjectOfType<UILoading>());
        }
    }

    [Fact]
    public void HelpTextShowsEachLineForItsTimeThenStopsOrLoops()
    {
        using (var app = new App(online: false))
        {
            app.Open("4.Help");
            app.Do("wait 0.1");
            Assert.Equal("扫描卡片", app.Text("Label_Help"));
            // The first line stays for about 2 s: it is still shown at 1.9 s and has changed by
            // 2.3 s. Without loop, the last line then stays.
            app.Do("wait 1.8");
            Assert.Equal("扫描卡片", app.Text("Label_Help"));
            app.Do("wait 0.4");
            Assert.Equal("模型出现后可以拖动旋转", app.Text("Label_Help"));
            app.Do("wait 1.1");
            Assert.Equal("双指缩放", app.Text("Label_Help"));
            app.Do("wait 3");
            Assert.Equal("双指缩放", app.Text("Label_Help"));
        }
        using (var app = new App(online: false))
        {
            app.Open("4.Help");
            var effect = App.Get<EffectTextFadeIn>("Label_Help");
            effect.loop = true;
            effect.defaultInterval = 0.5f;
            // Each line is text#seconds. "x" is not a number, so "a" uses defaultInterval 0.5.
            // With loop on, the trace is a at 0.4 s, b at 0.7 s and a again at 1.3 s.
            App.Get<UILabel>("Label_Help").text = "a#x\r\nb#0.5";
            app.Do("wait 0.4");
            Assert.Equal("a", app.Text("Label_Help"));
            app.Do("wait 0.3");
            Assert.Equal("b", app.Text("Label_Help"));
            app.Do("wait 0.6");
            Assert.Equal("a", app.Text("Label_Help"));
        }
    }
}
