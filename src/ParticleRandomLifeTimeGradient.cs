/*
 * At start, sets the colour-over-lifetime module of this object's ParticleSystem to one gradient
 * picked at random from myGradients.
 */
using UnityEngine;

public class ParticleRandomLifeTimeGradient : MonoBehaviour 
{
	public Gradient[] myGradients;

	void Start ()
	{
		ParticleSystem mySys = transform.GetComponent<ParticleSystem>();

		ParticleSystem.ColorOverLifetimeModule colourMod = mySys.colorOverLifetime;

		int index = Random.Range (0, myGradients.Length);

		colourMod.color = new ParticleSystem.MinMaxGradient(myGradients[index]);
	}
}
