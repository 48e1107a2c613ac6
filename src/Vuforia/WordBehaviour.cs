using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the text reco feature
	/// </summary>
	public class WordBehaviour : WordAbstractBehaviour
	{
		/// <summary>
		/// Adds nothing; all word behaviour comes from WordAbstractBehaviour.
		/// </summary>
		public WordBehaviour() {
		}
	}
}
