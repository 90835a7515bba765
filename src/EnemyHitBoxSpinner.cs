/*
 * Makes the spinner 1.5 times faster on each hit, so two hits give 2.25 times the speed it started
 * with.
 */
using UnityEngine;

public class EnemyHitBoxSpinner : EnemyHitAction
{

	public BBSpinner spinner;

	public override void enemyWasHit (float damage)
	{
		spinner.speed *= 1.5f;
	}
}
