/*
 * Each frame, moves this object along local z to sit short of whatever the parent Bullet has hit,
 * by their distance minus paddingDistance.
 */
using UnityEngine;

public class updateExplosionPosition : MonoBehaviour {

	Bullet myBullet;
	public float paddingDistance;
	
	void Start () {

		myBullet = this.GetComponentInParent<Bullet>();
	
	}

	void Update () {
	
		workOutMyPosition();

	}

	public void workOutMyPosition()
	{
		//close range - middle = 25 ish?   - far range 75
		
		GameObject hitObject = null;
		if( myBullet != null && myBullet.myHitObject != null)
		{
			hitObject = myBullet.myHitObject;
		}
		
		if( hitObject == null)
		{
			return;
		}
		
		
		if( hitObject != null && myBullet != null)
		{
			// Local positions are compared directly. A distance of 30 with a paddingDistance of 5
			// places this object at z 25 relative to its parent.
			float z = Vector3.Distance( myBullet.transform.localPosition, hitObject.transform.localPosition);
			z = z - paddingDistance;
			this.transform.localPosition = new Vector3( 0,0,z);
		}
	}
}
