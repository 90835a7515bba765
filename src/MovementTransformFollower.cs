/*
 * Eases this object toward followTransform's position plus followOffset, moving a fraction
 * deltaTime/followSpeed of the gap each frame. With followSpeed 0.5 at 60 fps that is about a
 * thirtieth per frame.
 */
using UnityEngine;

public class MovementTransformFollower : Movement {

	public Transform followTransform;
	public Vector3 followOffset;
	public float followSpeed = .5f;


	public override void updateWhileAlive () {
		if (followTransform != null) {
			Vector3 desiredPosition = followTransform.position;
			desiredPosition += followOffset;
			transform.position = Vector3.Lerp(transform.position, desiredPosition,Time.deltaTime/followSpeed);
		}
	}
}
