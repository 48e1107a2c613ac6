/*
 * On entering the menu scene, it can wipe PlayerPrefs for testing, then waits three seconds and
 * fetches app info. It offers an update only once per Configuration state, and only when all of
 * these hold: status code "0", non-empty version and link, a newer version than AppVersion, and
 * the current version not listed in ignorevers. Request and JSON errors are caught and passed to
 * ArUtils.HttpErrorTracker.
 */
using UnityEngine;
using LitJson;
using BrileVel.Entity;
using BrileVel.Service;
using System;
using System.Collections;
using Configuration = BrileVel.Configuration;
using BrileVel.Utility;

public class MenuUIController : MonoBehaviour
{
    public bool ForTestDelData;
    /// <summary>
    /// Start returns IEnumerator, so Unity runs it as a coroutine and the wait does not block the
    /// frame.
    /// </summary>
    IEnumerator Start()
    {
        AudioListener.pause = false;
        if(ForTestDelData) {
            PlayerPrefs.DeleteAll();
        }
  
        yield return new WaitForSeconds(3f);

        try
        {
            JsonData jData = ArUtils.HttpGetAppInfo(true);
            if (jData != null)
            {
                string code = jData["result"]["status"]["code"].ToString();
                string ignoreVers = jData["result"]["data"]["ignorevers"].ToString().Trim();
                Configuration.Current.AppLatestVersion = jData["result"]["data"]["version"].ToString().Trim();
                Configuration.Current.AppLatestDownLink = jData["result"]["data"]["downlink"].ToString().Trim();
                // System.Version compares component by component: "1.10.0" is newer than "1.9.2".
                // A string that is not a version throws, and the catch below handles it.
                if (!Configuration.Current.IsUpdateTiped &&
                    Configuration.Current.AppLatestVersion != string.Empty &&
                    Configuration.Current.AppLatestDownLink != string.Empty &&
                    code == "0" &&
                    new System.Version(Configuration.Current.AppLatestVersion) > new System.Version(Configuration.AppConfig.AppVersion) &&
                    Utils.InArray(Configuration.AppConfig.AppVersion, ignoreVers) == false)
                {
                    Configuration.Current.IsUpdateTiped = true;
                    // If mustupdate is "1", a single update button is shown. Otherwise a second
                    // button calls ToArSense, whose body is empty.
                    MsgBox.ShowMsg(jData["result"]["data"]["mustupdate"].ToString().Trim() == "1" ? MsgBoxType.onebutton : MsgBoxType.twobutton,
                        1,
                        "更新提示",
                        string.Format("您的版本太旧！{0}版本已经发布,小伙伴赶快更新吧！", Configuration.Current.AppLatestVersion),
                        "马上更新",
                        delegate()
                        {
                            Application.OpenURL(Configuration.Current.AppLatestDownLink);
                        },
                        "先不更新",
                        ToArSense);
                }
            }
        }
        catch (Exception e)
        {
            ArUtils.HttpErrorTracker(e, "MainArUIController_CaptureScreenshot");
        }
    }

    void Update() { }

    private void ToArSense()
    {
    }

    public void OfficeSite()
    {
    }
}
