/*
 * Holds a player reference, a culling bound and horizontal limits for following; the class
 * declares fields only and has no behavior.
 */
using UnityEngine;

public class CameraPlayerFollower : MonoBehaviour {

	[SerializeField]
	Transform playerTarget;
	Transform localTarget;
	public Transform rightRef;
	public Transform rightCullingBound;
	Vector3 destination;
	public float minXPos = -6f;
	public float maxXPos = 6f;
	public float referenceWidth = 10f;
}
