/*
 * Places this object at fraction lerp between two transforms, at runtime and through OnDrawGizmos
 * in the editor; 0.5 puts it at the midpoint.
 */
using UnityEngine;

public class TransformInbetweener : MonoBehaviour 
{
	public Transform followTransformA;
	public Transform followTransformB;
	public float lerp = 0.5f;

	public void OnDrawGizmos()
	{
		Update ();
	}
	
	void Update ()
	{
		if (followTransformA != null && followTransformB != null)
		{
			this.transform.position = Vector3.Lerp(followTransformA.position, followTransformB.position, lerp);
		}
	}
}
