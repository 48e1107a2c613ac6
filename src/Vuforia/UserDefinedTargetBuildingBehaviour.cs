using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the user defined target building feature
	/// </summary>
	public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetBuildingAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all behaviour comes from UserDefinedTargetBuildingAbstractBehaviour.
		/// </summary>
		public UserDefinedTargetBuildingBehaviour() {
		}
	}
}
