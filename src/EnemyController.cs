/*
 * Runs one pooled enemy from spawn to removal. When it leaves the pool, reset pulls health and
 * score from its EnemyInfo, starts movement, animation and sounds, and turns off the main
 * collider; Update then moves it each frame, turns the collider and any waiting guns on once the
 * position check passes, and eases the geometry back from knockback offsets. Bullets reach
 * takeDamage through OnTriggerEnter, and die runs either a death handler or the built-in explosion
 * before completeDeath returns the object to the pool. cull skips the death effects and returns
 * the enemy to the pool at once.
 */
using UnityEngine;
using System;
using Ellavex;

public class EnemyController : MonoBehaviourThatPools
{
	public int scoreValue = 1;
	public float health = 1.0f;
	/// <summary>
	/// Set to the health that reset computes, and used by takeDamage as the cap when negative
	/// damage heals.
	/// </summary>
	private float maxhealth = 1.0f;
	/// <summary>
	/// Checked by Update, die, OnTriggerEnter and takeDamage so that a dead or pooled enemy does
	/// nothing; entering the pool sets it, and reset clears it.
	/// </summary>
	public bool killed;
	public BBFloaty floaty;
	public AutoGun[] guns;
	public ModelSwapAnimation modelAnimation;
	public Movement mover;
	public bool shouldDropPowerup;
	public GameObject geometry;
	public GameObject[] explosionTemplates;
	public GameObject healingEffect;
	private Material normalMaterial;
	public Material replaceMaterial;
	public Material flashMaterial;
	public string enemyID;
	public BoxCollider mainCollider;
	public float sizeFactor = 1.0f;
	public EnemyOrienter orienter;
	public string spawnPoint;
	public EnemyHitAction hitHandler;
	private EnemyDeathHandler deathHandler;
	public bool causeKnockbackOnDeath;
	public float knockbackDamage;
	public float knockbackPower = 2.0f;
	/// <summary>
	/// Scales every knockback or off-course offset before it is stored in offCourseVector.
	/// </summary>
	public float offCourseVectorHack = 1.0f;
	public bool shouldUpdateColliderAutomatically = true;
	public bool hasShadow = true;
	/// <summary>
	/// Pooled quad made once in Awake and then only shown or hidden; it is null when no MeshFilter
	/// was found.
	/// </summary>
	private GameObject shadow;
	private float shadowDistance = 2.0f;
	public float minFlavourInterval = 5.0f;
	public float maxFlavourInterval = 15.0f;
	private bool playedAppearSound;
	private bool playedKillSound;
	private bool hitByCharmingMagicMissile;
	private Vector3 parkPosition;
	/// <summary>
	/// Local offset that Update moves the geometry toward while decaying the offset itself to zero;
	/// it is zeroed on each reset.
	/// </summary>
	public Vector3 offCourseVector = Vector3.zero;
	/// <summary>
	/// Set when turnOnGuns runs while the main collider is off, so Update calls it again with
	/// gunBulletSpeed once collisions are on.
	/// </summary>
	public bool gunsNeedActivation;
	private float gunBulletSpeed;
	public bool canTakeDamage = true;
	private SecondaryMovement secondaryMover;
	private PowerupController powerups;
	/// <summary>
	/// Gate in OnTriggerEnter; it is false until reset turns it on.
	/// </summary>
	private bool canBeHit;
	private AudioSourceController loopController;
	private Coroutine flavorSoundPlayer;
	private Vector3 randomTweakage;
	private LayerMask avoidanceLayer;
	/// <summary>
	/// Pooled marker parented to an enemy that will drop a powerup; it goes back to the pool on
	/// death, cull or pool entry.
	/// </summary>
	private GameObject targetReticule;

	public void OnDrawGizmos ()
	{
		if (geometry == null) {
			return;
		}

		Gizmos.color = Color.yellow;
		GizmoExtensions.DrawCross (transform.position, 0.5f);
		Gizmos.DrawLine (transform.position, geometry.transform.position);
	}
	
	/// <summary>
	/// Stops sounds and coroutines, moves the object to parkPosition, marks it killed so Update and
	/// hits are ignored while pooled, and removes the two observers added in OnExitPool.
	/// </summary>
	public override void OnEnterPool (MonoBehaviourObjectPool thePool)
	{
		stopLoopSounds ();
		transform.position = parkPosition;
		StopAllCoroutines ();

		if (modelAnimation != null) {
			modelAnimation.stopAnimation ();
		}
		
		killed = true;

		if (targetReticule != null) {
			ObjectFactory.instance.returnPooledObject (targetReticule);
			targetReticule = null;
		}

		NotificationServer.instance.removeObserver (gameObject, "GameOverNotification");
		NotificationServer.instance.removeObserver (gameObject, "ForceAllEnemiesToExitNotification");
	}
	
	/// <summary>
	/// Clears per-life flags and subscribes to game-wide notifications, so they are removed again
	/// in OnEnterPool; the enemy flees when all enemies are forced out and stops shooting at game
	/// over.
	/// </summary>
	public override void OnExitPool (MonoBehaviourObjectPool thePool)
	{
		StopAllCoroutines ();
		shouldDropPowerup = false;
		playedAppearSound = false;
		playedKillSound = false;
		hitByCharmingMagicMissile = false;

		NotificationServer.instance.addObserver (gameObject, "ForceAllEnemiesToExitNotification", delegate(object note) {
			if (mover != null) {
				mover.flee ();
			}
		});

		NotificationServer.instance.addObserver (gameObject, "GameOverNotification", delegate(object note) {
			deactivateGuns ();
		});
	}

	private void Awake ()
	{
		if (floaty == null) {
			floaty = GetComponentInChildren<BBFloaty> ();
		}
		
		// The mover is fetched once here; reset and Update call it without a null check, so the
		// object needs a Movement component.
		mover = GetComponent (typeof(Movement)) as Movement;
		parkPosition = Vector3.up * 100.0f;

		if (modelAnimation == null) {
			modelAnimation = GetComponent<ModelSwapAnimation> ();
		}

		// The replacement material is applied before the first frame's material is read, so
		// normalMaterial, which is restored after each hit flash, is the replacement where one is
		// set.
		if (modelAnimation != null) {
			if (replaceMaterial != null) {
				modelAnimation.changeMaterialOnAllFrames (replaceMaterial);
			}

			normalMaterial = modelAnimation.getFirstMaterial ();
		}

		if (hasShadow){
			setUpShadow();
		}
		
	}

	/// <summary>
	/// The collider is resized only when shouldUpdateColliderAutomatically is set: its local
	/// transform is zeroed and its size becomes the bounds of the whole transform times sizeFactor;
	/// the bounds are returned either way.
	/// </summary>
	public Bounds autoSizeCollider (float sizeFactor)
	{
		Bounds b = transform.BoundsForTransform ();

		if (shouldUpdateColliderAutomatically) {
			mainCollider.transform.localPosition = Vector3.zero;
			mainCollider.transform.localEulerAngles = Vector3.zero;
			mainCollider.transform.localScale = Vector3.one;
			mainCollider.size = b.size * sizeFactor;
		}

		return b;
	}
	
	public void setInitialShotDelayOnGuns (float delay)
	{
		for (int i = 0; i < guns.Length; i++) {
			// Multiplies rather than sets, so a delay of 0.5 halves each gun's own configured
			// delay.
			guns [i].initialShotDelay *= delay;
		}
	}

	public void singleShot (float bulletSpeed)
	{
		for (int i = 0; i < guns.Length; i++) {
			if (!guns [i].gameObject.activeSelf) {
				continue;
			}
			
			guns [i].bulletSpeed = bulletSpeed;
			guns [i].shootOnce ();
		}
	}

	/// <summary>
	/// When the main collider is still off, only the speed is stored and activation is deferred;
	/// Update calls this again once collisions are on.
	/// </summary>
	public void turnOnGuns (float bulletSpeed)
	{
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive(true);
		}

		gunBulletSpeed = bulletSpeed;
		
		if (!mainCollider.enabled) {
			gunsNeedActivation = true;
			return;
		}

		gunsNeedActivation = false;

		for (int i = 0; i < guns.Length; i++) {
			
			// Empty slots in the guns array are logged and skipped so the rest of the guns still
			// start.
			if (guns[i] == null) {
				MDebug.LogRed ("ROBIN!!! YOU BROKE THE WORLD!!!!");
				MDebug.LogRed ("You need to attach the guns to the array properly or shit will bust");
				MDebug.LogRed("This is enemy: " + name);
				continue;
			}

			if (!guns [i].gameObject.activeSelf) {
				continue;
			}

			guns [i].enemyID = enemyID;
			guns [i].restart ();
			guns [i].bulletSpeed = gunBulletSpeed;
			guns [i].activateShooting (true);
		}
	}

	public void connectSecondaryMovement (SecondaryMovement secondary)
	{
		secondaryMover = secondary;
	}

	/// <summary>
	/// Called each time the enemy is spawned, after it leaves the pool; it returns state to the
	/// start of a life and then announces the spawn.
	/// </summary>
	public virtual void reset ()
	{
		if (deathHandler == null) {
			deathHandler = GetComponent (typeof(EnemyDeathHandler)) as EnemyDeathHandler;
		}
		
		NotificationServer.instance.postNotification ("EnemyWasSpawnedNotification", this);	
		forceCollisionOverride(true);
		geometry.SetActive (true);
		killed = false;
		EnemyInfo info = EnemyInfoController.instance.infoForEnemy (enemyID);

		if (info != null) {
			bool isBoss = info.isBoss;
		
			if(isBoss){
				health = info.health * EnemyInfoController.instance.globalBossHealthScale();
			}else{
				health = info.health * EnemyInfoController.instance.globalHealthScale();
			}

			scoreValue = info.score;
		} else {
			health = 1.0f;
			scoreValue = 1;
		}

		maxhealth = health;

		if (secondaryMover != null && secondaryMover.gameObject.activeInHierarchy) {
			secondaryMover.activateSecondaryMovement (true);
		}

		if (powerups == null) {
			powerups = GameController.instance.powerups;
		}
		
		// Asks the powerup controller whether this spawn carries a drop; if so willDropPowerup
		// attaches the target marker.
		if (powerups.planeShouldDropPowerup ()) {
			willDropPowerup ();
		}
		
		mover.restart ();
		
		if (modelAnimation == null) {
			modelAnimation = GetComponent<ModelSwapAnimation> ();
		}
		
		if (modelAnimation != null) {
			modelAnimation.startAnimation ();
		}

		// Sets canBeHit again 0.2 seconds later; forceCollisionOverride above has already set it
		// to true.
		AnimationHelper.playAfterDelay (this, 0.2f, delegate() {
			canBeHit = true;
		});

		EnemyBossController boss = GetComponent<EnemyBossController> ();

		if(boss != null){
			boss.initialiseBoss();
		}

		startFlavorSounds ();
		startLoopSounds ();
		changeMaterial (normalMaterial);
		// The enemy spawns with its collider off, so it can't be hit or targeted until Update's
		// position check turns the collider on.
		enableCollisions (false);
		gunsNeedActivation = false;
		SendMessage ("enemyDidReset", SendMessageOptions.DontRequireReceiver);
		offCourseVector = Vector3.zero;

		if (hasShadow) {
			drawShadow();
		}
	}
	
	public void destroyShadow()
	{
		if (shadow != null) {
			shadow.SetActive (false);
		}
	}
	
	/// <summary>
	/// Builds the shadow below the object by shadowDistance and puts it under the mesh's parent;
	/// its size comes from the mesh extents, with x and z scaled by 1.25. With extents of (2, 1, 3)
	/// the scale is (2.5, 1, 3.75). It stays hidden until drawShadow.
	/// </summary>
	public void setUpShadow()
	{		
		MeshFilter mf = GetComponentInChildren<MeshFilter>();
		
		if (mf != null){
			shadow = ObjectFactory.instance.pooledObject(ObjectFactory.instance.defaultShadowQuad);
			
			shadow.transform.parent = this.transform;
			shadow.transform.position = this.transform.position;
			shadow.transform.position = new Vector3(this.transform.localPosition.x, (this.transform.localPosition.y - shadowDistance) ,this.transform.localPosition.z);
			
			shadow.transform.parent = mf.transform.parent;			
			shadow.transform.localEulerAngles = new Vector3(shadow.transform.localEulerAngles.x, 0, shadow.transform.localEulerAngles.z);
			shadow.transform.localScale = mf.transform.parent.localScale;
			shadow.transform.localScale = new Vector3(mf.mesh.bounds.extents.x * 1.25f, mf.mesh.bounds.extents.y * 1, mf.mesh.bounds.extents.z * 1.25f);
			shadow.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// The shadow is shown only when the current terrain has shadows, and hidden otherwise.
	/// </summary>
	public void drawShadow()
	{
		if (shadow == null) {
			return;
		}

		shadow.SetActive(false);
		
		if (TerrainMachine.instance.terrainHasShadows){
			shadow.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Targetable only when the collider is on and the mover reports the enemy has been visible.
	/// </summary>
	public bool canBeTargeted ()
	{
		if (!mainCollider.enabled){
			return false;
		}
		
		if (!mover.hasBeenVisible){
			return false;
		}
		
		return true;	
	}

	public void enteredMovementZone ()
	{
		EnemyBossController boss = GetComponent<EnemyBossController> ();
		
		if(boss != null){
			boss.startBossActions(health);
		}
	}

	public void forceCollisionOverride (bool enable)
	{
		canBeHit = enable;
	}
	
	public void enableCollisions (bool enable)
	{
		mainCollider.enabled = enable;
	}

	public void cleanupSounds ()
	{
		stopFlavorSounds ();
		stopLoopSounds ();
	}

	/// <summary>
	/// The running loop is stopped first, so repeated calls never leave two loops playing.
	/// </summary>
	public void startLoopSounds ()
	{
		stopLoopSounds ();
		loopController = SoundController.instance.playEnemyLoopEvent (enemyID);
	}
	
	public void stopLoopSounds ()
	{
		if (loopController != null) {
			loopController.stopSource ();
		}

		loopController = null;
	}

	public void startFlavorSounds ()
	{
		stopFlavorSounds ();
		float interval = UnityEngine.Random.Range (minFlavourInterval, maxFlavourInterval);
		flavorSoundPlayer = AnimationHelper.playAfterDelay (this, interval, delegate() {
			playFlavorSound (true);
		});
	}
	
	/// <summary>
	/// With repeat set, it schedules itself again after a new random interval between the min and
	/// max, and keeps the coroutine handle so stopFlavorSounds can cancel the chain.
	/// </summary>
	public void playFlavorSound (bool repeat)
	{
		SoundController.instance.playEnemyFlavorEvent (enemyID);

		if (repeat) {
			float interval = UnityEngine.Random.Range (minFlavourInterval, maxFlavourInterval);
			flavorSoundPlayer = AnimationHelper.playAfterDelay (this, interval, delegate() {
				playFlavorSound (true);
			});
		} else {
			flavorSoundPlayer = null;
		}
	}
	
	public void stopFlavorSounds ()
	{
		if (flavorSoundPlayer != null) {
			StopCoroutine (flavorSoundPlayer);
		}

		flavorSoundPlayer = null;
	}

	/// <summary>
	/// True when the position is behind the anchor's z and inside plus or minus the anchor's x;
	/// with the anchor at (10, 0, 20), a position of (3, 0, 15) returns true and one at (12, 0, 15)
	/// returns false.
	/// </summary>
	private bool checkOffScreen ()
	{
		Vector3 myPos = transform.position;
		Vector3 anchor = GameController.instance.enemyColliderWaypointAnchor.position;

		if (myPos.z < anchor.z && myPos.x < anchor.x && myPos.x > -anchor.x) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// killed is checked again after each step, so if a step leaves the enemy killed, the rest of
	/// the frame is skipped.
	/// </summary>
	private void Update ()
	{
		if (killed) {
			return;
		}

		mover.updatePosition ();
		
		if (killed) {
			return;
		}

		bool isOffScreen = checkOffScreen ();

		if (!mainCollider.enabled && isOffScreen) {
			enableCollisions (true);
			if (gunsNeedActivation) {
				turnOnGuns (gunBulletSpeed);
			}
		}
		
		if (killed) {
			return;
		}

		if (gunsNeedActivation && !isOffScreen) {
			turnOnGuns (gunBulletSpeed);
		}
		
		if (killed) {
			return;
		}

		if (!playedAppearSound && !isOffScreen) {
            playedAppearSound = true;
			SoundController.instance.playEnemyAppearEvent (enemyID);
		}

        if (killed)
        {
            return;
        }

        Vector3 geometryCurrentPosition = geometry.transform.localPosition;

        if (offCourseVector.IsNAN ()) {
            resetOffCourseVector ();
        }

        if (killed)
        {
            return;
        }

        // The geometry moves 20% of the way to the offset each frame while the offset decays
        // toward zero at a rate set by deltaTime; with an offset x of 4 and geometry at 0, the
        // first frame puts the geometry at 0.8.
        if (!geometryCurrentPosition.Approximately (offCourseVector)) {
			geometry.transform.localPosition = Vector3.Lerp (geometryCurrentPosition, offCourseVector, 0.2f);

			if (!offCourseVector.Approximately (Vector3.zero)) {
				offCourseVector = Vector3.Lerp (offCourseVector, Vector3.zero, Time.deltaTime);
			} else {
				resetOffCourseVector ();
			}
		}
	}

	public void resetOffCourseVector ()
	{
		offCourseVector.x = 0;
		offCourseVector.y = 0;
		offCourseVector.z = 0;
	}

	/// <summary>
	/// Stores the horizontal difference from a world point to the geometry, scaled by
	/// offCourseVectorHack; a point at x 2 with the geometry at x 5 gives an x offset of 3, which
	/// pushes the geometry away from the point.
	/// </summary>
	public void setOffcoursePosition (Vector3 worldPosition)
	{
		Vector3 otherPoint = worldPosition;
		Vector3 myPos = geometry.transform.position;
		offCourseVector.x = (myPos.x - otherPoint.x);
		offCourseVector.x *= offCourseVectorHack;
		
		offCourseVector.y = 0;
		
		offCourseVector.z = (myPos.z - otherPoint.z);
		offCourseVector.z *= offCourseVectorHack;	
	}

	/// <summary>
	/// The push is power divided by the flat distance, and it is skipped below 0.25: power 2 at
	/// distance 4 gives 0.5 and applies, while distance 10 gives 0.2 and is ignored. It arrives
	/// after distance / propigationSpeed seconds and points toward where the player stood when the
	/// call was made. The damage, also divided by distance, lands one frame after the push.
	/// </summary>
	public void knockbackFromPosition (Vector3 explosionSource, float power, float propigationSpeed, float damage)
	{
		Vector3 myPos = geometry.transform.position;
		Vector3 sourcePos = GameController.instance.player.transform.position;

		Vector3 pos1 = explosionSource;
		pos1.y = sourcePos.y = myPos.y = 0;
		float distance = Vector3.Distance (pos1, myPos);
		float waitDelay = distance/ propigationSpeed;

		float dimishedPower = power / distance;

		if (dimishedPower < 0.25f) {
			return;
		}

		AnimationHelper.playAfterDelay(this, waitDelay, delegate() {
			myPos = geometry.transform.position;
			myPos.y = 0;

			Vector3 directionVector = sourcePos - myPos;
			Vector3 desiredOffcourseVector = directionVector.normalized * dimishedPower  ;
			offCourseVector += (desiredOffcourseVector * offCourseVectorHack);

			AnimationHelper.playOnNextFrame(this, delegate() {
				takeDamage (damage / distance);
			});

		});
	}

	public void willDropPowerup ()
	{
		shouldDropPowerup = true;
		string targetKey = EnvironmentController.stringForKey ("enemy target prefab");
		targetReticule = ObjectFactory.instance.pooledObject (targetKey);
		targetReticule.transform.parent = transform;
		targetReticule.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Shared by die and cull. Boss kills are counted only when killed is set, which die sets
	/// before calling here and cull does not.
	/// </summary>
	public void deathCleanup ()
	{
		cleanupSounds ();
		deactivateGuns ();
		
		if (secondaryMover != null) {
			secondaryMover.activateSecondaryMovement (false);
		}

		if (targetReticule != null) {
			ObjectFactory.instance.returnPooledObject (targetReticule);
			targetReticule = null;
		}
		
		EnemyBossController boss = GetComponent<EnemyBossController> ();
		
		if (boss != null && killed) {
			EconomyController.instance.incrementRoundBossesKilled ();
			boss.killBossActions (health);
		}
	}
	
	public void cull ()
	{		
		deathCleanup ();
		SendMessage ("enemyDidCull", SendMessageOptions.DontRequireReceiver);
		NotificationServer.instance.postNotification ("EnemyWasCulledNotification", GetComponent (typeof(EnemyController)));		
		returnSelfToPool ();
	}

	/// <summary>
	/// The killed guard makes repeat calls do nothing. Without a death handler, the built-in death
	/// plays and the object goes back to the pool after 3 seconds; otherwise the handler receives
	/// completeDeath to call when it has finished.
	/// </summary>
	public void die ()
	{
		if (killed) {
			return;
		}

		killed = true;

		if (!playedKillSound) {
			playedKillSound = true;
			SoundController.instance.playEnemyKillEvent (enemyID);
		}
		
		deathCleanup ();
		destroyShadow();
		SingletonMono<AchievementController>.instance.CountUniqueItem (enemyID);
		NotificationServer.instance.postNotification ("EnemyDidDieNotification", this);
		NotificationServer.instance.postNotification ("EnemyWithIDDiedNotification", enemyID);
		SendMessage ("enemyDidDie", SendMessageOptions.DontRequireReceiver);

		if (deathHandler == null) {
			defaultDeath ();
			NotificationServer.instance.postNotification("TryToDropPowerupNotification", this);
			AnimationHelper.playAfterDelay(this, 3.0f, delegate() {
				completeDeath();
			});
		} else {
			deathHandler.handleDeath (this, completeDeath);
		}
	}

	public void notifyOfDeath ()
	{
	}
	
	/// <summary>
	/// The explosion is taken from a random template, or from the default one when the array is
	/// empty. It is scheduled on its own pooled behaviour to go back to its pool after 5 seconds,
	/// and it is started on the next frame.
	/// </summary>
	public void explodeMe ()
	{
		GameObject explodey = null;

		if (explosionTemplates.Length == 0) {
			explodey = ObjectFactory.instance.pooledObject (ObjectFactory.instance.defaultExplosionTemplate);
		} else {
			int pick = UnityEngine.Random.Range (0, explosionTemplates.Length);
			explodey = ObjectFactory.instance.pooledObject (explosionTemplates [pick]);
		}
		
		explodey.transform.parent = null;
		explodey.transform.position = geometry.transform.position;
		MonoBehaviourThatPools theSystem = explodey.GetComponent<MonoBehaviourThatPools> ();

		AnimationHelper.playAfterDelay (theSystem, 5, delegate() {
			ObjectFactory.instance.returnPooledObject (theSystem.gameObject);
		});

		AnimationHelper.playOnNextFrame (this, delegate() {
			explodey.SendMessage ("startSystem", SendMessageOptions.DontRequireReceiver);
		});
	}

	/// <summary>
	/// Spawns the critter at the geometry and returns it to its pool after 2 seconds.
	/// </summary>
	public void charmingPolymorph ()
	{
		NotificationServer.instance.postNotification ("charmingPolymorphKilledEnemy", this);
		GameObject spawnedCritter =  ObjectFactory.instance.pooledObject (ObjectFactory.instance.charmingCritter);
		spawnedCritter.transform.parent = null;
		spawnedCritter.transform.position = geometry.transform.position;
		MonoBehaviourThatPools critterPoolBehaviour = spawnedCritter.GetComponent<MonoBehaviourThatPools> ();
		
		AnimationHelper.playAfterDelay (critterPoolBehaviour, 2, delegate() {
			critterPoolBehaviour.returnSelfToPool ();
		});
	}

	/// <summary>
	/// Plays the polymorph instead of the explosion when the fatal bullet was a charming missile,
	/// reports the death, knocks back all active enemies if configured, and then hides the
	/// geometry.
	/// </summary>
	public void defaultDeath ()
	{
		if (!hitByCharmingMagicMissile) {
			AnimationHelper.playOnNextFrame (this, explodeMe);
		} else {
			AnimationHelper.playOnNextFrame (this, charmingPolymorph);
		}
		
		NotificationServer.instance.postNotification ("EnemyWasDestroyedNotification", this);
		NotificationServer.instance.postNotification ("cameraSmallShakeNotification");
		EconomyController.instance.enemyDidDie (this);

		if (causeKnockbackOnDeath) {
			EnemyInfoController.instance.knockbackAllActiveEnemies (geometry.transform.position, knockbackPower, knockbackDamage);
		}

		geometry.SetActive (false);
	}

	public void completeDeath ()
	{
		returnSelfToPool ();
	}

	public void deactivateGuns ()
	{
		for (int i = 0; i < guns.Length; i++) {
			
			if (guns[i] == null) {
				MDebug.LogRed ("ROBIN!!! YOU BROKE THE WORLD!!!!");
				MDebug.LogRed ("GUNS ARRAY HAS A 'NONE' AHHHHHHHHHHHHHHHHH");
				MDebug.LogRed("This is enemy: " + name);
				continue;
			}
			
			guns [i].stop ();
		}
	}
	
	public void OnTriggerEnter (Collider other)
	{
		if (!canBeHit) {
			return;
		}

		if (killed) {
			return;
		}

		Bullet bul = other.GetComponent<Bullet> ();

		if (bul == null) {
			return;
		}

		if (bul.isExploded) {
			return;
		}
		
		// The flag is reset on every hit, so only the bullet that kills decides which death effect
		// plays.
		hitByCharmingMagicMissile = false;

		if (bul.tag == "CharmingMagicMissile") {
			hitByCharmingMagicMissile = true;
		}
		
		bul.explode (this.gameObject);
		takeDamage (bul.damage);
	}

	/// <summary>
	/// Negative damage heals and plays the healing effect, and the result is clamped with Min
	/// against maxhealth. Each hit shows flashMaterial for two frames. die runs only when health
	/// reaches zero or below and the enemy is not already killed.
	/// </summary>
	public virtual void takeDamage (float damage)
	{
		if (!canTakeDamage) {
			return;
		}

		health -= damage;

		if (damage < 0) {
			doHealingEffect ();
		}

		health = health.Min (maxhealth);

		if (hitHandler != null) {
			hitHandler.enemyWasHit (damage);
		}

		changeMaterial (flashMaterial);

		AnimationHelper.playAfterFrames (this, 2, delegate() {
			changeMaterial (normalMaterial);
		});

		if (killed) {
			return;
		}

		if (health <= 0) {
			die ();
		}
	}

	public void doHealingEffect ()
	{
		GameObject explosionTemplate = null;

		if (healingEffect == null) {
			explosionTemplate = ObjectFactory.instance.pooledObject (ObjectFactory.instance.defaultExplosionTemplate);
		} else {
			explosionTemplate = ObjectFactory.instance.pooledObject (healingEffect);
		}
		
		explosionTemplate.transform.parent = null;
		explosionTemplate.transform.position = geometry.transform.position;
		MonoBehaviourThatPools theSystem = explosionTemplate.GetComponent<MonoBehaviourThatPools> ();
		
		AnimationHelper.playAfterDelay (theSystem, 2, delegate() {
			ObjectFactory.instance.returnPooledObject (theSystem.gameObject);
		});

		explosionTemplate.SendMessage ("startSystem", SendMessageOptions.DontRequireReceiver);

		// Sends a health burst of 5 at this enemy's viewport position.
		BonusCoinExploder exploder = FindObjectOfType(typeof(BonusCoinExploder)) as BonusCoinExploder;
		exploder.explodeHealth (5, Camera.main.WorldToViewportPoint (transform.position));
	}

	public void changeMaterial (Material theMaterial)
	{
		if (theMaterial == null) {
			return;
		}

		if (modelAnimation == null) {
			modelAnimation = GetComponent<ModelSwapAnimation> ();
		}

		if (modelAnimation == null) {
			return;
		}

		modelAnimation.changeMaterialOnAllFrames (theMaterial);
	}

	public void destroyModels ()
	{
		if (modelAnimation == null) {
			modelAnimation = GetComponent<ModelSwapAnimation> ();
		}

		if (modelAnimation == null) {
			return;
		}

		modelAnimation.destroyFrames ();
	}

	public void addModel (GameObject theModel)
	{
		if (modelAnimation == null) {
			modelAnimation = GetComponent<ModelSwapAnimation> ();
		}

		if (modelAnimation == null) {
			return;
		}

		// Only the first model stays active, so the swap animation starts with one model shown.
		if (modelAnimation.modelsToSwap.Count > 0) {
			theModel.SetActive (false);
		}

		modelAnimation.modelsToSwap.Add (theModel);
	}

	public void attachGeometry (GameObject geometryPrefab)
	{
		// The new model goes under the floaty with a zeroed local transform.
		GameObject newGeo = Instantiate (geometryPrefab, floaty.transform) as GameObject;
		newGeo.transform.localPosition = Vector3.zero;
		newGeo.transform.localEulerAngles = Vector3.zero;
		newGeo.transform.localScale = Vector3.one;
		addModel (newGeo);
	}

	/// <summary>
	/// Fetches the animation again on every call instead of using the cached field.
	/// </summary>
	public void moveModelsToPosition (Vector3 pos)
	{
		modelAnimation = GetComponent<ModelSwapAnimation> ();

		if (modelAnimation == null) {
			return;
		}

		for (int i = 0; i < modelAnimation.modelsToSwap.Count; i++) {
			modelAnimation.modelsToSwap [i].transform.localPosition = pos;
		}
	}

	public void updateCollider ()
	{
		autoSizeCollider(0.8f);
	}
	
	/// <summary>
	/// Dormant enemies have no collider and a hidden floaty; waking also restarts secondary
	/// movement when it is active in the hierarchy.
	/// </summary>
	public void dormant (bool isDormant)
	{
		if (isDormant) {
			enableCollisions(false);

			if (floaty != null) {
				floaty.gameObject.SetActive (false);
			}

		} else {
			enableCollisions(true);
			
			if (floaty != null) {
				floaty.gameObject.SetActive (true);
			}
			
			if (secondaryMover != null && secondaryMover.gameObject.activeInHierarchy) {
				secondaryMover.activateSecondaryMovement (true);
			}
		}
	}
}
