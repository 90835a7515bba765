/*
 * Pooled terrain feature whose pool key is the same fixed string for every instance.
 */
using UnityEngine;


public class TerrainFeature : MonoBehaviourThatPools
{
	public Transform geometry;

	public override string poolKey()
	{
		return "killonpooling";
	}
}
