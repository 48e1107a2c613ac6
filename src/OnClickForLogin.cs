/*
 * Checks a numeric card code with the server when the login button is clicked. OnClick reads the
 * input named by LoginInputPasswordName, removes all spaces, shows a waiting message in that field
 * and runs ForLogin 0.1 s later. ForLogin reports a non-numeric code, no response or a nonzero
 * status code in the same field. On success it saves a profile with the code and password type,
 * resets Current and opens the main AR scene.
 */
using LitJson;
using BrileVel.Configuration;
using BrileVel.Entity;
using BrileVel.Service;
using BrileVel.Utility;
using UnityEngine;

public class OnClickForLogin : MonoBehaviour {
    public string LoginInputPasswordName ;
    private void OnClick() {
        UI_InputPassword = GameObject.Find(LoginInputPasswordName).GetComponent<UIInput>();
        card_password = UI_InputPassword.value.Trim().Replace(" ", string.Empty);
        UI_InputPassword.value = "正在验证，请等待！";

        Invoke("ForLogin", 0.1f);
    }
    private void ForLogin() {

        // The check uses card_password, which was captured before the field was overwritten with
        // the waiting text.
        if (!Utils.IsNumericString(card_password)) {
            UI_InputPassword.value = "请输入魔卡验证码！";
            return;
        }

        var jData = ArUtils.HttpValidateMagicCardCode(card_password);
        
        if (jData == null) {
            UI_InputPassword.value = "网络连接错误,请检查！";
            return;
        }
        if (jData["result"]["status"]["code"].ToString() != "0") {
            UI_InputPassword.value = jData["result"]["data"]["msg"].ToString();
            return;
        }

        UI_InputPassword.value = "验证码正确！";
        ArUtils.SaveAppProfile(new MyAppProfile {Logincount = 1, Password = card_password, Pwdtype = (PasswodType) TypeParse.StrToInt(jData["result"]["data"]["passwordtype"].ToString())});
        Current.Reset();
        
        this.GetComponent<CommonController>().MainARSence();
    }
    private UIInput UI_InputPassword;
    private string card_password = string.Empty;
}
