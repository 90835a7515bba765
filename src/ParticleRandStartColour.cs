/*
 * Every physics step, each of up to 1000 live particles gets a start colour picked at random from
 * particleColours, so the colour is redrawn each step instead of fixed per particle. A null or
 * empty array leaves the colours unchanged.
 */
using UnityEngine;

public class ParticleRandStartColour : MonoBehaviour
{
	public Color[] particleColours;
	private ParticleSystem myParticleSystem;
	private ParticleSystem.Particle[] particles;

	void Start()
	{
		myParticleSystem = GetComponent<ParticleSystem>();

		particles = new ParticleSystem.Particle[1000];
	}

	void FixedUpdate()
	{
		int count = myParticleSystem.GetParticles(particles);

		for (int i = 0; i < count; i++)
		{
			if(particleColours != null && particleColours.Length > 0)
			{
				particles[i].startColor = particleColours[Random.Range(0,particleColours.Length)];
			}
		}

		myParticleSystem.SetParticles(particles, count);
	}
}
