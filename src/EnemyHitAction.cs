/*
 * Base hook that takeDamage calls on every hit with the damage taken; the base version does
 * nothing.
 */
using UnityEngine;

public class EnemyHitAction : MonoBehaviour
{
	public virtual void enemyWasHit (float damage)
	{
	}
}
