/*
 * Holds process-wide static state shared across scenes: recognition mode, language, camera
 * direction, scene handoff names, UI flags and the counters the tracking handler uses to limit
 * scanning by unregistered users. Reset restores most of these to defaults and also clears
 * MsgBox.IsInstance, so a new dialog can be created afterwards.
 */
using UnityEngine;
using System;
using Vuforia;
namespace BrileVel.Configuration
{
    public class Current
    {
        /// <summary>
        /// When true, finding the same card again animates the follow camera back to 3D instead of
        /// rebuilding the model (see TrackableEventHandler_WithOFFCard).
        /// </summary>
        public static bool OpenOffCardMode = true ;
        public static bool MultiLanguage = true;
        public static bool IsUpdateTiped = false;
        //行进是否自动播放语言
        public static bool AutoVoice = false;

        //进入场景默认语言，"eng" ? "cn", 默认cn
        public static string Language = "cn";
        //图片识别卡片的用途，卡片的模式
        public static int ImageTargetNum = -1;
        //进入场景摄像头的前后模式
        public static CameraDevice.CameraDirection CameraDirection = CameraDevice.CameraDirection.CAMERA_BACK;
        // 即将跳转的场景名称
        public static string GoingSceneName = String.Empty;
        // Scene name needed to be loaded
        public static string LoadingSceneName = "Loading";
        //最新版本App更新下载的链接地址
        public static string AppLatestDownLink;
        //最新版本App的版本号
        public static string AppLatestVersion;
        //信息展开模式是否已经开启
        public static bool IsInfoShowed = false;
        //语音播放模式是否已经开启
        public static bool IsVoicePlayed = false;
        //是否正在拍摄照片
        public static bool IsTakingPhoto = false;
        
        //目前识别卡片的识别状态
        public static TargetTrackerType TrackerType;

        //不同的识别卡片，模型的变换的父类对象，用于模型的缩放和旋转
        public static UnityEngine.GameObject TrackerObject;

        //上升模式
        public static bool EffectRiseFromCard = false ;

        //闪光灯
        public static bool FlashOn = false;

        //扫描认证
        public static int shotTipsShowCount = 0;
        public static string ModelsTipsShowCountName = string.Empty;
        public static string ModelsTipsShowCountNameTwo = string.Empty;
        /// <summary>
        /// Incremented on each OnTrackingFound; only the values 1 and 2 record a card name into the
        /// two fields above, and those cards stay scannable for unregistered users.
        /// </summary>
        public static int ModelsTipsShowCount = 0;

        //重置
        public static void Reset()
        {
            // IsUpdateTiped, GoingSceneName, LoadingSceneName and the latest-version fields are
            // not touched by Reset.
            OpenOffCardMode = true;
            MultiLanguage = true;
            AutoVoice = false;
            ImageTargetNum = -1;
            Language = "cn";
            IsInfoShowed = false;
            IsVoicePlayed = false;
            IsTakingPhoto = false;
            TrackerType = TargetTrackerType.Nothing;
            TrackerObject = null;
            EffectRiseFromCard = false;
            FlashOn = false;
            CameraDirection = CameraDevice.CameraDirection.CAMERA_BACK;
            // Clearing this flag lets MsgBox.ShowMsg instantiate a fresh dialog even if an earlier
            // one was never closed.
            MsgBox.IsInstance = false;
            shotTipsShowCount = 0;
            ModelsTipsShowCount = 0;
            ModelsTipsShowCountName = string.Empty;
            ModelsTipsShowCountNameTwo = string.Empty;
        }
    }
}
