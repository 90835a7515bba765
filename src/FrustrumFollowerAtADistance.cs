/*
 * Places this object where a ray through viewportPosition crosses a plane distance units in front
 * of theCamera. It repositions on Start, on each enable and, outside play mode, on every gizmo
 * pass, as long as the camera's viewport is at least 1% of the screen wide.
 */
using UnityEngine;

public class FrustrumFollowerAtADistance : MonoBehaviour {

	public Camera theCamera;
	public float distance;
	Ray raycastRay;

	public Vector2 viewportPosition = Vector2.one;

	void OnDrawGizmos() {
		if(!Application.isPlaying) {
			if(theCamera == null) {
				return;
			}

			if(theCamera.rect.size.x < 0.01f) {
				return;
			}

			setFrustrumPosition();
		}
	}

	void OnEnable() {
		setFrustrumPosition();
	}

	void Start() {
		setFrustrumPosition();
	}

	void updateFrustrumPosition() {
		AnimationHelper.playOnNextFrame(this, setFrustrumPosition);
	}

	public void setFrustrumPosition() {
		// ViewportToWorldPoint treats z as depth along the camera's view, so these three corners
		// at the same depth define a plane perpendicular to that view.
		Vector3 upperRight = theCamera.ViewportToWorldPoint(new Vector3(1, 0, distance));
		Vector3 upperLeft = theCamera.ViewportToWorldPoint(new Vector3(0, 0, distance));
        Vector3 bottomRight = theCamera.ViewportToWorldPoint(new Vector3(1, 1, distance));

        //Make the plane with the corners
        Plane p = new Plane(upperRight, upperLeft, bottomRight);

		raycastRay = theCamera.ViewportPointToRay(viewportPosition);

		float enter;
		// Raycast returns false when the ray never meets the plane in front of it, and the
		// position is then left unchanged.
		if (p.Raycast(raycastRay, out enter)) {
			transform.position = raycastRay.GetPoint(enter);
		}
	}
}
