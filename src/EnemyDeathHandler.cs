using UnityEngine;

/// <summary>
/// Base hook for an enemy's death. It must call the callback in the end, which pools the enemy;
/// by default it runs the default death and calls back 3 seconds later.
/// </summary>
public class EnemyDeathHandler : MonoBehaviour
{
	public virtual void handleDeath (EnemyController enemy, System.Action callback)
	{
		enemy.defaultDeath ();
		AnimationHelper.playAfterDelay (this, 3.0f, () => {
			if (callback != null)
				callback ();
		});
	}
}
