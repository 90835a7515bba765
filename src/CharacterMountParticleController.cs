/*
 * Plays or stops a set of character particle systems and an optional dazzle system, depending on
 * whether any transform up the parent chain has a PlayerController. Every enable plays everything
 * again. When a PlayerController is found, the dazzle system is then stopped, and with
 * turnOffInFitout the character particles are stopped too. activateSecondaryMovement lets outside
 * code either stop all the particles or reapply the enable rules.
 */
using UnityEngine;

public class CharacterMountParticleController : MonoBehaviour
{
	public ParticleSystem[] characterParticles;
	/// <summary>
	/// Only read for ship mounts, where it stops the character particles right after reactivate has
	/// started them.
	/// </summary>
	public bool turnOffInFitout;

	public ParticleSystem dazzleParticles;

	private bool isShipMount;

	void Start ()
	{
		// isShipMount is set in Start, after OnEnable has already called reactivate once, so the
		// first activation treats it as false and is applied again here once it is known.
		figureOutWhereIAm ();
		if (isShipMount) {
			reactivate ();
		}
	}

	public void activateSecondaryMovement (bool shouldBeActive)
	{
		if (shouldBeActive) {
			reactivate ();
		} else {
			for (int i = 0; i < characterParticles.Length; i++) {
				characterParticles [i].Stop (true);
			}

			if (dazzleParticles != null) {
				dazzleParticles.Stop ();
			}
		}
	}

	void OnEnable ()
	{
		reactivate ();
	}

	private void reactivate ()
	{
		playParticles ();
		
		if (isShipMount) {
			if (dazzleParticles != null) {
				dazzleParticles.Stop ();
			}
			
			if (turnOffInFitout) {
				stopParticles ();	
			}
		}
	}
	
	/// <summary>
	/// Walks up the parents until one has a PlayerController. If none has one, the particles are
	/// played, which repeats what OnEnable already did.
	/// </summary>
	private void figureOutWhereIAm ()
	{
		Transform currentParent = transform.parent;
		
		while (currentParent != null)
		{
			PlayerController playerController = currentParent.GetComponent<PlayerController> ();
			
			if (playerController != null) {
				isShipMount = true;
				return;
			}
			
			currentParent = currentParent.parent;
		}
		
		playParticles ();
	}
	
	private void playParticles ()
	{
		for (int i = 0; i < characterParticles.Length; i++) {
			characterParticles [i].Play (true);
		}
		
		if (dazzleParticles != null) {
			dazzleParticles.Play ();
		}
	}
	
	private void stopParticles ()
	{
		for (int i = 0; i < characterParticles.Length; i++) {
			characterParticles [i].Stop (true);
		}
	}
}
