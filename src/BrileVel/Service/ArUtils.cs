/*
 * Wraps the app's server calls and its encrypted local storage. Each Http method signs its request
 * with an authcode and an MD5 token, posts it through GHttp, swallows any exception and returns
 * parsed JSON or null. HttpGetAppInfo caches the reply in the static Appinfo, which SaveAppInfo
 * and ToMainVerify read, so it has to run first for those methods to see server data. App info and
 * the user profile are DES-encrypted into PlayerPrefs with a key derived from the device
 * identifier, and the verify methods decide from these whether the user may proceed.
 */
using System.Text.RegularExpressions;
using LitJson;
using BrileVel.Configuration;
using BrileVel.Entity;
using BrileVel.Utility;
using UnityEngine;

namespace BrileVel.Service
{
    public class ArUtils:MonoBehaviour{

        /// <summary>
        /// Last reply parsed by HttpGetAppInfo; a later call that gets no response returns null but
        /// leaves this earlier value in place.
        /// </summary>
        public static JsonData Appinfo = null;
        /// <summary>
        /// DES key for local storage, set once by the static constructor.
        /// </summary>
        public static string EncryptKey = string.Empty;
        private static string pp_AppinfoKey = "appinfo"; //PlayerProfile to Store Appinfo
        private static string pp_MyAppProfileKey = "myappprofile"; //PlayerProfile to Store Myappprofile

        // 初始化
        static ArUtils()
        {
            // Takes the first run of ASCII letters in the device identifier, e.g. "12ab3cdefghijk"
            // gives "ab".
            EncryptKey = Regex.Match(SystemInfo.deviceUniqueIdentifier,"[a-zA-Z]+").Groups[0].ToString();
            // Caps the key at 8 characters: a run of "abcdefghij" becomes "abcdefgh", while
            // shorter runs are kept whole.
            EncryptKey = EncryptKey.Length > 8 ? EncryptKey.Substring(0,8) : EncryptKey;
        }
        // 获取服务器最新APP信息
        public static JsonData HttpGetAppInfo(bool isSaveAppInfo = true)
        {
            // Time out issues
            string temre = string.Empty;
            try
            {
                string authcode = Rand.Number(4);
                // The token is the MD5 of identifier, authcode and secret joined by "#", and the
                // authcode itself is sent beside it in plain form.
                string access_token = Md5Operation.Md5StringEncrypt(string.Format("{0}#{1}#{2}", AppConfig.AppIdentifier, authcode, AppConfig.AppSecret));
                string param = string.Format("app_key={0}&appidentifier={1}&authcode={2}&access_token={3}", AppConfig.AppKey, AppConfig.AppIdentifier, authcode, access_token);
                temre = GHttp.HttpPost(AppConfig.ApiPostUrl + "status/appinfo",param);
                Debug.Log("appinfo response length:" + temre.Length);
            }
            catch
            {
            }
            // Any exception inside the try leaves temre empty, which makes the method return null.
            if (temre == string.Empty) return null;
            Appinfo = JsonMapper.ToObject(temre);
            if (isSaveAppInfo)
            {
                // Runs after Appinfo is assigned because SaveAppInfo reads the static field, not a
                // parameter.
                SaveAppInfo(); // Save to LocalDisk
            }
            return Appinfo;
        }
        // 上传优化、异常跟踪信息
        public static JsonData HttpErrorTracker(System.Exception ex, string errTitle = "")
        {
            // Time out issues
            string temre = string.Empty;
            try
            {
                string authcode = Rand.Number(4);
                string access_token = Md5Operation.Md5StringEncrypt(string.Format("{0}#{1}#{2}", AppConfig.AppIdentifier, authcode, AppConfig.AppSecret));
                // Only the error text is URL-escaped; it joins errTitle and the full exception
                // string with "__".
                string param = string.Format("app_key={0}&appidentifier={1}&authcode={2}&access_token={3}&appversion={4}&deviceinfo={5}&error={6}", AppConfig.AppKey, AppConfig.AppIdentifier, authcode, access_token, AppConfig.AppVersion, DeviveInfo.ToJson(), System.Uri.EscapeDataString(errTitle + "__" + ex.ToString()));
                temre = BrileVel.Utility.GHttp.HttpPost(AppConfig.ApiPostUrl + "infotracker/apphandleerrorinfo", param);
            }
            catch
            {
            }
            if (temre == string.Empty) return null;
            return JsonMapper.ToObject(temre);
        }
        // 发送反馈
        public static JsonData HttpSendFeedBack(string email = "", string msg = "")
        {
            string temre = string.Empty;
            try
            {
                string authcode = Rand.Number(4);
                // Unlike the other calls, this token is built from the email instead of the app
                // identifier and is lowercased.
                string access_token = Md5Operation.Md5StringEncrypt(string.Format("{0}#{1}#{2}", email, authcode, AppConfig.AppSecret)).ToLower();
                string param = string.Format("app_key={0}&access_token={1}&authcode={2}&device_num={3}&content={4}&email={5}&appidentifier={6}&deviceinfo={7}", AppConfig.AppKey, access_token, authcode, SystemInfo.deviceUniqueIdentifier, System.Uri.EscapeDataString(msg), System.Uri.EscapeDataString(email), AppConfig.AppIdentifier, DeviveInfo.ToJson());
                temre = BrileVel.Utility.GHttp.HttpPost(AppConfig.ApiPostUrl + "msg/add", param);
            }
            catch
            {
            }
            if (temre == string.Empty) return null;
            return JsonMapper.ToObject(temre);
        }
        // 验证魔术卡片密码
        public static JsonData HttpValidateMagicCardCode(string password)
        {
            // Time out issues
            string temre = string.Empty;
            try
            {
                string authcode = Rand.Number(4);
                string access_token = Md5Operation.Md5StringEncrypt(string.Format("{0}#{1}#{2}", AppConfig.AppIdentifier, authcode, AppConfig.AppSecret));
                string param = string.Format("app_key={0}&appidentifier={1}&authcode={2}&access_token={3}&password={4}&deviceinfo={5}", AppConfig.AppKey, AppConfig.AppIdentifier, authcode, access_token, password, DeviveInfo.ToJson());
                temre = BrileVel.Utility.GHttp.HttpPost(AppConfig.ApiPostUrl + "auth/magiccardcode", param);
                Debug.Log(temre);
            }
            catch
            {
            }
            if (temre == string.Empty) return null;
            return JsonMapper.ToObject(temre);
        }
        // 保存SDK返回服务端版本信息
        public static void SaveAppInfo()
        {
            try
            {
                // Nothing is saved until HttpGetAppInfo has parsed a reply.
                if (Appinfo == null) return;
                AppInfo info = new AppInfo();
                // All fields come from result.data; if reading or converting any of them throws,
                // the catch below swallows it and nothing is stored.
                info.Id = TypeParse.StrToInt(Appinfo["result"]["data"]["id"]);
                info.Asstatus = TypeParse.StrToInt(Appinfo["result"]["data"]["asstatus"]);
                info.Identifier = TypeParse.ObjToString(Appinfo["result"]["data"]["identifier"]);
                info.Name = TypeParse.ObjToString(Appinfo["result"]["data"]["name"]);
                info.Desc = TypeParse.ObjToString(Appinfo["result"]["data"]["desc"]);
                info.Downlink = TypeParse.ObjToString(Appinfo["result"]["data"]["downlink"]);
                info.Secretkey = TypeParse.ObjToString(Appinfo["result"]["data"]["secretkey"]);
                string infoJson = JsonMapper.ToJson(info);
                // Stored under "appinfo"; GetAppInfo reverses this with the same device-derived
                // key.
                PlayerPrefs.SetString(pp_AppinfoKey,DESHelper.Encrypt(infoJson, EncryptKey));
            }
            catch
            {
            }
        }

        // 读取基本的应用信息
        public static AppInfo GetAppInfo()
        {
            // Returns null when the decrypted text is blank, and otherwise deserializes it into
            // AppInfo.
            string info = DESHelper.Decrypt(PlayerPrefs.GetString(pp_AppinfoKey, string.Empty), EncryptKey);
            if (info.Trim() == string.Empty)
            {
                return null;
            }

            return JsonMapper.ToObject<AppInfo>(info);
        }
        // 保存配置信息(密码等)到本地
        public static bool SaveAppProfile(MyAppProfile pfile)
        {
            Debug.Log("start saveappprofile");
            // Returns false only for a null profile; in every other case the profile is written
            // and true is returned.
            if (pfile == null) return false;
            string profileJson = string.Empty;
            try
            {
                profileJson = JsonMapper.ToJson(pfile);
                Debug.Log("pfilejson serialized");
            }
            catch
            {
                Debug.Log("catch:profilesave");
                // Fallback used when JsonMapper throws: it writes the same three fields by hand
                // and stores Pwdtype as its integer value.
                profileJson = "{\"Logincount\":" + pfile.Logincount + ",\"Password\":\"" + pfile.Password + "\",\"Pwdtype\":" + ((int)pfile.Pwdtype).ToString() + "}";
            }
            // Encrypted with the same key as the app info, under "myappprofile".
            PlayerPrefs.SetString(pp_MyAppProfileKey, DESHelper.Encrypt(profileJson, EncryptKey));
            return true;
        }

        // 删除本地保存的应用数据
        public static void DelAppData()
        {
            // Clears both the cached server info and the login profile, so ScanCardVerify returns
            // false until a profile is saved again.
            PlayerPrefs.DeleteKey(pp_AppinfoKey);
            PlayerPrefs.DeleteKey(pp_MyAppProfileKey);
        }
        // 获取配置信息
        public static MyAppProfile GetMyAppProfile()
        {
            // Null here means no profile was ever saved or it was deleted, and the verify methods
            // treat that as unregistered.
            string profile = DESHelper.Decrypt(PlayerPrefs.GetString(pp_MyAppProfileKey, string.Empty), EncryptKey);
            if (profile.Trim() == string.Empty)
            {
                return null;
            }
            return JsonMapper.ToObject<MyAppProfile>(profile);
        }
        //  更新LoginCount计数器
        public static bool UpdateProfileLoginCount()
        {
            // Read-modify-write: returns false when there is no saved profile, and otherwise
            // returns the result of SaveAppProfile.
            MyAppProfile pf = GetMyAppProfile();
            if (pf == null) return false;
            pf.Logincount = pf.Logincount + 1;
            return SaveAppProfile(pf);
        }
        // 切换场景
        public static void ChangeSence(string name)
        {
            // Records the real destination, then loads the scene named in Current.LoadingSceneName
            // ("Loading" by default) instead of it.
            Current.GoingSceneName = name;
            Application.LoadLevel(Current.LoadingSceneName);
        }

        public static void IsInforScreen(string name)
        {
            // Only records the destination; no scene is loaded.
            Current.GoingSceneName = name;
        }
           // 调试方法
        public static void FDebug(string msg)
        {
            // Writes to NGUI's on-screen debug log.
            NGUIDebug.Log(msg);
        }
        // 验证用户是否已经成功注册
        public static bool ToMainVerify()
        {
            var appinfoJson = ArUtils.Appinfo;
            // The && guard keeps this from indexing a null Appinfo; only a status that is exactly
            // "3" after trimming counts.
            bool isOfficalAccount = appinfoJson != null && appinfoJson["result"]["data"]["asstatus"].ToString().Trim() == "3";
            if (appinfoJson == null) return true;           // 没连接到服务器情况下，直接进入程序
            // Online users pass with a local profile or the matching status; e.g. no profile and
            // status "1" returns false.
            if (ArUtils.GetMyAppProfile() != null || isOfficalAccount) return true;
            return false;
        }

        public static bool ScanCardVerify()
        {
            var appinfoJson = ArUtils.Appinfo;
            // Only the local profile decides here; the server info is not consulted.
            bool isRegistered = ArUtils.GetMyAppProfile() != null;
            if (isRegistered)
            {
                return true;
            }

            return false;
        }
    }
}
