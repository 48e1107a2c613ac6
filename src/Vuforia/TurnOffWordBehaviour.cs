using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the turn off component feature.
	/// </summary>
	public class TurnOffWordBehaviour : MonoBehaviour
	{
		public TurnOffWordBehaviour() {
		}

		#region MONOBEHAVIOUR_FUNCTIONS

		void Awake()
		{
			if(QCARRuntimeUtilities.IsQCAREnabled()) {
				// Because the mesh renderer will initialize the texture, we need to destroy the renderer
				// so that there will be no renders.
				// This is necessary because some mesh renderers initialize the texture in the Awake method so we
				// can't disable them in the OnPreRender method.
				MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
				Destroy(meshRenderer);

				// The mesh filter is kept, because child words being instantiated reference the parent's mesh.

				// We need to remove the child text, because child words can be added and enabled at runtime.
				Transform child = transform.FindChild("Text");
				// A word without a Text child is allowed; then only the renderer is removed.
				if (child != null)
				{
					Destroy(child.gameObject);
				}
			}
		}

		#endregion // MONOBEHAVIOUR_FUNCTIONS
	}
}
