/*
 * On an enemy's death, fires each listed gun once, runs the enemy's default death, and invokes the
 * callback two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootOnDeathHandler : EnemyDeathHandler 
{
	public List<AutoGun> guns = new List<AutoGun>();

	public override void handleDeath (EnemyController enemy, System.Action callback)
	{
		for (int i = 0; i < guns.Count; i++) {
			guns [i].shootOnce ();
		}

		enemy.defaultDeath ();

		AnimationHelper.playAfterDelay (this, 2.0f, () =>
			{
				if(callback != null)
					callback();
			});
	}
}
