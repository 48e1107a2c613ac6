/*
 * Drives the app through scripted steps (wait, click, type, back, scroll, slide) in the App
 * harness and checks the scene, screen text, saved profile, PlayerPrefs, opened URLs and quit flag
 * that result. Each test opens one or more App instances in using blocks, so each is disposed
 * before the next starts, and the edit callbacks change the server's answer fields (version,
 * mustupdate, ignorevers, downlink) before the run. The wait lengths are set to fall just before
 * or just after the app's own delays, so the asserted state depends on them.
 */
using System.IO;
using System.Linq;
using BrileVel.Configuration;
using BrileVel.Entity;
using BrileVel.Service;
using UnityEngine;
using Xunit;

// Jobs 1-7: start-up, update prompt, loading, login, navigation, start screen, version.
public class StartTests
{
    /// <summary>
    /// Scene name of the login screen, used both to open it and to compare against app.Scene.
    /// </summary>
    const string Login = "3.LoginByAuthCodeByInput";

    /// <summary>
    /// Stores a profile with Logincount 1, so start-up finds an earlier login; the first test
    /// expects it to be 2 afterwards.
    /// </summary>
    static void SaveProfile() { ArUtils.SaveAppProfile(new MyAppProfile { Logincount = 1, Password = "1234" }); }

    [Fact]
    public void StartUpRoutesOfflineToLoginAndWithAProfileToTheArScene()
    {
        // Offline and with no saved profile, start-up lands on the login scene once its delay has
        // passed.
        using (var app = new App(online: false))
        {
            app.Do("wait 1.5");
            Assert.Equal(Login, app.Scene);
        }
        using (var app = new App())
        {
            // The profile is saved before the first wait, so it is already there when the start-up
            // delay ends.
            SaveProfile();
            app.Do("wait 1.5");
            // Label_Progress shows a percentage such as "45%". Trimming the sign and parsing it
            // checks that the bar is partway through at 1.5 s, neither 0 nor 100.
            int shown = int.Parse(app.Text("Label_Progress").TrimEnd('%'));
            Assert.InRange(shown, 1, 99);
            // After 4 s in total the AR scene is active, and start-up has raised Logincount from 1
            // to 2.
            app.Do("wait 2.5");
            Assert.Equal("MainARSence", app.Scene);
            Assert.Equal(2, ArUtils.GetMyAppProfile().Logincount);
            app.NoErrors();
        }
    }

    [Fact]
    public void StartUpOffersANewerVersionAndGoesOnWhenPutOff()
    {
        // The server reports 2.1.0, which is newer than the app's 2.0.0 (see the version test), so
        // the two-button prompt appears and the app stays in 1.StartUp.
        using (var app = new App(edit: a => a["version"] = "2.1.0"))
        {
            app.Do("wait 1.5");
            Assert.Contains("msgbox: 更新提示 | 您的版本太旧！2.1.0版本已经发布,小伙伴赶快更新吧！ | [马上更新] [先不更新]", app.Screen);
            Assert.Equal("1.StartUp", app.Scene);
            // Putting the update off lets start-up continue to the login scene.
            app.Do("click ButtonCancel", "wait 1");
            Assert.Equal(Login, app.Scene);
        }
        // 10.0.0 sorts before 2.0.0 as a string but is newer
        using (var app = new App(edit: a => { a["version"] = "10.0.0"; a["mustupdate"] = "1"; }))
        {
            app.Do("wait 1.5");
            // With mustupdate set to 1, the cancel button is hidden and the update cannot be
            // skipped.
            Assert.False(app.Box.ButtonCancel.activeSelf);
            app.Do("click ButtonOK", "wait 0.5");
            // OK opens the download link from the server answer and then quits the app.
            Assert.Equal(new[] { "http://127.0.0.1/download/arcards.apk" }, Engine.OpenedUrls);
            Assert.True(Engine.QuitCalled);
        }
    }

    [Fact]
    public void StartUpWithoutAuthGoesToArAndDelAppDataWipesTheProfile()
    {
        using (var app = new App(online: false))
        {
            // openAuth is cleared before the first wait, so start-up goes to the AR scene even
            // offline and with no profile.
            App.Get<StartUpToARSence>("StartUp").openAuth = false;
            app.Do("wait 4");
            Assert.Equal("MainARSence", app.Scene);
        }
        using (var app = new App(online: false))
        {
            SaveProfile();
            // With delAppData set, the saved profile is deleted, so start-up treats the user as
            // logged out and routes to login.
            App.Get<StartUpToARSence>("StartUp").delAppData = true;
            app.Do("wait 1.5");
            Assert.Equal(Login, app.Scene);
            Assert.Null(ArUtils.GetMyAppProfile());
        }
    }

    [Fact]
    public void MenuPromptsForTheUpdateOnceARun()
    {
        using (var app = new App(edit: a => a["version"] = "2.1.0"))
        {
            app.Open("2.MenuSence");
            app.Do("wait 1.2");
            Assert.Equal("更新提示", app.Box.Title.text);
            // After the prompt is cancelled and the menu reopened in the same run, no box appears
            // again within 4 s.
            app.Do("click ButtonCancel", "wait 3");
            Assert.Null(app.Box);
            app.Open("2.MenuSence");
            app.Do("wait 4");
            Assert.Null(app.Box);
            app.NoErrors();
        }
        // 10.0.0 must also count as newer in a fresh App, so versions are compared by number and
        // not as text.
        using (var app = new App(edit: a => a["version"] = "10.0.0"))
        {
            app.Open("2.MenuSence");
            app.Do("wait 1.2");
            Assert.Equal("更新提示", app.Box.Title.text);
        }
        using (var app = new App(edit: a => a["version"] = "10.0.0"))
        {
            app.Open("2.MenuSence");
            app.Do("wait 0.1");
            // Stopping the GetHttpInfo coroutine 0.1 s in still lets the prompt appear by 3.3 s,
            // so showing it does not need that coroutine to finish.
            App.Get<StarSenceController>("SenceController").StopCoroutine("GetHttpInfo");
            app.Do("wait 3.2");
            Assert.Equal("更新提示", app.Box.Title.text);
        }
    }

    /// <summary>
    /// Rows in order: same version, older version, an ignore list that holds the app's own 2.0.0,
    /// an empty download link, and an empty version. None may show a box or set IsUpdateTiped.
    /// </summary>
    [Theory]
    [InlineData("2.0.0", "", "http://127.0.0.1/x")]
    [InlineData("1.9.0", "", "http://127.0.0.1/x")]
    [InlineData("2.1.0", "1.0.0,2.0.0", "http://127.0.0.1/x")]
    [InlineData("2.1.0", "", "")]
    [InlineData("", "", "http://127.0.0.1/x")]
    public void MenuSkipsTheUpdateForEqualOlderIgnoredOrIncompleteVersions(string version, string ignored, string link)
    {
        using (var app = new App(edit: a => { a["version"] = version; a["ignorevers"] = ignored; a["downlink"] = link; }))
        {
            app.Open("2.MenuSence");
            app.Do("wait 4");
            Assert.Null(app.Box);
            Assert.False(Current.IsUpdateTiped);
        }
    }

    [Fact]
    public void MenuReportsAFailedUpdateCheckToTheErrorTracker()
    {
        // Without the ignorevers key, reading the answer throws KeyNotFoundException, and the menu
        // posts it to the error-tracker endpoint seen in the server log.
        using (var app = new App(edit: a => a.Remove("ignorevers")))
        {
            app.Open("2.MenuSence");
            app.Do("wait 1.2");
            Assert.Contains("infotracker/apphandleerrorinfo", app.ServerLog);
            Assert.Contains("KeyNotFoundException", app.ServerLog);
        }
    }

    [Fact]
    public void LoadingFillsTheBarThenActivatesTheScene()
    {
        using (var app = new App(online: false))
        {
            // GoingSceneName must be set before Loading opens, because it names the scene that
            // Loading activates.
            Current.GoingSceneName = "4.Help";
            app.Open("Loading");
            // At 1 s the bar is between 0.3 and 0.99 and Loading is still active. By 2.2 s the
            // target scene has replaced it.
            app.Do("wait 1");
            float fill = App.Get<UITexture>("ProgressBar").fillAmount;
            Assert.InRange(fill, 0.3f, 0.99f);
            Assert.Equal("Loading", app.Scene);
            app.Do("wait 1.2");
            Assert.Equal("4.Help", app.Scene);
        }
    }

    [Fact]
    public void LoginRefusesEmptyAndNonNumericCodesAndShowsTheServersAnswer()
    {
        using (var app = new App())
        {
            app.Open(Login);
            // A code with a letter is cleared from the field when it is clicked, so only digits
            // survive.
            app.Do("type Input_Password 12a4", "click Input_Password");
            Assert.Equal("", App.Get<UIInput>("Input_Password").value);
            // An empty code is refused locally, and the refusal text is written into the input
            // field itself.
            app.Do("click Btn_Login", "wait 0.2");
            Assert.Equal("请输入魔卡验证码！", App.Get<UIInput>("Input_Password").value);
            // The server's rejection text is shown in the field, no profile is saved and the scene
            // does not change.
            app.Do("type Input_Password 1 2 3 4", "click Btn_Login", "wait 0.2");
            Assert.Equal("魔卡验证码无效", App.Get<UIInput>("Input_Password").value);
            Assert.Null(ArUtils.GetMyAppProfile());
            Assert.Equal(Login, app.Scene);
        }
        using (var app = new App(online: false))
        {
            // Offline, the login attempt shows the network-error text in the field.
            app.Open(Login);
            app.Do("type Input_Password 1234", "click Btn_Login", "wait 0.2");
            Assert.Equal("网络连接错误,请检查！", App.Get<UIInput>("Input_Password").value);
        }
    }

    [Fact]
    public void MenuButtonsOpenTheScreensAndLinksAndBackReturnsToTheMenu()
    {
        using (var app = new App(online: false))
        {
            app.Open("2.MenuSence");
            app.Do("click Btn_Enter");
            // Each entry is button:scene. The gallery returns through its own Btn_Back and the
            // other screens through the back key.
            foreach (var step in new[] { "Btn_Help:4.Help", "Btn_Rest:6.Rest", "Btn_Login:" + Login, "Btn_Gallery:7.Gallery" })
            {
                var p = step.Split(':');
                app.Do("click " + p[0], "wait 0.1");
                Assert.Equal(p[1], app.Scene);
                app.Do(p[1] == "7.Gallery" ? "click Btn_Back" : "back", "wait 0.1");
                Assert.Equal("2.MenuSence", app.Scene);
            }
            // Btn_LoginLoading passes through the Loading scene and reaches login about 2.5 s
            // later.
            app.Do("click Btn_LoginLoading", "wait 0.1");
            Assert.Equal("Loading", app.Scene);
            app.Do("wait 2.5");
            Assert.Equal(Login, app.Scene);
            app.Do("back", "wait 0.1", "click Btn_AR", "wait 2.5");
            Assert.Equal("MainARSence", app.Scene);
            // Each of the three link buttons opens one URL and leaves the menu in place.
            app.Do("back", "wait 0.1", "click Btn_OfficeSite", "click Btn_Store", "click Btn_FreeDown");
            Assert.Equal(3, Engine.OpenedUrls.Count);
            Assert.Equal("2.MenuSence", app.Scene);
            app.NoErrors();
        }
    }

    [Fact]
    public void StartScreenShowsTheIntroOnceThenTheTabTipsAndKeepsTheVolume()
    {
        using (var app = new App(online: false))
        {
            app.Open("2.MenuSence");
            // Back on the intro does not show the quit tip.
            app.Do("back", "wait 0.1");
            Assert.False(App.Find("Sprite_QuitTip").GetComponent<UISprite>().enabled);
            // Scrolling the help panel to its end removes the intro panel and sets launchSence to
            // 1, so the intro is not shown again.
            app.Do("scroll Panel_Help_Scrolls 2700", "wait 1.2");
            Assert.Null(App.Find("Panel_YDY"));
            Assert.Equal(1, PlayerPrefs.GetInt("launchSence"));
            var tips = new[] { "ARScene_top", "help_top", "msg_top", "gallery_top" };
            // On the i-th pass only tip i is visible; each Btn_Tips click moves on to the next.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(tips.Select((t, n) => n == i), tips.Select(t => App.Get<UISprite>(t).enabled));
                app.Do("click Btn_Tips");
            }
            // After the fourth click every tip and the help background are hidden, and offThisTrue
            // is stored.
            Assert.All(tips.Concat(new[] { "Help_Bg" }), t => Assert.False(App.Get<UISprite>(t).enabled));
            Assert.True(PlayerPrefs.HasKey("offThisTrue"));
            app.Do("click Btn_Setup", "slide Slider_Volume 0.25", "wait 0.1");
            Assert.Equal(0.25f, App.Get<AudioSource>("Music").volume);
            // A volume of 0.25 puts the slider knob at x 174, to two decimals.
            Assert.Equal(174f, App.Find("Knob").transform.localPosition.x, 2);
            // Reopening the menu keeps the volume and shows neither the intro nor the first tip
            // again.
            app.Open("2.MenuSence");
            app.Do("wait 0.1");
            Assert.Equal(0.25f, App.Get<AudioSource>("Music").volume);
            Assert.Null(App.Find("Panel_YDY"));
            Assert.False(App.Get<UISprite>("ARScene_top").enabled);
        }
    }

    [Fact]
    public void BackClosesSetupFirstAndQuitsOnASecondPressWithinThreeSeconds()
    {
        using (var app = new App(online: false))
        {
            app.Open("2.MenuSence");
            // With setup open, back closes setup and does not start the quit sequence.
            app.Do("click Btn_Enter", "click Btn_Setup", "back");
            Assert.Null(App.Find("Panel_Setup"));
            Assert.False(Engine.QuitCalled);
            app.Do("back");
            Assert.True(App.Get<UISprite>("Sprite_QuitTip").enabled);
            // After 3.2 s the quit window has lapsed, so this press only shows the tip again; the
            // press 1 s later falls inside the new window and quits.
            app.Do("wait 3.2", "back");
            Assert.False(Engine.QuitCalled);
            app.Do("wait 1", "back");
            Assert.True(Engine.QuitCalled);
        }
    }

    [Fact]
    public void VersionLabelShowsTheAppVersion()
    {
        using (var app = new App(online: false))
        {
            app.Do("wait 0.1");
            Assert.Equal("Ver2.0.0", app.Text("Label_Version"));
        }
    }
}
