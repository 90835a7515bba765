using UnityEngine;

/// <summary>
/// Pooled object that can switch itself off after a fixed lifetime.
/// </summary>
public class PoolableObject : MonoBehaviourThatPools 
{
	public float timeToLive = -1f;
	public override void OnExitPool(MonoBehaviourObjectPool pool)
	{
		//if we do not set a time to live, we assume that the pooled object manages its own state 
		if(timeToLive > 0f)
		{
			// With a positive timeToLive the object deactivates itself once that many seconds
			// pass.
			AnimationHelper.playAfterDelay(this, timeToLive, () => 
			{
				gameObject.SetActive(false);
			});
		}
	}
}
