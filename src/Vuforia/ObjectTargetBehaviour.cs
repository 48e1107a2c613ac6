using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the object target feature
	/// </summary>
	public class ObjectTargetBehaviour : ObjectTargetAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all behaviour is inherited from ObjectTargetAbstractBehaviour.
		/// </summary>
		public ObjectTargetBehaviour() {
		}
	}
}
