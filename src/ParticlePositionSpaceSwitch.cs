/*
 * Each late update reads up to 1000 live particles, moves some of their positions from this
 * object's local space into world space, and writes them back.
 */
using UnityEngine;

public class ParticlePositionSpaceSwitch : MonoBehaviour
{
	private ParticleSystem m_particleSystem;
	private ParticleSystem.Particle[] particles;

	void Start()
	{
		m_particleSystem = GetComponent<ParticleSystem>();

		particles = new ParticleSystem.Particle[1000];
	}

	void LateUpdate()
	{
		int count = m_particleSystem.GetParticles(particles);

		for (int i = 0; i < count; i++)
		{
			float timer = 0;

			timer += Time.deltaTime;

			// timer is reset on every iteration, so it equals deltaTime here. With deltaTime 0.02,
			// only particles with 0.04 seconds or less remaining are converted.
			if (timer >= particles[i].remainingLifetime / 2)
			{
				particles[i].position = transform.TransformPoint(particles[i].position);
				timer = 0;
			}
		}

		m_particleSystem.SetParticles(particles, count);
	}
}
