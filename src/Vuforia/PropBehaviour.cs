using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the prop feature
	/// </summary>
	public class PropBehaviour : PropAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all prop behaviour comes from PropAbstractBehaviour.
		/// </summary>
		public PropBehaviour() {
		}
	}
}
