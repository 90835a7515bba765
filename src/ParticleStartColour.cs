/*
 * Sets a particle system's start colour once, at Start, to a random array entry. If none is
 * assigned, it uses the system on the same object. A missing or empty array leaves the colour
 * unchanged.
 */
using UnityEngine;

public class ParticleStartColour : MonoBehaviour
{

	public Color[] particleSprayColour;		//used for fireworks and smokescreen 
	public ParticleSystem sprayParticle;

	void Start()
	{
		if ( sprayParticle == null)
		{
			sprayParticle = GetComponent< ParticleSystem>();
		}
		
		if ( sprayParticle == null)
		{
			return;
		}

		if (particleSprayColour != null && particleSprayColour.Length > 0)
		{
			var main = sprayParticle.main;
			main.startColor = particleSprayColour[Random.Range(0,particleSprayColour.Length)];
		}
	}
}
