using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for the
	/// WebCam feature.
	/// </summary>
	public class WebCamBehaviour : WebCamAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all webcam behaviour comes from WebCamAbstractBehaviour.
		/// </summary>
		public WebCamBehaviour() {
		}
	}
}
