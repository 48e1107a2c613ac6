/*
 * Chooses the platform player implementation on Awake, then adds ComponentFactoryStarterBehaviour
 * so the behaviour component factory gets installed.
 */
using UnityEngine;

namespace Vuforia
{
	/// <summary>
	/// This MonoBehaviour implements the Unity event functions for the
	/// QCAR feature.
	/// </summary>
	public class QCARBehaviour : QCARAbstractBehaviour
	{
		public QCARBehaviour() {
		}

		#region MONOBEHAVIOUR_METHODS
	
		protected void Awake()
		{
			// NullUnityPlayer stays in use when the platform is not Android or iOS and play mode
			// is not active.
			IUnityPlayer unityPlayer = new NullUnityPlayer();
			if (Application.platform == RuntimePlatform.Android)
			{
				unityPlayer = new AndroidUnityPlayer();
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				unityPlayer = new IOSUnityPlayer();
			}
			else if (QCARRuntimeUtilities.IsPlayMode())
			{
				unityPlayer = new PlayModeUnityPlayer();
			}
			SetUnityPlayerImplementation(unityPlayer);
			
			gameObject.AddComponent<ComponentFactoryStarterBehaviour>();
		}
		#endregion // MONOBEHAVIOUR_METHODS
	}
}
