/*
 * Turns an enemy's geometry about its local z axis by rotateAmount every interval seconds and
 * shows one random face object after each turn. On death it fires each gun once. A reset stops any
 * running rotation, picks a face and starts a new rotation coroutine, and death stops that
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class TetronimoController : MonoBehaviour 
{
	public Transform geometry;
	public Transform[] faceObjects;
	public AutoGun[] guns;

	public float rotateAmount = 90;
	public float interval = 1;

	public bool randomStartDelay = true;

	public void enemyDidReset ()
	{
		StopAllCoroutines ();

		placeFace ();
		StartCoroutine (rotateMe ());
	}

	public void enemyDidDie ()
	{
		for (int i = 0; i < guns.Length; i++) {
			guns[i].shootBullet();
		}

		StopAllCoroutines ();
	}

	public void placeFace ()
	{
		for (int i = 0; i < faceObjects.Length; i++) {
			faceObjects[i].gameObject.SetActive(false);
		}

		int randomFaceObjectIndex = Random.Range (0, faceObjects.Length);

		faceObjects [randomFaceObjectIndex].gameObject.SetActive (true);

		Vector3 euler = faceObjects [randomFaceObjectIndex].eulerAngles;

		// Zeroing the world z angle keeps the shown face upright however far the geometry has
		// turned.
		euler.z = 0;

		faceObjects [randomFaceObjectIndex].eulerAngles = euler;
	}

	IEnumerator rotateMe ()
	{
		if (randomStartDelay)
		{
			yield return new WaitForSeconds (Random.value);
		}

		if (Random.value > 0.5f)
		{
			// The field itself is negated, so on each reset there is an even chance of reversing
			// whatever direction the last run ended with.
			rotateAmount *= -1.0f;
		}

		while (true)
		{
			this.rotate(rotateAmount);

			yield return new WaitForSeconds (interval);
		}
	}

	public void rotate (float amount)
	{
		geometry.Rotate (0, 0, rotateAmount, Space.Self);

		// Outside play mode every face is straightened instead of one random face being shown.
		if (Application.isPlaying) {
			placeFace ();
		} else {
			for (int i = 0; i < faceObjects.Length; i++) 
			{
				Vector3 euler = faceObjects [i].eulerAngles;
				
				euler.z = 0;
				
				faceObjects [i].eulerAngles = euler;
			}
		}
	}
}
