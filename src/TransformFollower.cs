/*
 * Eases this object toward followTransform plus followOffset every frame, and also while drawing
 * gizmos, so it follows in the editor view.
 */
using UnityEngine;

public class TransformFollower : MonoBehaviour 
{
	public Transform followTransform;
	public Vector3 followOffset;

	public float followSpeed = 1;

	public void OnDrawGizmos()
	{
		Update ();
	}

	void Update ()
	{
		if (followTransform != null)
		{
			Vector3 followPosition = followTransform.position;

			followPosition += followOffset;

			// A larger followSpeed is slower: with deltaTime 0.02 and followSpeed 0.5, 4% of the
			// gap closes per frame.
			this.transform.position = Vector3.Lerp (this.transform.position, followPosition, Time.deltaTime / followSpeed);
		}
	}
}
