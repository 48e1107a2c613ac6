using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for the
	/// VideoBackground feature
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class VideoBackgroundBehaviour : VideoBackgroundAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all behaviour comes from VideoBackgroundAbstractBehaviour.
		/// </summary>
		public VideoBackgroundBehaviour() {
		}
	}
}
