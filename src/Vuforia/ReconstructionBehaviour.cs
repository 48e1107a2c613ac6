using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the reconstruction feature
	/// </summary>
	public class ReconstructionBehaviour : ReconstructionAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all behaviour is inherited from ReconstructionAbstractBehaviour.
		/// </summary>
		public ReconstructionBehaviour() {
		}
	}
}
