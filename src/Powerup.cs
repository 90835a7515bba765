using UnityEngine;

/// <summary>
/// Pooled pickup. The player's trigger applies it once; it then plays its sound and goes back to
/// the pool. It drifts down the play field and is pooled when it leaves the culling bounds.
/// </summary>
public class Powerup : MonoBehaviourThatPools
{
	public SoundEventType pickupSound = SoundEventType.weaponsPickup;
	public float driftSpeed = 2f;

	protected bool oneShot;

	public override void OnExitPool(MonoBehaviourObjectPool thePool)
	{
		reset();
		NotificationServer.instance.addObserver(gameObject, "GameShouldClearNotification", returnSelfToPool);
	}

	public override void OnEnterPool(MonoBehaviourObjectPool thePool)
	{
		StopAllCoroutines();
		NotificationServer.instance.removeObserver(gameObject, "GameShouldClearNotification");
	}

	public virtual void reset()
	{
		oneShot = false;
	}

	public virtual void applyPowerup(PlayerController player)
	{
	}

	public virtual void applyPowerupToPlayer(PlayerController player)
	{
		if (oneShot)
		{
			return;
		}
		oneShot = true;
		playPowerupSound();
		applyPowerup(player);
		returnSelfToPool();
	}

	public void playPowerupSound()
	{
		SoundController.playSoundEvent(pickupSound);
	}

	void Update()
	{
		if (oneShot || GameController.instance.gameIsPaused)
		{
			return;
		}
		transform.position += Vector3.back * driftSpeed * Time.deltaTime * GameController.instance.GetGamePlaySpeed();
		if (GameController.positionIsOutsideCullingBounds(transform.position, true, true))
		{
			returnSelfToPool();
		}
	}
}
