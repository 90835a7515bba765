/*
 * Drives one ship model's engine loop, thrust particles, materials and hangar offset. Awake
 * records the model's starting local position, and moveToFitout always places the model relative
 * to that position.
 */
using UnityEngine;

/// <summary>
/// One ship model under the player: its engine sound, its materials, its thrust while firing and
/// its pose in the hangar.
/// </summary>
public class ShipMount : MonoBehaviour
{
	public SoundEventType engineSound = SoundEventType.defaultEngineLoop;
	public ParticleSystem thrustParticles;
	public Vector3 fitoutOffset;
	public AudioSourceController sourceController;

	/// <summary>
	/// Captured in Awake, so that repeated fitout moves don't add up their offsets.
	/// </summary>
	private Vector3 homePosition;

	void Awake ()
	{
		homePosition = transform.localPosition;
	}

	/// <summary>
	/// Stops any running loop first, so each mount plays at most one engine source that it started
	/// itself.
	/// </summary>
	public void startShipEngine ()
	{
		stopShipEngine ();
		sourceController = SoundController.playSoundEvent (engineSound);
	}

	public void stopShipEngine ()
	{
		if (sourceController != null) {
			sourceController.stopSource ();
		}
		sourceController = null;
	}

	/// <summary>
	/// Includes inactive children, and all of them share the one material.
	/// </summary>
	public void setMeshMaterial (Material theMaterial)
	{
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer> (true);
		for (int i = 0; i < renderers.Length; i++) {
			renderers [i].sharedMaterial = theMaterial;
		}
	}

	public void touchDown ()
	{
		if (thrustParticles != null) {
			thrustParticles.Play (true);
		}
	}

	public void touchUp ()
	{
		if (thrustParticles != null) {
			thrustParticles.Stop (true);
		}
	}

	public void moveToFitout (bool atFitout)
	{
		transform.localPosition = atFitout ? homePosition + fitoutOffset : homePosition;
	}
}
