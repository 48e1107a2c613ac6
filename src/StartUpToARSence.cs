/*
 * Runs the startup scene: waits delaySecond, asks the server for the latest version, then routes
 * to the AR or login scene. Choosing to update opens the download link and quits. Declining the
 * prompt, getting no prompt, getting no response and any exception all lead to ToArSense. The AR
 * scene loads with activation held while Update counts a percent label up to 100, and the login
 * scene loads with no progress shown.
 */
using System.Collections;
using LitJson;
using BrileVel.Configuration;
using BrileVel.Entity;
using BrileVel.Service;
using BrileVel.Utility;
using UnityEngine;

public class StartUpToARSence : MonoBehaviour {

    public bool delAppData;
    public float delaySecond;
    public bool openAuth = true;//是否开启验证系统
    public string arLevel = string.Empty;//AR识别面
    public string loginLevel = string.Empty;//登录面
    public UILabel UILable_Lable;//显示进度

    private AsyncOperation async;
    private uint toProcess;
    private uint _nowprocess;

    private IEnumerator Start() {
        
        yield return new WaitForSeconds(delaySecond);
        try {
            var jData = ArUtils.HttpGetAppInfo(true);
            if (jData != null) {
                var code = jData["result"]["status"]["code"].ToString();
                var ignoreVers = jData["result"]["data"]["ignorevers"].ToString().Trim();
                Current.AppLatestVersion = jData["result"]["data"]["version"].ToString().Trim();
                Current.AppLatestDownLink = jData["result"]["data"]["downlink"].ToString().Trim();
                // Prompts at most once per run, and only when the server reports a newer version
                // and the current version is not listed in ignorevers.
                if (!Current.IsUpdateTiped && Current.AppLatestVersion != string.Empty && Current.AppLatestDownLink != string.Empty
                    && code == "0" && new System.Version(Current.AppLatestVersion) > new System.Version(AppConfig.AppVersion) 
                    && !Utils.InArray(AppConfig.AppVersion, ignoreVers)) {
                    Current.IsUpdateTiped = true;
                    MsgBox.ShowMsg(jData["result"]["data"]["mustupdate"].ToString().Trim() == "1" ? MsgBoxType.onebutton : MsgBoxType.twobutton,
                        1, "更新提示",
                        string.Format("您的版本太旧！{0}版本已经发布,小伙伴赶快更新吧！", Current.AppLatestVersion),
                        "马上更新", () => {
                            Application.OpenURL(Current.AppLatestDownLink);
                            Application.Quit();
                        }, "先不更新", ToArSense);
                } else {
                    ToArSense();
                }
            } else {
                ToArSense();
            }
        } catch {
            ToArSense();
        }
        
    }

    private void ToArSense() {
        // With delAppData set, stored data is cleared and the profile branch is skipped, so with
        // auth on the login scene loads.
        if (delAppData) {
            ArUtils.DelAppData();
        }
        
        // Without auth the AR scene loads. With auth, a saved profile counts as logged in, and its
        // login count is bumped before loading.
        if (!openAuth) {
            async = Application.LoadLevelAsync(arLevel);
            async.allowSceneActivation = false;

        } else if (!delAppData && ArUtils.GetMyAppProfile() != null) {
            ArUtils.UpdateProfileLoginCount();
            async = Application.LoadLevelAsync(arLevel);
            async.allowSceneActivation = false;

        } else {
            Application.LoadLevelAsync(loginLevel);
        }
    }

    private void Update() {
        if (async == null) {
            return;
        }
        // Progress stops at 0.9 while activation is held, so 0.9 and above count as 100; a
        // progress of 0.45 gives 45.
        if (async.progress < 0.9f) {
            toProcess = (uint)(async.progress * 100);
        } else {
            toProcess = 100;
        }
        // The label climbs one percent per frame toward the target, so activation comes after at
        // least 100 frames.
        if (_nowprocess < toProcess) {
            _nowprocess += 1;
        }
        UILable_Lable.text = _nowprocess + "%";
        if (_nowprocess == 100) {
            async.allowSceneActivation = true;
        }

    }

}
