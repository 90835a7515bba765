/*
 * Two seconds after Start, spawns three copies of the plane prefab at this object's local
 * position: one at its current rotation and two rolled zRotAdjust degrees either side around z. It
 * turns its own transform to each angle, copies the world rotation, and finally restores its
 * original z angle.
 */
using UnityEngine;

public class FormationController : MonoBehaviour
{
	public GameObject planePrefab;
	public float zRotAdjust = 10;
	
	public void Start()
	{
		Invoke("spawnFormation", 2f);
	}
	
	void spawnFormation()
	{
		Vector3 tempRot = transform.localEulerAngles;
		float theZRot = tempRot.z;
		
		//center
		transform.localEulerAngles = tempRot;
		GameObject plane0 = (GameObject)GameObject.Instantiate(planePrefab);
		plane0.transform.rotation = transform.rotation;
		plane0.transform.localPosition = transform.localPosition;
		
		//left
		tempRot.z = theZRot - zRotAdjust;
		transform.localEulerAngles = tempRot;
		GameObject plane1 = (GameObject)GameObject.Instantiate(planePrefab);
		plane1.transform.rotation = transform.rotation;
		plane1.transform.localPosition = transform.localPosition;
		
		//right
		tempRot.z = theZRot + zRotAdjust;
		transform.localEulerAngles = tempRot;
		GameObject plane2 = (GameObject)GameObject.Instantiate(planePrefab);
		plane2.transform.rotation = transform.rotation;
		plane2.transform.localPosition = transform.localPosition;	
		tempRot.z = theZRot;
		transform.localEulerAngles = tempRot;
	}
}
