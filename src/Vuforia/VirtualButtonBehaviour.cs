using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the virtual button feature.
	/// </summary>
	public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all virtual button behaviour comes from VirtualButtonAbstractBehaviour.
		/// </summary>
		public VirtualButtonBehaviour() {
		}
	}
}
