using UnityEngine;


namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for
	/// the mask out feature.
	/// </summary>
	public class MaskOutBehaviour : MaskOutAbstractBehaviour
	{
		public MaskOutBehaviour() {
		}

		#region MONOBEHAVIOUR_FUNCTIONS

		void Start () 
		{
			if(QCARRuntimeUtilities.IsQCAREnabled()) {
				// note: we do this at runtime because all Renderers can be set to not render by default
				// to avoid flickering before the stencil mask is loaded.
				var materialArray = GetComponent<Renderer>().materials;
				// The materials getter is used only for the slot count; every slot then gets the
				// mask.
				var materialCount = materialArray.Length;
				
				// Single material case
				if (materialCount == 1) 
				{
					// Shared assignment makes every masked renderer use the single maskMaterial
					// asset.
					GetComponent<Renderer>().sharedMaterial = maskMaterial;
				}
				// Materials array case
				else 
				{
					var maskArray = new Material[materialCount];
					for (var i = 0; i < materialCount; i++) 
					{
						maskArray[i] = maskMaterial;
					}
					GetComponent<Renderer>().sharedMaterials = maskArray;
				}
			}		
		}
			
		#endregion // MONOBEHAVIOUR_FUNCTIONS
	}
}
