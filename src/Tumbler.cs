/*
 * Spins about rotateVector at speed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class Tumbler : MonoBehaviour
{
	public float speed = -10.0F;
	public Vector3 rotateVector = new Vector3(0, 1, 0);

	void Update() 
	{
		transform.Rotate(rotateVector, speed * Time.deltaTime);
    }
}
