/*
 * Gives a bullet hit points against other bullets. Each non-exploded Bullet entering its trigger
 * explodes and costs one point. When points reach zero, this object's own Bullet explodes against
 * the last one, and its collider stays disabled until reset.
 */
using UnityEngine;

public class BulletDestructor : MonoBehaviour
{
	public int hitPoints = 1;
	private Bullet myBullet;
	private int currentHP;
	private Collider theCollider;

	public void Start ()
	{
		currentHP = hitPoints;
	}

	public void OnTriggerEnter (Collider other)
	{
		Bullet component = other.gameObject.GetComponent<Bullet>();
		if (component == null) {
			return;
		}
		if (component.isExploded) {
			return;
		}
		// With hitPoints 3, the first two incoming bullets are destroyed, and the third also
		// destroys this one.
		currentHP--;
		component.explode (gameObject);
		if (currentHP > 0) {
			return;
		}
		if (myBullet == null) {
			myBullet = GetComponent<Bullet>();
		}
		myBullet.explode (component.gameObject);
		if (theCollider == null) {
			theCollider = GetComponent (typeof(Collider)) as Collider;
		}
		theCollider.enabled = false;
	}

	public void reset ()
	{
		currentHP = hitPoints;
		if (theCollider == null) {
			theCollider = GetComponent (typeof(Collider)) as Collider;
		}
		theCollider.enabled = true;
	}
}
