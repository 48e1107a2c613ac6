// Stand-in for the engine side of the Vuforia SDK: the abstract behaviours that src/Vuforia
// derives from, trackables and their events, the camera device, the runtime utilities, the
// Unity players and the component factory, plus the SDK scripts src/ uses but does not hold.
// There is no camera: the host tells a trackable when the card is seen or lost.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }
        public string mTrackableName = string.Empty;
        private Status status = Status.UNKNOWN;
        private List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName { get { return mTrackableName; } }
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

        // the host's call when the camera finds or loses this target
        public void OnTrackerUpdate(Status newStatus)
        {
            if (!enabled || newStatus == status) return;
            Status previous = status;
            status = newStatus;
            foreach (var handler in handlers.ToArray()) handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class ImageTargetAbstractBehaviour : TrackableBehaviour { }
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour { }
    public class WireframeBehaviour : MonoBehaviour { }

    public interface IUnityPlayer { }
    public class NullUnityPlayer : IUnityPlayer { }
    public class AndroidUnityPlayer : IUnityPlayer { }
    public class IOSUnityPlayer : IUnityPlayer { }
    public class PlayModeUnityPlayer : IUnityPlayer { }

    public class QCARAbstractBehaviour : MonoBehaviour
    {
        public IUnityPlayer UnityPlayer { get; private set; }
        public void SetUnityPlayerImplementation(IUnityPlayer implementation) { UnityPlayer = implementation; }
        // starts the camera, and stops it with the scene
        private void Start()
        {
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
            CameraDevice.Instance.Start();
        }
        private void OnDestroy()
        {
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
        }
    }

    public class MaskOutAbstractBehaviour : MonoBehaviour
    {
        public Material maskMaterial;
    }
    public class TurnOffAbstractBehaviour : MonoBehaviour { }
    public class KeepAliveAbstractBehaviour : MonoBehaviour { }
    public class MarkerAbstractBehaviour : TrackableBehaviour { }
    public class MultiTargetAbstractBehaviour : TrackableBehaviour { }
    public class ObjectTargetAbstractBehaviour : TrackableBehaviour { }
    public class PropAbstractBehaviour : TrackableBehaviour { }
    public class SurfaceAbstractBehaviour : TrackableBehaviour { }
    public class WordAbstractBehaviour : TrackableBehaviour { }
    public class ReconstructionAbstractBehaviour : MonoBehaviour { }
    public class ReconstructionFromTargetAbstractBehaviour : MonoBehaviour { }
    public class SmartTerrainTrackerAbstractBehaviour : MonoBehaviour { }
    public class TextRecoAbstractBehaviour : MonoBehaviour { }
    public class UserDefinedTargetBuildingAbstractBehaviour : MonoBehaviour { }
    public class VideoBackgroundAbstractBehaviour : MonoBehaviour { }
    public class VideoTextureRendererAbstractBehaviour : MonoBehaviour { }
    public class VirtualButtonAbstractBehaviour : MonoBehaviour { }
    public class WebCamAbstractBehaviour : MonoBehaviour { }

    public static class QCARRuntimeUtilities
    {
        public static bool IsQCAREnabled() { return true; }
        public static bool IsPlayMode()
        {
            var p = Application.platform;
            return p == RuntimePlatform.OSXEditor || p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.LinuxEditor;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class FactorySetter : Attribute { }

    public interface IBehaviourComponentFactory { }

    public class BehaviourComponentFactory
    {
        public static IBehaviourComponentFactory Instance { get; set; }
    }

    public class VuforiaBehaviourComponentFactory : IBehaviourComponentFactory { }

    // the phone's camera: its state is readable by the host
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public static CameraDevice Instance { get; internal set; } = new CameraDevice();

        // a phone without a front camera refuses to start one
        public bool HasFrontCamera = true;
        public bool Initialised { get; private set; }
        public bool Running { get; private set; }
        public bool TorchOn { get; private set; }
        public CameraDirection Direction { get; private set; }
        public FocusMode Focus { get; private set; }

        public bool Init(CameraDirection direction)
        {
            if (Initialised || (direction == CameraDirection.CAMERA_FRONT && !HasFrontCamera)) return false;
            Initialised = true;
            Direction = direction == CameraDirection.CAMERA_DEFAULT ? CameraDirection.CAMERA_BACK : direction;
            return true;
        }
        public bool Deinit()
        {
            if (!Initialised) return false;
            Stop();
            Initialised = false;
            return true;
        }
        public bool Start()
        {
            if (!Initialised) return false;
            Running = true;
            return true;
        }
        public bool Stop()
        {
            Running = false;
            TorchOn = false;
            return true;
        }
        public bool SetFocusMode(FocusMode mode)
        {
            // Every mode is accepted, where Vuforia returns false for a mode the device does not
            // support.
            Focus = mode;
            return true;
        }
        public bool SetFlashTorchMode(bool on)
        {
            if (!Running || Direction == CameraDirection.CAMERA_FRONT) return false;
            TorchOn = on;
            return true;
        }
    }
}
