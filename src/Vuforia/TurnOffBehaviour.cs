using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the turn off component feature.
	/// </summary>
	public class TurnOffBehaviour : TurnOffAbstractBehaviour
	{
		public TurnOffBehaviour() {
		}
	
		#region MONOBEHAVIOUR_FUNCTIONS
	
		void Awake()
		{
			// When QCAR is not enabled, the renderer and mesh filter are left in place.
			if (QCARRuntimeUtilities.IsQCAREnabled())
			{
		        // Because the mesh renderer will initialize the texture, we need to destroy both the renderer
		        // and the mesh filter so that there will be no renders and no memory overhead from the mesh.
		        // This is necessary because some mesh renderers initialize the texture in the Awake method so we
		        // can't disable them in the OnPreRender method.
		        MeshRenderer meshRenderer = GetComponent<MeshRenderer> ();
		        // Destroy takes effect at the end of the frame, not immediately.
		        Destroy(meshRenderer);
		        MeshFilter meshFilter = GetComponent<MeshFilter> ();
		        Destroy(meshFilter);
		    }	
		}
		
	    #endregion // MONOBEHAVIOUR_FUNCTIONS
	}
}
