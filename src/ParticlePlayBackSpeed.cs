/*
 * At start, sets simulationSpeed to playBackSpeed on every active ParticleSystem found on this
 * object and its children.
 */
using UnityEngine;

public class ParticlePlayBackSpeed : MonoBehaviour 
{		
	public float playBackSpeed;
	private ParticleSystem[] childParticleSystems;

	void Start () 
	{
		childParticleSystems = transform.GetComponentsInChildren<ParticleSystem> ();

		foreach (ParticleSystem child in childParticleSystems)
		{
			ParticleSystem.MainModule main = child.main;
			main.simulationSpeed = playBackSpeed;
		}
	}
}
