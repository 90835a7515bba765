/*
 * Makes a zone-jumping enemy fade out while travelling and fade back in on reaching its zone, by
 * lerping the alpha of every frame of swapper. Collision override is turned off when a fade-out
 * starts and on when a fade-in ends. Each fade-out also schedules a fade-in six seconds after it
 * finishes. Every fade first stops all coroutines, so starting a new fade cancels any pending one.
 */
using UnityEngine;

public class MovementZoneJumperHalloween : MovementZoneJumper
{
	public ModelSwapAnimation swapper;

	public EnemyController enemyController;

	public float duration = 1;

	/// <summary>
	/// Both alphas default to 1, so the fades change nothing visible until they are set
	/// differently.
	/// </summary>
	public float fadedAlpha = 1;
	public float unfadedAlpha = 1;

	public override void restart ()
	{
		base.restart ();

		if (enemyController == null)
			enemyController = GetComponent<EnemyController> ();
		
		fadeOut ();
	}

	void Start ()
	{
		if (enemyController == null)
			enemyController = GetComponent<EnemyController> ();
		
		fadeOut ();
	}

	void fadeOut()
	{
		StopAllCoroutines ();

		enemyController.forceCollisionOverride (false);

		AnimationHelper.lerpMe (this, duration,
			fadeOutAction, () =>
			{
				AnimationHelper.playAfterDelay(this, 6.0f, () =>
					{
						fadeIn();
					});
			});
	}

	void fadeIn ()
	{
		StopAllCoroutines ();

		AnimationHelper.lerpMe (this, duration,
			(float lerpValue)=>
			{
				swapper.setAlphaOnAllFrames(Mathf.Lerp(fadedAlpha, unfadedAlpha, lerpValue));
			},
			()=>
			{
				enemyController.forceCollisionOverride(true);
			}
		);
	}

	void fadeOutAction (float lerpValue)
	{
		swapper.setAlphaOnAllFrames (Mathf.Lerp (unfadedAlpha, fadedAlpha, lerpValue));
	}

	public override void didEnterZoneProximity ()
	{
		base.didEnterZoneProximity ();

		fadeIn ();
	}

	public override void didExitZoneProximity ()
	{
		base.didExitZoneProximity ();

		fadeOut ();
	}
}
