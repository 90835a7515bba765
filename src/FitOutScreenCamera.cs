/*
 * Slews this camera over 1.5 seconds between its starting pose and the pose of mainCameraTransform
 * using AnimationHelper.lerpMe. The camera is enabled for the fit-out view and disabled once it
 * reaches the play pose. inFitoutPosition makes a request for the current target a no-op, and
 * starting a new slew stops the running one.
 */
using UnityEngine;

public class FitOutScreenCamera : MonoBehaviour {

	public Transform mainCameraTransform;
	Vector3 startPosition;
	Quaternion startRotation;

	public bool inFitoutPosition;

	void Awake() {
		startPosition = transform.position;
		startRotation = transform.rotation;

		inFitoutPosition = true;
		GetComponent<Camera>().enabled = true;

	}

	public void slewToFitOutPosition() {
		if(inFitoutPosition) {
			return;
		}

		// After the state check, so a call for the current target leaves its running slew going.
		StopAllCoroutines();
		GetComponent<Camera>().enabled = true;
		inFitoutPosition = true;
		AnimationHelper.lerpMe(this, 1.5f, slewToFit);
	}

	void slewToFit(float lerpValue) {
		// Interpolates from the current pose, so a return begins wherever the camera is at that
		// moment.
		transform.position = Vector3.Lerp(transform.position, startPosition, lerpValue);
		transform.rotation = Quaternion.Slerp(transform.rotation, startRotation, lerpValue);
	}

	public void slewToPlayPosition() {
		if(!inFitoutPosition) {
			return;
		}

		StopAllCoroutines();
		inFitoutPosition = false;
		AnimationHelper.lerpMe(this, 1.5f, slewToPlay, finishGoingToMain);
	}

	/// <summary>
	/// Passed to lerpMe as the completion callback for the play slew.
	/// </summary>
	void finishGoingToMain() {
		GetComponent<Camera>().enabled = false;
	}

	void slewToPlay(float lerpValue) {
		// Interpolates from the fixed start pose toward mainCameraTransform's pose, which is read
		// again at every step.
		transform.position = Vector3.Lerp(startPosition, mainCameraTransform.position, lerpValue);
		transform.rotation = Quaternion.Slerp(startRotation, mainCameraTransform.rotation, lerpValue);
	}
	
}
