using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the keep alive feature
	/// </summary>
	[RequireComponent(typeof (QCARBehaviour))]
	public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all keep-alive behaviour comes from KeepAliveAbstractBehaviour.
		/// </summary>
		public KeepAliveBehaviour() {
		}
	}
}
