using UnityEngine;
using Vuforia;

namespace BrileVel.Utility {
	public class UIOP{

		public static void ReverseArCamera(bool front = true) {
			// Stop and deinitialize camera for restart
			CameraDevice.CameraDirection camDirection = front ? CameraDevice.CameraDirection.CAMERA_FRONT : CameraDevice.CameraDirection.CAMERA_BACK;
			// The camera must be stopped and deinitialized before Init accepts a new direction.
			CameraDevice.Instance.Stop();
			CameraDevice.Instance.Deinit();

			// Reinitialize camera with new direction
			CameraDevice.Instance.Init(camDirection);

			// Restart camera
			CameraDevice.Instance.Start();
			
		}

	}
}
