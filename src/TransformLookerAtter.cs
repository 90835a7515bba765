/*
 * Each frame points this object at a target or, with lookAway, at the target's position mirrored
 * through this object, so it faces directly away. With lookAtUpperScreenCenter it fetches
 * FiringTargetController's forward target when none is set.
 */
using UnityEngine;

public class TransformLookerAtter : MonoBehaviour 
{
	public Transform transformToLookAt;
	public bool lookAway;
	public bool lookAtUpperScreenCenter;

	private Vector3 lookAtPosition;

	void Update ()
	{
		if (lookAtUpperScreenCenter && transformToLookAt == null) {
			transformToLookAt = FiringTargetController.instance.forwardTarget;
		}

		if (lookAway) {
			lookAtPosition = this.transform.position + (this.transform.position - transformToLookAt.position);
		} else {
			lookAtPosition = transformToLookAt.position;
		}

		this.transform.LookAt (lookAtPosition);
	}
}
