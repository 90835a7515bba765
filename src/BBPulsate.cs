using UnityEngine;

/// <summary>
/// Pulses its scale around the starting scale; reset starts the pulse again from rest.
/// </summary>
public class BBPulsate : SecondaryMovement
{
	public float pulseAmount = 0.1f;
	public float pulseSpeed = 4f;

	private Vector3 restScale;
	private float pulseTime;

	void Awake ()
	{
		restScale = transform.localScale;
	}

	public void reset ()
	{
		pulseTime = 0f;
		transform.localScale = restScale;
	}

	protected override void updateMovement ()
	{
		pulseTime += Time.deltaTime * pulseSpeed;
		transform.localScale = restScale * (1f + Mathf.Sin (pulseTime) * pulseAmount);
	}

	protected override void resetMovement ()
	{
		reset ();
	}
}
