/*
 * Gives a particle system a random start colour at Start and again on each touch up, and plays or
 * stops it on touch down and touch up from ship mounts. Random.Range with ints excludes the upper
 * bound, so three colours give index 0, 1 or 2.
 */
using UnityEngine;
using Ellavex;

public class ParticleSprayCan : MonoBehaviour
{

	public Color[] particleSprayColour;		//used for fireworks and smokescreen 

	public ParticleSystem sprayParticle;

	private void Start()
	{
		if (sprayParticle == null)
		{
			sprayParticle = GetComponent<ParticleSystem>();
		}

		if (sprayParticle == null)
		{
			return;
		}

		if (particleSprayColour != null && particleSprayColour.Length > 0)
		{
			var main = sprayParticle.main;
			main.startColor = particleSprayColour[Random.Range(0, particleSprayColour.Length)];
			MDebug.Log("SPRAY COLOUR: " + main.startColor);
		}
	}

	//called from ship hardpoints (inherited from mounts)
	public void shipMountDidTouchUp()
	{
		// The colour is picked after stopping so that the next touch down sprays a new colour.
		// Particles already emitted keep their start colour.
		sprayParticle.Stop();
		if (particleSprayColour != null && particleSprayColour.Length > 0)
		{
			var main = sprayParticle.main;
			main.startColor = particleSprayColour[Random.Range(0, particleSprayColour.Length)];
			MDebug.Log("SPRAY COLOUR: " + main.startColor);
		}
	}

	//called from ship hardpoints (inherited from mounts)
	public void shipMountDidTouchDown()
	{
		sprayParticle.Play();
	}
}
