/*
 * Eases the current tracker object between an overlay pose and its own local origin.
 * PlayAnimationTo2D and PlayAnimationTo3D take BrileVel.Configuration.Current.TrackerObject and
 * set the direction flags. Update then moves the object part of the remaining way each frame until
 * it is close enough. AugmentationObjectSetNull makes Update clear both flags on the next frame.
 */
using UnityEngine;

public class FollowCameraController : MonoBehaviour {

	public GameObject[] OverlayPosition;
	
	// Object currently being moved
	private GameObject mAugmentationObject = null;
	
	// Moving towards the overlay position
	private bool mDoAnimationTo2D = false;
	// Moving back onto the target
	private bool mDoAnimationTo3D = false;
	// Whether the object is shown at the overlay position
	private bool mIsShowingOverlay = false;

	/// <summary>
	/// Picks the OverlayPosition entry. It is copied from the object's TrackerObjectManager only in
	/// the 2D branch, so the return to 3D reuses the last copied value.
	/// </summary>
	private int cameraFollowObjectIndex = 0;

	void Start () {
	}
	
	void Update () {

		// No object to move: stop both animations
		if (mAugmentationObject == null) 
		{
			mDoAnimationTo2D = false;
			mDoAnimationTo3D = false;
			
			return;
		}
		
		
		// Move towards the overlay position
		if (mDoAnimationTo2D)
		{
			cameraFollowObjectIndex = mAugmentationObject.GetComponent<TrackerObjectManager>().cameraFollowObjectIndex;
			// Each frame covers deltaTime*5 of the remaining gap, about 0.083 at 60 fps. The
			// object slows as it nears the target, so the distance test ends the move rather than
			// exact arrival.
			mAugmentationObject.transform.position = Vector3.Lerp(mAugmentationObject.transform.position, 
				OverlayPosition[cameraFollowObjectIndex].transform.position, 
	                                                 Time.deltaTime * 5.0f);
			mAugmentationObject.transform.rotation = Quaternion.Slerp(mAugmentationObject.transform.rotation,
				OverlayPosition[cameraFollowObjectIndex].transform.rotation,
	                                                 Time.deltaTime * 5.0f);
			
			// Ends once the object is within 1.0 world units of the overlay.
			if ((Vector3.Distance(mAugmentationObject.transform.position, OverlayPosition[cameraFollowObjectIndex].transform.position ) < 1.0f))
			{
				mDoAnimationTo2D = false;
			}
		}

		if (mDoAnimationTo3D)
		{
			// Local zero and identity return the object to its parent's origin, and this branch
			// ends within 0.01 local units.
			mAugmentationObject.transform.localPosition = Vector3.Lerp(mAugmentationObject.transform.localPosition, 
				Vector3.zero,
				Time.deltaTime * 5.0f);
			mAugmentationObject.transform.localRotation = Quaternion.Slerp(mAugmentationObject.transform.localRotation,
				Quaternion.identity,
				Time.deltaTime * 5.0f);
			
			if ((Vector3.Distance(mAugmentationObject.transform.localPosition, Vector3.zero) < 0.01f))
			{
				mDoAnimationTo3D = false;
			}
		}

	}

	public void AugmentationObjectSetNull() {
		mAugmentationObject = null;
	}
	
	// come to 2D
	public void PlayAnimationTo2D()
	{
		mAugmentationObject = BrileVel.Configuration.Current.TrackerObject;
		mDoAnimationTo2D = true;
		mIsShowingOverlay = true;
		
		mDoAnimationTo3D = false;
	}
	
	// come to 3D
	public void PlayAnimationTo3D()
	{
		mAugmentationObject = BrileVel.Configuration.Current.TrackerObject;
		
		mDoAnimationTo2D = false;
		
		if (mIsShowingOverlay)
		{
			mDoAnimationTo3D = true;
			// The return starts from the overlay pose, using the index last read in the 2D branch.
			// If no overlay was shown, no 3D animation starts.
			BrileVel.Configuration.Current.TrackerObject.transform.position = OverlayPosition[cameraFollowObjectIndex].transform.position;
		}
		
		mIsShowingOverlay = false;
	}
}
