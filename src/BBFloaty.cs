/*
 * Awake stores the rest position and a random starting phase, so nearby floaters bob out of step.
 * Each updateMovement moves the phase and sets a sine offset of up to floatHeight, and
 * resetMovement puts the object back at rest.
 */
using UnityEngine;

/// <summary>
/// Bobs up and down around its starting local position.
/// </summary>
public class BBFloaty : SecondaryMovement
{
	public float floatHeight = 0.25f;
	public float floatSpeed = 2f;

	private Vector3 restPosition;
	private float floatTime;

	void Awake ()
	{
		restPosition = transform.localPosition;
		floatTime = Random.Range (0f, 2f * Mathf.PI);
	}

	protected override void updateMovement ()
	{
		floatTime += Time.deltaTime * floatSpeed;
		transform.localPosition = restPosition + Vector3.up * Mathf.Sin (floatTime) * floatHeight;
	}

	protected override void resetMovement ()
	{
		transform.localPosition = restPosition;
	}
}
