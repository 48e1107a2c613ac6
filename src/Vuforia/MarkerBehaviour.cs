using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the marker feature
	/// </summary>
	public class MarkerBehaviour : MarkerAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all marker behaviour comes from MarkerAbstractBehaviour.
		/// </summary>
		public MarkerBehaviour() {
		}
	}
}
