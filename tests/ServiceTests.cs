/*
 * Tests the saved profile and app info, the cipher and digest helpers, the HTTP and download
 * helpers, and Current.Reset. Most tests start an App so the helpers get a data folder and a
 * server URL, online or offline. The download test runs its own HttpListener on a background
 * thread to serve whole, stalled and missing files.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using BrileVel.Configuration;
using BrileVel.Entity;
using BrileVel.Service;
using BrileVel.Utility;
using LitJson;
using UnityEngine;
using Xunit;

// Jobs 20-22 and 25: saved profile and app info, ciphers and digests, HTTP helpers, Reset.
public class ServiceTests
{
    [Fact]
    public void ProfileAndAppInfoAreSavedDesEncryptedUnderTheDeviceKey()
    {
        using (var app = new App())
        {
            // Before anything is saved, ToMainVerify is true and ScanCardVerify is false.
            Assert.True(ArUtils.ToMainVerify());
            Assert.False(ArUtils.ScanCardVerify());
            Assert.True(ArUtils.SaveAppProfile(new MyAppProfile { Logincount = 1, Password = "1234" }));
            // The profile is stored DES-encrypted: the raw PlayerPrefs text hides the password,
            // but decrypting it with EncryptKey gives JSON.
            string raw = PlayerPrefs.GetString("myappprofile");
            Assert.DoesNotContain("1234", raw);
            Assert.Contains("\"Password\":\"1234\"", DESHelper.Decrypt(raw, ArUtils.EncryptKey));
            Assert.True(ArUtils.UpdateProfileLoginCount());
            // Each UpdateProfileLoginCount call adds one, taking the count from 1 to 2.
            Assert.Equal(2, ArUtils.GetMyAppProfile().Logincount);
            Assert.True(ArUtils.ScanCardVerify());
            Assert.NotNull(ArUtils.HttpGetAppInfo());
            Assert.Equal("com.example.arcards", ArUtils.GetAppInfo().Identifier);
            Assert.Equal(1, ArUtils.GetAppInfo().Asstatus);
            Assert.True(ArUtils.ToMainVerify());
            // DelAppData clears both the profile and the app info, so ToMainVerify turns false.
            ArUtils.DelAppData();
            Assert.Null(ArUtils.GetMyAppProfile());
            Assert.Null(ArUtils.GetAppInfo());
            Assert.False(ArUtils.ToMainVerify());
            // Setting Appinfo by hand with asstatus "3" turns ToMainVerify back to true without
            // any request.
            ArUtils.Appinfo = JsonMapper.ToObject("{\"result\":{\"data\":{\"asstatus\":\"3\"}}}");
            Assert.True(ArUtils.ToMainVerify());
            // Feedback and error reports return status code "0", and the server log records their
            // content.
            Assert.Equal("0", ArUtils.HttpSendFeedBack("a@b.example", "很好")["result"]["status"]["code"].ToString());
            Assert.Equal("0", ArUtils.HttpErrorTracker(new Exception("boom"), "Title")["result"]["status"]["code"].ToString());
            Assert.Contains("\"content\":\"很好\"", app.ServerLog);
            Assert.Contains("Title__System.Exception: boom", app.ServerLog);
        }
        using (var app = new App(online: false))
        {
            // Offline, the HTTP helpers return null instead of a result.
            Assert.Null(ArUtils.HttpGetAppInfo());
            Assert.Null(ArUtils.HttpValidateMagicCardCode("1234"));
        }
    }

    [Fact]
    public void CiphersRoundTripAndAWrongKeyGivesAnEmptyString()
    {
        string aes = AESHelper.Encrypt("魔卡 card", "key-one");
        Assert.Equal("魔卡 card", AESHelper.Decrypt(aes, "key-one"));
        // A wrong key or input that isn't base64 gives an empty string instead of an exception.
        Assert.Equal("", AESHelper.Decrypt(aes, "key-two"));
        Assert.Equal("", AESHelper.Decrypt("not base64!", "key-one"));
        string des = DESHelper.Encrypt("{\"Logincount\":1}", "abcdefghXYZ");
        // Decrypting with only the first eight characters works, so DES uses just those eight of
        // the key.
        Assert.Equal("{\"Logincount\":1}", DESHelper.Decrypt(des, "abcdefgh"));
        Assert.Equal("", DESHelper.Decrypt(des, "zzzzzzzz"));
        // Each character moves eight places, as a to i and 1 to 9, and DeCryptStr moves it back.
        Assert.Equal("ijk9", EncryptHelper.EnCryptStr("abc1"));
        Assert.Equal("abc1", EncryptHelper.DeCryptStr("ijk9"));
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Md5Operation.Md5StringEncrypt("abc"));
        // Both give the MD5 of "abc"; they differ only in the case of the hex digits.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GHttp.GetMD5Hash("abc"));
    }

    [Fact]
    public void HttpHelpersGetPostAndDownloadWithProgress()
    {
        using (var app = new App())
        {
            string file = Path.Combine(app.Data, "page.txt");
            File.WriteAllText(file, "  hello  ");
            Assert.Equal("  hello  ", GHttp.getStrByUrl("file://" + file));
            // getStrByUrl keeps the spaces, while QuestServer trims them; the 9 bytes include the
            // spaces.
            Assert.Equal("hello", GHttp.QuestServer("file://" + file));
            Assert.Equal(9, GHttp.getBytesByUrl("file://" + file).Length);
            Assert.Contains("\"code\":\"1001\"", GHttp.HttpPost(BrileVel.Configuration.AppConfig.ApiPostUrl + "status/appinfo", "app_key=x"));

            var listener = new HttpListener();
            int port = App.FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var body = new byte[5000];
            int slowRequests = 0;
            var release = new ManualResetEvent(false);
            // Every request is answered on a pool thread, so a stalled /slow request doesn't hold
            // up the next one; GetContext throws once the listener is stopped, which ends this
            // loop.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    string path = context.Request.Url.AbsolutePath;
                    context.Response.ContentLength64 = body.Length;
                    // "/slow" sends half and stalls until released
                    if (path == "/slow") Interlocked.Increment(ref slowRequests);
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try
                        {
                            context.Response.OutputStream.Write(body, 0, path == "/slow" ? 2500 : body.Length);
                            // /slow sends 2500 of its declared 5000 bytes, then waits up to 5 s
                            // for release and aborts.
                            if (path == "/slow") { release.WaitOne(5000); context.Response.Abort(); }
                            else context.Response.Close();
                        }
                        catch { }
                    });
                }
            }) { IsBackground = true }.Start();
            string saved = Path.Combine(app.Data, "down.bin");
            var down = new GHttpDown("http://127.0.0.1:" + port + "/file", saved);
            // Polls every 50 ms for up to 5 s, until the download finishes or fails.
            for (int i = 0; i < 100 && !down.finishDown && !down.error; i++) Thread.Sleep(50);
            Assert.True(down.finishDown);
            Assert.Equal(5000, down.max_size);
            Assert.Equal(5000, new FileInfo(saved).Length);

            // a cancelled download is not started again
            var slow = new GHttpDown("http://127.0.0.1:" + port + "/slow", Path.Combine(app.Data, "slow.bin"));
            // Cancels only once some bytes have arrived, so the cancel hits a download that is
            // already running.
            for (int i = 0; i < 100 && slow.down_size == 0; i++) Thread.Sleep(50);
            slow.webClient_Cancel();
            Thread.Sleep(300);
            release.Set();
            Thread.Sleep(700);
            // A count of one shows the cancelled download never sent a second request.
            Assert.Equal(1, slowRequests);
            Assert.False(slow.finishDown || slow.error);
            listener.Stop();

            // A fresh free port has no listener, so this download has to end with error set.
            var failing = new GHttpDown("http://127.0.0.1:" + App.FreePort() + "/none", Path.Combine(app.Data, "none.bin"));
            for (int i = 0; i < 200 && !failing.error; i++) Thread.Sleep(50);
            Assert.True(failing.error);
            Assert.False(failing.finishDown);
        }
    }

    [Fact]
    public void ResetPutsEveryFieldBackToItsStartValue()
    {
        // Every field gets a value other than its start value, so that Reset has to change each
        // one.
        Current.OpenOffCardMode = Current.MultiLanguage = false;
        Current.AutoVoice = Current.IsInfoShowed = Current.IsVoicePlayed = Current.IsTakingPhoto = true;
        Current.EffectRiseFromCard = Current.FlashOn = MsgBox.IsInstance = true;
        Current.ImageTargetNum = 3;
        Current.Language = "en";
        Current.TrackerType = TargetTrackerType.OffTarget;
        Current.TrackerObject = new GameObject("x");
        Current.CameraDirection = Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT;
        Current.shotTipsShowCount = Current.ModelsTipsShowCount = 2;
        Current.ModelsTipsShowCountName = Current.ModelsTipsShowCountNameTwo = "card";
        Current.Reset();
        Assert.True(Current.OpenOffCardMode && Current.MultiLanguage);
        Assert.False(Current.AutoVoice || Current.IsInfoShowed || Current.IsVoicePlayed || Current.IsTakingPhoto || Current.EffectRiseFromCard || Current.FlashOn || MsgBox.IsInstance);
        Assert.Equal(-1, Current.ImageTargetNum);
        Assert.Equal("cn", Current.Language);
        Assert.Equal(TargetTrackerType.Nothing, Current.TrackerType);
        Assert.Null(Current.TrackerObject);
        Assert.Equal(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK, Current.CameraDirection);
        // Adding the counts and joining the names checks both fields of each pair in one
        // assertion.
        Assert.Equal(0, Current.shotTipsShowCount + Current.ModelsTipsShowCount);
        Assert.Equal("", Current.ModelsTipsShowCountName + Current.ModelsTipsShowCountNameTwo);
    }
}

public class PhotoListTests
{
    [Fact]
    public void PhotoListKeepsNamesInOrderWithTheirFiles()
    {
        using (var app = new App(online: false))
        {
            // Unnamed saves are called cmphoto_1, cmphoto_2 and so on, while a named save keeps
            // its name; GetPhotoNames joins the names with commas in the order they were saved.
            GalleryUtils.SavePhoto(new byte[] { 1 });
            GalleryUtils.SavePhoto(new byte[] { 2 });
            GalleryUtils.SavePhoto("mine", new byte[] { 3 });
            Assert.Equal("cmphoto_1,cmphoto_2,mine", GalleryUtils.GetPhotoNames());
            Assert.Equal(3, GalleryUtils.PhotoCount());
            Assert.Equal("cmphoto_2", GalleryUtils.PhotoAtIndex(1));
            // An index past the end gives an empty string.
            Assert.Equal("", GalleryUtils.PhotoAtIndex(5));
            Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(GalleryUtils.GetPhotoPath("mine")));
            // Removing index 0 deletes its file and moves the other names up one.
            GalleryUtils.RemovePhotoAtIndex(0);
            Assert.False(File.Exists(GalleryUtils.GetPhotoPath("cmphoto_1")));
            Assert.Equal("cmphoto_2", GalleryUtils.PhotoAtIndex(0));
            // With cmphoto_2 and mine left, the next generated name is cmphoto_3.
            Assert.Equal("cmphoto_3", GalleryUtils.GeneratePhotoName());
            // RemoveAllPhoto empties the list and deletes the files, named ones included.
            GalleryUtils.RemoveAllPhoto();
            Assert.Equal(0, GalleryUtils.PhotoCount());
            Assert.False(File.Exists(GalleryUtils.GetPhotoPath("mine")));
        }
    }
}
