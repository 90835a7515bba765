/*
 * Moves this object to where a ray through viewportPosition of playerCamera hits the
 * playerInputMask layers within 1000 units, and hides its mesh at runtime. In the editor it
 * repositions on every gizmo pass. At runtime it repositions one frame after each
 * CameraPositionWasChanged notification. When the ray hits nothing, the object stays where it was.
 */
using UnityEngine;

public class FrustrumFollower : MonoBehaviour {

	public Camera playerCamera;
	public LayerMask playerInputMask;

	Ray raycastRay;
	RaycastHit theHit;

	public Vector2 viewportPosition = Vector2.one;

	void OnDrawGizmos() {
		if(!Application.isPlaying) {
			setFrustrumPosition();
		}
	}

	void Start() {
		NotificationServer.instance.addObserver( gameObject, "CameraPositionWasChanged", updateFrustrumPosition );
		if(GetComponent<MeshRenderer>() != null) {
			GetComponent<MeshRenderer>().enabled = false;
		}
	}

	void updateFrustrumPosition() {
		AnimationHelper.playOnNextFrame(this, setFrustrumPosition);
	}

	public void setFrustrumPosition() {
		if(playerCamera == null) {
			return;
		}

		raycastRay = playerCamera.ViewportPointToRay(viewportPosition);
		if(Physics.Raycast(raycastRay, out theHit, 1000, playerInputMask)) {
			transform.position = theHit.point;
		}
	}
}
