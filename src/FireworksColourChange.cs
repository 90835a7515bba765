/*
 * Picks a random colour from particleSprayColour and sets it as the start colour of both a trail
 * and an explosion particle system. Either system falls back to this object's own ParticleSystem
 * when unassigned. On touch up the trail stops and a fresh colour is picked for both systems; on
 * touch down the trail plays again.
 */
using UnityEngine;

public class FireworksColourChange : MonoBehaviour 
{
	public Color[] particleSprayColour;
	private Color colorToUse;
	public ParticleSystem fireworkTrail;
	public ParticleSystem fireworkExplosion;

	// Use this for initialization
	void Start () 
	{
		if(fireworkTrail==null)
		fireworkTrail = GetComponent<ParticleSystem>();

		if (fireworkTrail == null) {
			return;
		}

		if(fireworkExplosion==null)
			fireworkExplosion = GetComponent<ParticleSystem>();

		if(fireworkExplosion==null)
			return;

		if(particleSprayColour != null && particleSprayColour.Length > 0)
		{
			colorToUse = particleSprayColour[Random.Range(0,particleSprayColour.Length)];
			ParticleSystem.MainModule trailMain = fireworkTrail.main;
			trailMain.startColor = colorToUse;
			ParticleSystem.MainModule explosionMain = fireworkExplosion.main;
			explosionMain.startColor = colorToUse;
		}

	}

	public void shipMountDidTouchUp ()
	{
		fireworkTrail.Stop ();
		colorToUse = particleSprayColour[Random.Range(0,particleSprayColour.Length)];
		ParticleSystem.MainModule trailMain = fireworkTrail.main;
		trailMain.startColor = colorToUse;
		ParticleSystem.MainModule explosionMain = fireworkExplosion.main;
		explosionMain.startColor = colorToUse;
	}

	public void shipMountDidTouchDown ()
	{
		fireworkTrail.Play ();
	}
}
