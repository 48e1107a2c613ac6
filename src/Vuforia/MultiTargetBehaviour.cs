using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the multi-target feature
	/// </summary>
	public class MultiTargetBehaviour : MultiTargetAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all behaviour is inherited from MultiTargetAbstractBehaviour.
		/// </summary>
		public MultiTargetBehaviour() {
		}
	}
}
