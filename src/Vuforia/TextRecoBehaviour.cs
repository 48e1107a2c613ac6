using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the text reco feature
	/// </summary>
	public class TextRecoBehaviour : TextRecoAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all text reco behaviour comes from TextRecoAbstractBehaviour.
		/// </summary>
		public TextRecoBehaviour() {
		}
	}
}
