using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the reconstruction feature
	/// </summary>
	public class ReconstructionFromTargetBehaviour : ReconstructionFromTargetAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all behaviour comes from ReconstructionFromTargetAbstractBehaviour.
		/// </summary>
		public ReconstructionFromTargetBehaviour() {
		}
	}
}
