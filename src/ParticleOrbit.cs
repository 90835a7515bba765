/*
 * Each frame turns this object part of the way toward orbitTarget's position plus the offsets, and
 * moves it forward orbitSize units per second, so it keeps circling that point rather than landing
 * on it.
 */
using UnityEngine;

public class ParticleOrbit : MonoBehaviour
{
	public Transform orbitTarget;
	public float orbitXoffSet;
	public float orbitYoffSet;
	public float orbitZoffSet;
	public float orbitSize;
	public float orbitSpeed;

	void Update ()
	{
		Vector3 relativePos = orbitTarget.position + new Vector3(orbitXoffSet, orbitYoffSet, orbitZoffSet) - transform.position;
		Quaternion newRot = Quaternion.LookRotation(relativePos);
		Quaternion currentRot = transform.localRotation;
		transform.localRotation= Quaternion.Slerp(currentRot, newRot, orbitSpeed * Time.deltaTime);		
		transform.Translate(0, 0,orbitSize * Time.deltaTime);
		
	}
}
