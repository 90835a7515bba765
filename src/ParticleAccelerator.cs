using UnityEngine;

/// <summary>
/// Scales every live particle's velocity each fixed step.
/// </summary>
public class ParticleAccelerator : MonoBehaviour
{
	public float ParticleAcceleration;
	private ParticleSystem m_particleSystem;
	private ParticleSystem.Particle[] particles;

	void FixedUpdate()
	{
		int count = 0;

		if (m_particleSystem == null) {
			m_particleSystem = GetComponent<ParticleSystem>();


			ParticleSystem.MainModule main = m_particleSystem.main;
			// The buffer is sized from maxParticles when the system is first looked up.
			particles = new ParticleSystem.Particle[main.maxParticles];
		}
					
		count = m_particleSystem.GetParticles(particles);
		
		for (int i = 0; i < count; i++)
		{
			// This multiplies by one plus acceleration times deltaTime, so a negative acceleration slows
			// particles and a positive one speeds them up.
			particles[i].velocity *= 1f + ParticleAcceleration * Time.deltaTime;
		}
		
		m_particleSystem.SetParticles(particles, count);
	}
}
