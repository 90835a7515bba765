/*
 * Escorts an object that follows a mount and scores points while it survives. ObjectiveController
 * creates it for EscortSeconds objectives and sets the mount it follows. Each full second that the
 * game is unpaused and in game mode posts EscortScoreDidIncrement, which ObjectiveController
 * counts as one point. The first hit only drops the shield, which comes back after
 * shieldRegenerateTime. A hit while the shield is down fails the objective, spawns an explosion
 * and destroys this object. It also destroys itself when ObjectiveWasCompleted is posted.
 */
using UnityEngine;

public class ObjectiveEscorted : MonoBehaviour
{
	public GameObject shieldVisuals, geometry;
	public float shieldRegenerateTime = 1f;
	public BBPulsate shieldGenerateAnim;
	bool playShieldGenerateAnim = false;
	public GameObject[] explosionTemplates;
	public ParticleSystem ShieldPop;

	//shield loss has a grace period to give the player time to gather their wits
	public float shieldLossGracePeriod = 0.3333f;
	/// <summary>
	/// At -1 no grace period is running, because Time.time is never below it, so the first hit is
	/// always handled.
	/// </summary>
	float gracePeriodEndTime = -1f;

	internal MovementTransformFollower mover;

	float elapsed;
	bool shieldActive = true;
	float shieldRegenerateElapsed;

	void Awake()
	{
		mover = GetComponent<MovementTransformFollower>();
		// Added here and removed in OnDestroy, so the subscription lasts only as long as this
		// object.
		NotificationServer.instance.addObserver(gameObject, "ObjectiveWasCompleted", () => { if(gameObject) Destroy(gameObject); });
	}
	
	void Start()
	{
		mover.restart();
	}
	
	void Update()
	{
		// Movement runs before the pause check, so the escort keeps following its mount even when
		// paused or out of game mode.
		mover.updateWhileAlive();

		if(GameController.instance.gameIsPaused || !GameController.instance.isInGameMode())
			return;
		elapsed += Time.deltaTime;
		
		// The regeneration time counts up only while the shield is down, and nothing clears it
		// when the shield comes back, so the block below runs again every frame until the next hit
		// sets it to zero.
		if(!shieldActive)
			shieldRegenerateElapsed += Time.deltaTime;
		
		if(shieldRegenerateElapsed > shieldRegenerateTime)
		{
			if(playShieldGenerateAnim)
			{
				shieldGenerateAnim.reset();
				playShieldGenerateAnim = false;
			}
			shieldActive = true;
			shieldVisuals.SetActive(true);
		}

		// Score one point for each full second escorted
		while(elapsed > 1f)
		{
			// Subtracting instead of zeroing keeps the remainder: an elapsed of 2.3 posts twice
			// and carries 0.3 into later frames.
			NotificationServer.instance.postNotification("EscortScoreDidIncrement");
			elapsed--;
		}
	}

	void OnTriggerEnter(Collider col)
	{
		MDebug.LogPink("ESCORT: shieldActive = " + shieldActive);
		
		// Hits during the grace period are ignored, so contact that repeats over several frames
		// costs only the shield.
		if(Time.time < gracePeriodEndTime)
			return;
		
		if(shieldActive)
		{
			if(shieldVisuals)
			{
				shieldVisuals.SetActive(false);
				playShieldGenerateAnim = true;
			}
			gracePeriodEndTime = Time.time + shieldLossGracePeriod;
			shieldActive = false;
			shieldRegenerateElapsed = 0f;
			ShieldPop.Play(true);
		}
		else
		{
			ObjectiveController.instance.FailObjective();

			explodeMe();
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		NotificationServer.instance.removeObserver(gameObject, "ObjectiveWasCompleted");
	}

	public void explodeMe()
	{
		GameObject explodey;
		
		// pick an explosion from a random pool
		if(explosionTemplates.Length == 0)
		{
			explodey = ObjectFactory.instance.pooledObject(ObjectFactory.instance.defaultExplosionTemplate);
		}
		else
		{
			// The integer Range leaves out its upper bound, so every template index can be picked.
			int index = UnityEngine.Random.Range(0, explosionTemplates.Length);
			explodey = ObjectFactory.instance.pooledObject(explosionTemplates[index]);
		}

		explodey.transform.parent = null;

		explodey.transform.position = geometry.transform.position;

		MonoBehaviourThatPools theSystem = explodey.GetComponent<MonoBehaviourThatPools>();
		// The return to the pool after 5 seconds is scheduled on the explosion's own component,
		// not on this object, which the hit handler destroys right after.
		AnimationHelper.playAfterDelay(theSystem, 5, ()=>
		{
			ObjectFactory.instance.returnPooledObject(theSystem.gameObject);
		});

		AnimationHelper.playOnNextFrame(this, ()=>
		{
			explodey.SendMessage("startSystem", SendMessageOptions.DontRequireReceiver);
		});
	}
}
