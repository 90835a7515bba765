/*
 * Keeps this object midway between two transforms and stretches its x scale to 0.6 times their
 * distance. The y and z scale come from the world scale read on the first update.
 */
using UnityEngine;

public class TransformStretchbetweener : MonoBehaviour 
{
	public Transform followTransformA;
	public Transform followTransformB;

	private Vector3 cachedScale = Vector3.one;
	private bool firstRun = true;

	private Vector3 s = Vector3.one;

	public void OnDrawGizmos()
	{
		Update ();
	}
	
	void Update ()
	{
		if (firstRun) {
			cachedScale = this.transform.lossyScale;
			firstRun = false;
		}


		if (followTransformA != null && followTransformB != null)
		{
			// For example, points 5 apart give an x scale of 3.
			s.x = Vector3.Distance(followTransformA.position, followTransformB.position) * 0.6f;
			s.y = cachedScale.y;
			s.z = cachedScale.z;

			this.transform.position = Vector3.Lerp(followTransformA.position, followTransformB.position, 0.5f);

			this.transform.localScale = s;
		}
	}

}
