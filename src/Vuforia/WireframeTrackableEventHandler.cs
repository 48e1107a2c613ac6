/*
 * Shows or hides a tracked target's content as tracking changes. Start registers this handler with
 * the TrackableBehaviour on the same object. OnTrackableStateChanged then enables renderers,
 * colliders and WireframeBehaviour components under this object for DETECTED or TRACKED, and
 * disables them for any other status.
 */
using UnityEngine;

namespace Vuforia {
	public class WireframeTrackableEventHandler : MonoBehaviour,
	ITrackableEventHandler {
		#region PRIVATE_MEMBER_VARIABLES

		private TrackableBehaviour mTrackableBehaviour;

		#endregion //PRIVATE_MEMBER_VARIABLES



		#region MONOBEHAVIOUR_METHODS

		void Start()
		{
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			// Without a TrackableBehaviour on this object nothing is registered, and this
			// component does nothing.
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
		}

		#endregion //MONOBEHAVIOUR_METHODS



		#region PUBLIC_METHODS

		/// <summary>
		/// Implementation of the ITrackableEventHandler function called when the
		/// tracking state changes.
		/// </summary>
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			// previousStatus is ignored, so a repeated status repeats the same toggle and log
			// line.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED)
			{
				OnTrackingFound();
			}
			else
			{
				OnTrackingLost();
			}
		}

		#endregion //PUBLIC_METHODS



		#region PRIVATE_METHODS

		private void OnTrackingFound()
		{
			// Passing true includes inactive children, so their components are switched too and
			// take effect once those objects become active.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			WireframeBehaviour[] wireframeBehaviourComponents = 
				GetComponentsInChildren<WireframeBehaviour>(true);

			// Enable rendering:
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = true;
			}

			// Enable colliders:
			foreach (Collider component in colliderComponents)
			{
				component.enabled = true;
			}

			foreach (WireframeBehaviour component in wireframeBehaviourComponents)
			{
				component.enabled = true;
			}
			
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		}



		/// <summary>
		/// Mirrors OnTrackingFound, disabling the same three kinds of component.
		/// </summary>
		private void OnTrackingLost()
		{
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			WireframeBehaviour[] wireframeBehaviourComponents =
				GetComponentsInChildren<WireframeBehaviour>(true);

			// Disable rendering:
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = false;
			}

			// Disable colliders:
			foreach (Collider component in colliderComponents)
			{
				component.enabled = false;
			}

			foreach (WireframeBehaviour component in wireframeBehaviourComponents)
			{
				component.enabled = false;
			}

			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		}

		#endregion //PRIVATE_METHODS
	}
}
