/*
 * Each frame puts this object at FiringTargetController's forward target plus followOffset,
 * fetching that target when the field is null.
 */
using UnityEngine;

public class TransformFollowBulletTarget : MonoBehaviour 
{
	private Transform followTransform;
	public Vector3 followOffset;

	public float followSpeed = 1;

	void Update ()
	{
		if (followTransform == null)
		{
			followTransform = FiringTargetController.instance.forwardTarget;
		}

		Vector3 followPosition = followTransform.position;

		followPosition += followOffset;

		this.transform.position = followPosition;
	}
}
