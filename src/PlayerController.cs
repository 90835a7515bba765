/*
 * Drives the player's ship and pilot. It routes touch or controller fire input to the guns,
 * resolves hits from bullets, enemy planes, powerups and objective triggers, and runs the death,
 * continue, clear and restart sequences. Start registers notification observers and caches the
 * head's rest pose. bootstrap hides every ship mount and registers dispatcher commands, so a ship
 * only shows once changeShip or resetHead activates one. The shared flags isDead, unbreakable,
 * godMode and chargeUpEnabled gate most paths. Death paths set isDead once, and
 * clearPlayerNotification is what clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

	public MovementTouchControl playerMovement;
	private UpgradeController upgradeController;

	public string currentCharacterID;
	public string currentCharacterBaseID;

	public GameObject shieldVisual;
	public ShipMount shipMount; //mesh container for the ship, added for head physics
	public Transform headMount; //head and neck container, added for head physics
	public Transform colliderMount; // the box collider
	public Vector3 headDeathRotation;

	//ship selection 
	public static HashSet<string> shipKeys = new HashSet<string>();

	//Player Firing
	public float fireRate = 2f; //shots per second
	protected float fireCountdown = 0.1f;
    /// <summary>
    /// Records who caused the latest contact. bulletHit sets it only for hits that are not ignored,
    /// while hitEnemyPlane sets it even in god mode or while unbreakable; restartPlayerNotification
    /// empties it.
    /// </summary>
    public string killedByEnemyID = string.Empty;

    public Transform forwardFiringTarget;

    public Camera playCamera; //used for aiming lock on the secondary firing dynamics

    /// <summary>
    /// Rest pose of the head, captured in Start and restored by every resetHead call, so Start must
    /// run before the head is first moved.
    /// </summary>
    private Vector3 headMountReset;
    private Vector3 headMountResetOilers;

    /// <summary>
    /// Static, so it is shared by every instance; while true, resetHead returns without touching
    /// head, ship or collider. playerWillMoveToDailyMissionPosition clears it.
    /// </summary>
    public static bool suppressHeadReset = false;

	[SerializeField]
	private Health playerHealth;

    public GunBattery guns;


    public SaturnMissiles saturnMissiles;

    /// <summary>
    /// Only changed through setUnbreakable, which mirrors the value into the movement component;
    /// hits are ignored while it is true.
    /// </summary>
    public bool unbreakable = false;
    public ParticleSystem touchUpParticlesBuild;
    public ParticleSystem touchUpParticlesMax;

    public ParticleSystem weaponUpgrade;
    public ParticleSystem wingcatUpgrade;
    public ParticleSystem collectibleUpgrade;
    public ParticleSystem  objectiveUpgrade;

    //transient
    public bool isDead = false;
    public ParticleSystem mainExplosion;
    public SoundEventType explosionSound;

    public ModelSwapAnimation swapper;
    public Material regularMaterial;
    public Material goldMaterial;
    public Material flashMaterial;
    public GameObject goldSparkles;


    public ExtraLifeControl extraLifeControl;
    public AnimationCurve pitchVsVelocity;
    public float killSoundWeight;
    public float killMinRange;
    public float killMaxRange = 100f;

    /// <summary>
    /// Reset to false in Start; while true, bullet and enemy contacts still explode but deal no
    /// damage and consume no extra life.
    /// </summary>
    [HideInInspector]
    public bool godMode = false;
    /// <summary>
    /// Chooses goldMaterial over regularMaterial for the head animation frames in resetHead and
    /// after each flash cycle.
    /// </summary>
    internal bool usingGoldPilot;
    public bool fingerIsDown = false;

    /// <summary>
    /// Despite the name, holds the raw speed magnitude of the current frame, with no smoothing
    /// applied.
    /// </summary>
    float filteredVelocity;

    AudioSourceController loopController;
    /// <summary>
    /// Handle of the pending delayed flavor-sound coroutine, kept so stopFlavorSounds can cancel
    /// the self-rescheduling chain.
    /// </summary>
    Coroutine flavorSoundPlayer;


    /// <summary>
    /// Looked up in bootstrap; makeYourPeace calls it, so bootstrap must have run before the player
    /// can die that way.
    /// </summary>
    DeathCameraController deathCam;

    public AnimationCurve headPopCurve;
    public Transform headDeathDestination;



    public bool chargeUpEnabled = true;
    /// <summary>
    /// Checked only in touchDown; disabling also disarms the guns at once, while enabling waits for
    /// the next touch.
    /// </summary>
    bool gunsEnabled = true;

    /// <summary>
    /// Bounds in seconds for the random gap between flavor sounds.
    /// </summary>
    public float minFlavourInterval = 5;
    public float maxFlavourInterval = 15;

    public bool newHighScore = true; // true for debugging
    /// <summary>
    /// The death photo is taken this many seconds after death, give or take the randomness below;
    /// with 0.45 and 0.15 it lands between 0.30 and 0.60 seconds.
    /// </summary>
    public float deathPhotoDelay = 0.45f;
    public float deathPhotoDelayRandomness = 0.15f;

    void Start() {

        unbreakable = false;
        godMode = false;


		// Serialized references fall back to components on the same object when left unset.
		if(playerMovement == null){
			playerMovement = GetComponent<MovementTouchControl>();
		}

        if (playerHealth == null)
        {
            playerHealth = GetComponent<Health>();
        }


		// Observers are registered against this gameObject; the continue, clear and restart
		// handlers below are the entry points for those game-wide events.
		NotificationServer.instance.addObserver(gameObject, "PlayerShouldContinueNotification", continuePlayerNotification);
		NotificationServer.instance.addObserver(gameObject, "PlayerHeadWillChangeNotification", headWillChangeNotification);
		NotificationServer.instance.addObserver(gameObject,"GameShouldClearNotification", clearPlayerNotification);
		NotificationServer.instance.addObserver(gameObject,"GameShouldRestartNotification", restartPlayerNotification);
		NotificationServer.instance.addObserver(gameObject, "EnemyDidDieNotification", enemyKillSound);

        headMountReset = headMount.localPosition;
        headMountResetOilers = headMount.localEulerAngles;

		// Every effect starts hidden and is re-enabled only when played, mostly through
		// playThenDeactivate, which turns it off again afterwards.
		mainExplosion.gameObject.SetActive(false);

		weaponUpgrade.gameObject.SetActive(false);
		wingcatUpgrade.gameObject.SetActive(false);
		collectibleUpgrade.gameObject.SetActive(false);
        objectiveUpgrade.gameObject.SetActive(false);

        touchUpParticlesBuild.gameObject.SetActive(false);
        touchUpParticlesMax.gameObject.SetActive(false);
    }


    /// <summary>
    /// Credits the same amount to both the current round's wallet and the persistent wallet.
    /// </summary>
    public void gainCoins(int coinsToGet)
    {
        EconomyController.incrementRoundWallet(coinsToGet);
        EconomyController.incrementWallet(coinsToGet);
    }



    /// <summary>
    /// Stops the character-specific loop and flavor sounds before the head changes; continue and
    /// restart start them again for the new character ID.
    /// </summary>
    void headWillChangeNotification(){

		stopLoopSounds();
		stopFlavorSounds();

	}

    public void playWeaponUpgradeParticles()
    {
        AnimationHelper.playThenDeactivate(weaponUpgrade);
    }

    public void playWingcatUpgradeParticles()
    {
        AnimationHelper.playThenDeactivate(wingcatUpgrade);
    }

    public void playCollectibleUpgradeParticles()
    {
        AnimationHelper.playThenDeactivate(collectibleUpgrade);
    }

    public void playObjectiveUpgradeParticles()
    {
        AnimationHelper.playThenDeactivate(objectiveUpgrade);
    }

    /// <summary>
    /// Ignored while dead. The shooting notification is posted even when guns are disabled, and any
    /// charge-up particles are stopped and hidden while the finger is down.
    /// </summary>
    public void touchDown()
    {
        if (isDead) { 
            return; 
        }
        fingerIsDown = true;
        if (gunsEnabled)
        {
            guns.canShoot(true);
        }
        NotificationServer.instance.postNotification("PlayerDidBeginShootingNotification");
        if (touchUpParticlesBuild != null)
        {
            touchUpParticlesBuild.Stop();
        }
        setTouchupParticlesActive(false, false);
        shipMount.touchDown();
    }

    /// <summary>
    /// Unlike touchDown, this runs even when dead, because clearPlayerNotification relies on it to
    /// disarm the guns. Build particles only start when alive, not unbreakable, in game mode and
    /// with charge-up enabled.
    /// </summary>
    public void touchUp()
    {
        shipMount.touchUp();
        guns.canShoot(false);
        fingerIsDown = false;


        NotificationServer.instance.postNotification("PlayerDidFinishShootingNotification");
        if (!isDead && !unbreakable && GameController.instance.isInGameMode() && chargeUpEnabled)
        {
            if (touchUpParticlesBuild != null)
            {
                // Activates the build system directly instead of through
                // setTouchupParticlesActive, leaving the max system as it was.
                touchUpParticlesBuild.gameObject.SetActive(true);
            }
            if (touchUpParticlesBuild != null)
            {
                touchUpParticlesBuild.Play(true);
            }            
        }
    }

    /// <summary>
    /// Hides every mount, so no ship is visible until changeShip or resetHead activates the current
    /// shipMount.
    /// </summary>
    public void bootstrap()
    {
        for (int x = 0; x < allShipMounts.Count; x++)
        {
            allShipMounts[x].gameObject.SetActive(false);
        }
        CommandDispatch.dispatcher.registerFunction("endPlayer",endPlayer);
        CommandDispatch.dispatcher.registerFunction("changeShip",changeShip);

        CommandDispatch.dispatcher.registerFunction("disableChargeUp",disableChargeUp);
        CommandDispatch.dispatcher.registerFunction("enableChargeUp",enableChargeUp);
        CommandDispatch.dispatcher.registerFunction("disableGuns",disableGuns);
        CommandDispatch.dispatcher.registerFunction("enableGuns",enableGuns);

        NotificationServer.instance.addObserver(gameObject, "PowerupWasPickedUp", powerupWasPickedUp);

        deathCam = FindObjectOfType<DeathCameraController>();

        setTouchupParticlesActive(false, false);

    }

    /// <summary>
    /// Hides the particles before clearing the flag, because setTouchupParticlesActive does nothing
    /// once chargeUpEnabled is false.
    /// </summary>
    public void disableChargeUp(Command theCommand)
    {
        setTouchupParticlesActive(false, false);
        chargeUpEnabled = false;
    }

    /// <summary>
    /// The flag is set first for the same reason, so both build and max particles are shown.
    /// </summary>
    public void enableChargeUp(Command theCommand)
    {
        chargeUpEnabled = true;
        setTouchupParticlesActive(true, true);
    }

    public void disableGuns(Command theCommand)
    {
        gunsEnabled = false;
        guns.canShoot(false);
    }
    public void enableGuns(Command theCommand)
    {
        gunsEnabled = true;
    }


    public void changeShip(Command theCommand){
		// Takes the ship key from the command's second token.
		changeShipWithKey(theCommand[1]);
	}

	/// <summary>
	/// Compares the lower-cased mount name with the key as given, so only lower-case keys can
	/// match: a mount named ShipA matches "shipa" but not "ShipA". The first match wins, and an
	/// unknown key leaves the current ship in place.
	/// </summary>
	public void changeShipWithKey(string shipKey){
        for (int x =0; x < allShipMounts.Count; x++){
			if (allShipMounts[x].name.ToLower() == shipKey){
				changeShip(allShipMounts[x]);
				return;
			}
		}
	}

	public List<ShipMount> allShipMounts = new List<ShipMount>();
	/// <summary>
	/// Stops and hides the outgoing ship before activating the new one. resetHead then starts the
	/// new engine and re-enables the collider unless suppressHeadReset is set.
	/// </summary>
	public void changeShip(ShipMount newMount){
		if (shipMount != null){
			shipMount.stopShipEngine ();
			shipMount.gameObject.SetActive (false);
		}
		shipMount = newMount;
		shipMount.gameObject.SetActive (true);
        resetHead();
	}

	/// <summary>
	/// Command-driven end of play. It shares makeYourPeace's guard and gun shutdown but skips the
	/// explosion, death counters, photo and head spin; the collider stays live for 2.5 seconds and
	/// game terrain is restarted.
	/// </summary>
	public void endPlayer(Command theCommand){

		if (isDead){return;}

		isDead = true;
        setTouchupParticlesActive(false, false);
		// Sends from the parent upwards, and DontRequireReceiver turns it into a no-op on objects
		// with no makeYourPeace handler.
		transform.parent.SendMessageUpwards("makeYourPeace",SendMessageOptions.DontRequireReceiver);
		guns.playerDeath ();
		if (shieldVisual != null) {
			shieldVisual.SetActive (false);			
		}
		playerMovement.ignoreInput = true;
        GameController.instance.playerDidDie();

        AnimationHelper.playAfterDelay(this, 2.5f, () => {
			colliderMount.gameObject.SetActive(false);
		});

        GameController.instance.startGameTerrain();

		shipMount.stopShipEngine();

        SetGoldSparkles(false);
    }

	/// <summary>
	/// Spins the head one full turn about its local Y axis over one second, then sets its rotation
	/// to zero rather than to the cached rest angles.
	/// </summary>
	public void powerupWasPickedUp(){
		Vector3 oilers = Vector3.zero;
		AnimationHelper.lerpMe(this,1,(float lerpValue)=>{
			oilers.y = Mathf.Lerp(0f,359.90f,lerpValue);
			headMount.localEulerAngles = oilers;
		},()=>{
			headMount.localEulerAngles = Vector3.zero;
		});
	}

    public void bootstrapDidComplete()
    {
        playerMovement.fingerDown = false;
        guns.canShoot(false);
    }

    /// <summary>
    /// The flash coroutine is what turns unbreakable off again; if two are running, the first to
    /// finish clears it.
    /// </summary>
    public void unbreakableForSeconds(float time)
    {

        setUnbreakable(true);

        StartCoroutine(flash(time));

    }

    /// <summary>
    /// Each cycle shows the flash material for one frame and counts it as 1/60 second whatever the
    /// real frame time, then shows the normal materials for flashInterval. From 1.5, five 0.107
    /// cycles reach about 0.97, after which the interval drops to 0.04 and the material changes
    /// faster until the duration is used up.
    /// </summary>
    IEnumerator flash(float duration)
    {
        float flashIncrement = 0.016666668f;
        float flashInterval = 0.09f;

        while(duration > 0) {
            if(duration < 1)
            {
                flashInterval = 0.04f;
            }
            shipMount.setMeshMaterial(flashMaterial);
            swapper.changeMaterialOnAllFrames(flashMaterial);

            yield return null;
            duration -= flashIncrement;
            // The ship mesh always returns to regularMaterial, while the head frames take gold
            // when usingGoldPilot is set.
            shipMount.setMeshMaterial(regularMaterial);
            swapper.changeMaterialOnAllFrames(usingGoldPilot ? goldMaterial : regularMaterial);
            yield return new WaitForSeconds(flashInterval);
            duration -= flashInterval;
        }
        setUnbreakable(false);
    }

    public void setUnbreakable(bool isUnbreakable)
    {
        unbreakable = isUnbreakable;
        playerMovement.playerIsUnbreakable = isUnbreakable;
    }

    void continuePlayerNotification(object note){

		MDebug.LogYellow ("PlayerController.continuePlayerNotification()");
		
		// Clears first, which resets health, extra life and isDead and disarms the guns, then
		// restarts sounds, movement and the head; clearing also hides the shield, so it is shown
		// again here.
		clearPlayerNotification (note);
		startFlavorSounds ();
		startLoopSounds ();
		playerMovement.restart ();
		resetHead ();
		if (shieldVisual != null) {
			shieldVisual.SetActive (true);
		}
        setTouchupParticlesActive(false, false);
    }

    /// <summary>
    /// isDead is cleared before touchUp, so touchUp can start the charge-up build particles if the
    /// game is in play mode and charge-up is on.
    /// </summary>
    void clearPlayerNotification(object note){

		MDebug.LogYellow ("PlayerController.clearPlayerNotification()");
		if (shieldVisual != null) {
			shieldVisual.SetActive (false);			
		}
		playerHealth.restart ();
		playerMovement.playerDied ();
		resetHead ();
        setTouchupParticlesActive(false, false);
        isDead = false;
        extraLifeControl.reset ();
		touchUp ();
		// Reaches this object and all of its children; makeYourPeace and endedDailyMission send
		// false.
		gameObject.BroadcastMessage ("activateSecondaryMovement",true,SendMessageOptions.DontRequireReceiver);
	}

    public void setTouchupParticlesActive(bool build, bool max)
    {
        // When charge-up is disabled, both systems keep whatever state they had.
        if (!chargeUpEnabled) { return; }
        if (touchUpParticlesBuild != null)
        {
            touchUpParticlesBuild.gameObject.SetActive(build);
        }
        if (touchUpParticlesMax != null)
        {
            touchUpParticlesMax.gameObject.SetActive(max);
        }
    }

    /// <summary>
    /// Unlike continue, this does not clear the player, so isDead and health are left as they are.
    /// Charge-up is re-enabled before the particles are hidden so that the hide takes effect, and
    /// gun level, missile damage and the killer ID are reset.
    /// </summary>
    void restartPlayerNotification(object note){

		MDebug.LogPink ("RESTART PLAYER");

		startFlavorSounds ();
		startLoopSounds ();
		playerMovement.restart ();
		resetHead ();
		if (shieldVisual != null) {
			shieldVisual.SetActive (true);			
		}

        chargeUpEnabled = true;

        setTouchupParticlesActive(false, false);

        guns.setGunLevelNormal ();
        saturnMissiles.resetMissileDamage();

        killedByEnemyID = string.Empty;
    }

    // Update is called once per frame
    void Update () {
        // Pitch falls as speed rises: if pitchVsVelocity gives 0.2 at the current speed, the gun
        // and engine sources play at 0.8.
        playerMovement.updatePosition();

        filteredVelocity = playerMovement.instantaneousVelocity.magnitude;
		if (guns.currentGunSource != null) {
			guns.currentGunSource.setPitch (1f - pitchVsVelocity.Evaluate (filteredVelocity));
		}
		if (shipMount.sourceController != null) {
			shipMount.sourceController.setPitch (1f - pitchVsVelocity.Evaluate (filteredVelocity));
		}

        // Controller fire is mapped onto the touch handlers; if press and release land in the same
        // frame, touchDown runs before touchUp.
        if (ConfigurationController.PaxMode || ControllerSupportManager.instance.LastInputType == ControllerSupportManager.InputType.Controller)
        {
            if (ControllerSupportManager.instance.fireWasPressed)
            {
                touchDown();
            } 
            if (ControllerSupportManager.instance.fireWasReleased)
            {
                touchUp();
            }
        }
    }

    public void bulletHit (Bullet theBullet){
		// The bullet is exploded even when the hit is then ignored, so it is always used up.
		if (theBullet.isExploded) {	return;	}


		theBullet.explode (gameObject);
		if (isDead) {return;}
		if (unbreakable) {return;}

		if (godMode) {return;}

        killedByEnemyID = theBullet.firedBy;

        NotificationServer.instance.postNotification("cameraShakeNotification");

		// A stored extra life absorbs the hit and grants 1.5 seconds of invulnerability; damage is
		// taken only when none is left.
		if (extraLifeControl.hasExtraLife ()) {
			extraLifeControl.consumeExtraLife ();
			unbreakableForSeconds (1.5f);
		} else {
			playerHealth.takeHit (theBullet.damage);
		}
    }


	/// <summary>
	/// Unlike bulletHit, the camera shake and killer ID happen before the god-mode and unbreakable
	/// checks.
	/// </summary>
	public void hitEnemyPlane(EnemyCollider theEnemy){
		if (theEnemy.hasExploded) {return;}

		theEnemy.explode (gameObject);
		if (isDead) {return;}

        killedByEnemyID = theEnemy.myController.enemyID;

        NotificationServer.instance.postNotification("cameraShakeNotification");

		if (godMode) {return;}
		if (unbreakable) {return;}

		if (extraLifeControl.hasExtraLife ()) {
			extraLifeControl.consumeExtraLife ();
			unbreakableForSeconds (1.5f);
        } else {
			playerHealth.takeHit (theEnemy.damage);
		}
	}


    /// <summary>
    /// Inactive colliders are skipped. Checks run in the order bullet, enemy, powerup tag, then
    /// objective tag, and the first match returns.
    /// </summary>
    public void OnTriggerEnter (Collider other){
		
		if (!other.gameObject.activeInHierarchy) {return;}
		
		//check to see if it's a bullet
		Bullet otherAsBullet = other.GetComponent<Bullet>();
		if (otherAsBullet != null) {

            bulletHit(otherAsBullet);
			return;
		}
		
		//check to see if it's an enemy (will need to change this when planes get sophisticated)
		EnemyCollider otherAsEnemy = other.GetComponent<EnemyCollider>();
		if (otherAsEnemy != null) {
            hitEnemyPlane(otherAsEnemy);
            return;
		}
		//check to see if it's a powerup (will need to change this when planes get sophisticated)

		if (other.tag == "powerup") {
			// Searches upwards, so a powerup collider may sit on a child of the Powerup object.
			Powerup powerUp = other.gameObject.GetComponentInParent(typeof(Powerup)) as Powerup;
            //if powerUp is busted it could mean that: 
            //-> scenery has dropped down a layer level due to a busted prefab
            //-> powerup is a child and it's missing the Powerup component on itself or on the prefab root
            if (powerUp == null) {
				MDebug.LogError("POWERUP IS BUSTED!! " + other.gameObject.transform.parent.parent.parent.name);
				return;
			}
	        powerUp.applyPowerupToPlayer(this);
			return;
		}


		if (other.tag == "ObjectiveGoal") {
			ObjectiveGoal objectiveGoal = other.GetComponentInParent<ObjectiveGoal> ();
			objectiveGoal.PlayerEnter (this);
			return;
		}

	}

    public void OnTriggerExit(Collider other) {       

        // Only objective goals react to the player leaving.
        if (other.tag == "ObjectiveGoal") {
            ObjectiveGoal objectiveGoal = other.GetComponentInParent<ObjectiveGoal>();
            objectiveGoal.PlayerExit();
            return;
        }
    }

    public void startLoopSounds()
    {
		// Stops any running loop first, so at most one loop tracked by this controller plays at a
		// time.
		stopLoopSounds ();
		loopController = SoundController.instance.playPlayerLoopEvent(currentCharacterBaseID);

    }

    public void stopLoopSounds()
    {
		if (loopController != null) {
			loopController.stopSource ();			
		}
		loopController = null;
    }

    public void startFlavorSounds() {
        stopFlavorSounds();
        // With the default bounds, the first flavor sound plays 5 to 15 seconds after start.
        float delay = Random.Range(minFlavourInterval, maxFlavourInterval);
        flavorSoundPlayer = AnimationHelper.playAfterDelay(this, delay, () => { playFlavorSound(true); });
    }

    /// <summary>
    /// With repeat set, each play schedules the next one after a fresh random delay, so the chain
    /// runs until stopFlavorSounds cancels the stored handle.
    /// </summary>
    public void playFlavorSound(bool repeat) {
        SoundController.instance.playPlayerFlavorEvent(currentCharacterBaseID);
        if (repeat) {
            float delay = Random.Range(minFlavourInterval, maxFlavourInterval);
            flavorSoundPlayer = AnimationHelper.playAfterDelay(this, delay, () => { playFlavorSound(true); });
        } else {
            flavorSoundPlayer = null;
        }
    }



    public void stopFlavorSounds(){
		if (flavorSoundPlayer != null) {
			StopCoroutine (flavorSoundPlayer);
		}
		flavorSoundPlayer= null;
	}

	public void enemyKillSound(){

		// The sound plays when the draw is at or below the weight: with a range of 0 to 100 and a
		// weight of 25, about one kill in four.
		float rand = Random.Range(killMinRange,killMaxRange);
		if (rand <= killSoundWeight) {
			SoundController.instance.playPlayerKillSound (currentCharacterBaseID);
		}
	}

	/// <summary>
	/// Full death sequence, guarded so it runs once until a clear. It disarms the guns, counts the
	/// death overall and for this character, plays the explosion, prepares the death camera, and
	/// schedules timed steps.
	/// </summary>
	public void makeYourPeace(){
        if (isDead) {return;}
		isDead = true;
        setTouchupParticlesActive(false, false);
        SetGoldSparkles(false);
		transform.parent.SendMessageUpwards("makeYourPeace", SendMessageOptions.DontRequireReceiver);
		guns.playerDeath ();
        EconomyController.incrementTotalDeaths(1);
        EconomyController.incrementPlayerCharacterDeaths(currentCharacterID, 1);
        if (shieldVisual != null) {
			shieldVisual.SetActive (false);			
		}
		gameObject.BroadcastMessage("activateSecondaryMovement",false,SendMessageOptions.DontRequireReceiver);
        playerMovement.playerDied();
		AnimationHelper.playThenDeactivate (mainExplosion);


        SoundController.playSoundEvent (explosionSound );

        // The head flies toward the main camera in headDeathSpin.
        headDeathDestination = GameController.instance.mainCamera.transform;

        deathCam.prepareShot();

        // At 0.1 seconds the ship hides and the head spin starts; the death photo fires at the
        // randomized delay, and the character's death sound plays at 1 second.
        AnimationHelper.playAfterDelay (this, 0.1f, () => {
			planeFall ();
		});

		// The collider goes off at once, so further triggers cannot reach the dead player.
		colliderMount.gameObject.SetActive (false);

        float delay = deathPhotoDelay + Random.Range(-deathPhotoDelayRandomness, deathPhotoDelayRandomness);

        AnimationHelper.playAfterDelay(this, delay, () => {
            StartCoroutine(deathCam.takePhoto());
        });

        NotificationServer.instance.postNotification ("PlayerDidDieNotification");
		GameController.instance.playerDidDie ();

        AnimationHelper.playAfterDelay (this, 0.1f, () => {
			headDeathSpin ();
		});

		AnimationHelper.playAfterDelay (this, 1, () => {
			SoundController.instance.playPlayerDeathEvent(currentCharacterBaseID);
		});

		stopLoopSounds ();
		stopFlavorSounds ();
    }

    /// <summary>
    /// Plays the same death visuals as makeYourPeace but skips the death counters, the photo,
    /// GameController.playerDidDie and the death voice. It also hides the health component's shield
    /// visuals.
    /// </summary>
    public void endedDailyMission() {
        if (isDead) { return; }
        isDead = true;
        setTouchupParticlesActive(false, false);
        transform.parent.SendMessageUpwards("makeYourPeace", SendMessageOptions.DontRequireReceiver);
        guns.playerDeath();
        if (shieldVisual != null) {
            shieldVisual.SetActive(false);
        }
        if (playerHealth != null && playerHealth.shieldVisuals != null) {
            playerHealth.shieldVisuals.SetActive(false);
        }
        gameObject.BroadcastMessage("activateSecondaryMovement", false, SendMessageOptions.DontRequireReceiver);
        playerMovement.playerDied();
        AnimationHelper.playThenDeactivate(mainExplosion);


        SoundController.playSoundEvent(explosionSound);

        headDeathDestination = GameController.instance.mainCamera.transform;

        AnimationHelper.playAfterDelay(this, 0.1f, () => {
            planeFall();
        });

        colliderMount.gameObject.SetActive(false);

        

        NotificationServer.instance.postNotification("PlayerDidDieNotification");

       AnimationHelper.playAfterDelay(this, 0.1f, () => {
            headDeathSpin();
        });

        stopLoopSounds();
        stopFlavorSounds();

        // Set last, after the particles were hidden, because setTouchupParticlesActive ignores
        // calls once this flag is false.
        chargeUpEnabled = false;
    }

    public void playerWillMoveToFitoutPosition(){
		shipMount.moveToFitout (true);
		resetHead ();
    }

    public void playerWillMoveToGameplayPosition(){
		MDebug.LogYellow ("PlayerController.playerWillMoveToGameplayPosition()");
		shipMount.moveToFitout (false);
    }

    /// <summary>
    /// suppressHeadReset is cleared first so that the resetHead calls inside clear and restart take
    /// effect. The player then gets a 0.2 second invulnerability window at mission start.
    /// </summary>
    public void playerWillMoveToDailyMissionPosition() {
        MDebug.LogYellow("PlayerController.playerWillMoveToDailyMissionPosition()");
        suppressHeadReset = false;
        object nothing = new object();
        clearPlayerNotification(nothing);
        restartPlayerNotification(nothing);

        playerMovement.dailyMissionStart();
        unbreakableForSeconds(0.2f);
    }


	public void SetGoldSparkles(bool active)
	{
		// Uses Unity's object truth test, so an unassigned or destroyed sparkles object is
		// skipped.
		if (goldSparkles)
		{
			goldSparkles.SetActive(active);
			if (active)
				goldSparkles.GetComponentInChildren<ParticleSystem>().Play();
		}
	}


    /// <summary>
    /// Returns immediately while suppressHeadReset is set. Otherwise it restores the cached head
    /// pose, shows the ship and restarts its engine, re-enables the collider, and restarts the
    /// head's model-swap animation in the gold or regular material.
    /// </summary>
    public void resetHead()
    {
        if (suppressHeadReset) { return; }
        MDebug.LogYellow("PlayerController.resetHead()");
        headMount.gameObject.SetActive(true);
        headMount.localEulerAngles = headMountResetOilers;
        headMount.localPosition = headMountReset;
        shipMount.gameObject.SetActive(true);
        shipMount.startShipEngine();
        shipMount.setMeshMaterial(regularMaterial);

        CharacterHead head = headMount.GetComponentInChildren<CharacterHead>();
        MDebug.Log("PlayerController.resetHead() head: " + head);
        if (head)
        {
            // This local shadows the swapper field and targets the head's own animation component.
            ModelSwapAnimation swapper = head.GetComponent<ModelSwapAnimation>();
            if (swapper != null)
            {
                swapper.stopAnimation();
                swapper.changeMaterialOnAllFrames(usingGoldPilot ? goldMaterial : regularMaterial);
                swapper.prepModels();
                swapper.startAnimation();
            }
        }
            colliderMount.gameObject.SetActive(true);
    }

	public void planeFall(){
		shipMount.gameObject.SetActive(false);
		shipMount.stopShipEngine();
    }

    /// <summary>
    /// LookAt is used only to compute the end rotation; the first lerp step puts the rotation back
    /// to the start value.
    /// </summary>
    public void headDeathSpin() {
        Vector3 start = headMount.position;
        Vector3 end = headDeathDestination.position;
        Quaternion startRotation = headMount.rotation;
        headMount.LookAt(end);
        Quaternion endRotation = headMount.rotation;

        // Nudges the target 0.2 toward the centre and 0.2 down: a head at x = 1.5 aims 0.2 left of
        // the camera.
        if (start.x > 0) {
            end.x -= 0.2f;
        } else {
            end.x += 0.2f;
        }

        end.y -= 0.2f;

        AnimationHelper.lerpMe(this, 0.85f, headPopCurve, (float lerpValue) => {
            headMount.position = Vector3.Lerp(start, end, lerpValue);            
            // Adding 0.1 makes the rotation lead the movement, and because Slerp clamps t, it
            // reaches the end rotation at 0.9. The head is hidden when the lerp ends and comes
            // back with resetHead.
            headMount.rotation = Quaternion.Slerp(startRotation, endRotation, lerpValue + 0.1f);
        }, () => {
            headMount.gameObject.SetActive(false);
        });
    }
}
