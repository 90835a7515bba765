/*
 * On contact, explode shows an explosion attached to the hit object and kills the owning enemy.
 * cleanUp, invoked after explostionTimeToLive seconds, hides the explosion, moves it back under
 * this object's parent and re-arms the collider.
 */
using UnityEngine;

public class EnemyCollider : MonoBehaviour {

	public int damage;
	public EnemyController myController;
	public GameObject explosion;
	public bool hasExploded = false;
	public float explostionTimeToLive = 0.2f;
	
	public void explode(GameObject hitObject)
	{
		// hasExploded blocks repeat hits until cleanUp runs.
		if(hasExploded)
		{
			return;
		}
		hasExploded = true;
		if(explosion != null)
		{
			explosion.SetActive(true);
		}
		if(explosion != null)
		{
			explosion.transform.parent = hitObject.transform;
		}
		Invoke("cleanUp", explostionTimeToLive);
		myController.die();
	}

	void cleanUp()
	{
		if(explosion != null)
		{
			explosion.SetActive(false);
		}
		if(explosion != null)
		{
			explosion.transform.parent = this.transform.parent;
		}
		hasExploded = false;
	}
}
