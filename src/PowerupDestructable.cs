/*
 * Makes an object explode any Bullet entering its trigger that has not already exploded, unless
 * killed is set.
 */
using UnityEngine;

public class PowerupDestructable : MonoBehaviour
{
    public Material flashMaterial;
    public bool killed = false;


    public void OnTriggerEnter(Collider other){
		if (killed) {
			return;
		}

        var bullet = other.GetComponent<Bullet>();
        if (bullet == null) return;
        if (bullet.isExploded) return;
        
        bullet.explode(gameObject);
	}

}
