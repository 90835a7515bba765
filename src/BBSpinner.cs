using UnityEngine;

/// <summary>
/// Spins at speed degrees per second around its local up axis.
/// </summary>
public class BBSpinner : SecondaryMovement
{
	public float speed = 90f;

	private Quaternion restRotation;

	void Awake ()
	{
		restRotation = transform.localRotation;
	}

	protected override void updateMovement ()
	{
		transform.Rotate (Vector3.up, speed * Time.deltaTime);
	}

	protected override void resetMovement ()
	{
		transform.localRotation = restRotation;
	}
}
