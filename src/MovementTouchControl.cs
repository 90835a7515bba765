/*
 * Moves the player's ship from touch, gamepad or keyboard input and switches it between a fitout
 * display spot and the gameplay spot. Notifications registered in initializeMover start those
 * moves. touchDown and touchUp record the finger state, and moveToPosition turns each touch into
 * destinationPosition. updateWhileAlive moves the ship toward that destination every frame. While
 * the finger is lifted it builds up fingerUptime and shakes the camera; the next press or fire
 * button then fires missiles in proportion to that time. A charge sound runs in two stages, a
 * start clip followed by a loop, and stopSounds cancels both.
 */
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
public class MovementTouchControl : Movement
{
    public float zSpeed = 1;
    public float fingerOffsetAdjust = 1.5f;
    public float fingerOffsetBase = 0.5f;

    public bool relativeControlMode;
    public float stickSensitivity = 1;
    public float stickPowerCurve = 1.333f;
    public Vector3 relativeModeOffset = Vector3.zero;

    public Vector3 instantaneousVelocity = Vector3.zero;
    Vector3 pos = Vector3.zero;

    /// <summary>
    /// Target the ship moves toward; set by touches, notifications and stick input, and pulled into
    /// the playable area by filterPlayerPosition.
    /// </summary>
    Vector3 destinationPosition;
    public Transform playerHome;
    public Transform fitoutHome;
    public Transform bonusHome;
    public Transform playerGeometryMount;
    public Transform fitoutHomeExit;
    public Vector3 fitoutRotation;
    public bool fingerDown;

    public float keyboardAcceleration;
    public float keyboardMaxSpeed;
    Vector3 keyboardCurrVelocity;

    #region fingerUpGun
    public float distanceFromHomeCutoff = 6f;
    /// <summary>
    /// Seconds the finger has been up while charging; converted to a missile count and cleared
    /// whenever the charge is released.
    /// </summary>
    public float fingerUptime;
    public float minimumUptimeToShoot = 2f;
    public float uptimePerMissile = .5f;
    public SaturnMissiles fingerUpGun;
    public bool ignoreInput;

    public bool playerIsUnbreakable;

    public AnimationCurve cameraShakeOnFingerUp;
    bool shakeNeedsPrep = true;
    bool playerIsAtFitout;

    public float missileFastChargeMultiplier = 2;
    #endregion

    SpecialCharacterController specials;

    #region chargeUp Overdrive
    PlayerController thePlayer;
    /// <summary>
    /// Set by touchDown so that the first moveToPosition after a press records the ship-to-finger
    /// offset in relative mode.
    /// </summary>
    bool calculateRelativeOffset;
    public SoundEventType chargeUpSound, chargeStartSound;
    AudioSourceController
        chargeSource,
        chargeStartSource;

    Coroutine startChargeLoopCoroutine;
    #endregion
    /// <summary>
    /// Looks up any unassigned home transforms by tag, turns updating off and subscribes to the
    /// game notifications. It ends by applying the saved control style. Pausing releases a held
    /// touch and stops the charge particles and sounds; unpausing presses again only if the finger
    /// is still down.
    /// </summary>
    public override void initializeMover()
    {
        if (playerHome == null) playerHome = GameObject.FindGameObjectWithTag("playerHome").transform;
        if (fitoutHome == null) fitoutHome = GameObject.FindGameObjectWithTag("fitoutHome").transform;
        if (bonusHome == null) bonusHome = GameObject.FindGameObjectWithTag("bonusHome").transform;
        if (fitoutHomeExit == null) fitoutHomeExit = GameObject.FindGameObjectWithTag("fitoutExit").transform;

        MDebug.LogPink("initializeMover CAN UPDATE FALSE!!!!!!", null);
        canUpdate = false;

        NotificationServer.instance.addObserver(gameObject, "GameShouldClearNotification", gameClearNotification);
        NotificationServer.instance.addObserver(gameObject, "FirstPlayerInputNotification", firstPlayerInputNotification);
        NotificationServer.instance.addObserver(gameObject, "BonusRoundWillStartNotification", bonusRoundStart);
        NotificationServer.instance.addObserver(gameObject, "ContinueWillStartNotification", continueShouldStart);
        NotificationServer.instance.addObserver(gameObject, "TutorialWillStartNotification", tutorialRoundStart);
        NotificationServer.instance.addObserver(gameObject, "ControlStylePreferencesDidChangeNotification", controlPrefsDidChange);
        NotificationServer.instance.addObserver(gameObject, "PlayerShouldMoveToFitoutPosition", movePlayerToFitout);
        NotificationServer.instance.addObserver(gameObject, "PauseGameNotification", note =>
        {
            if (thePlayer == null) thePlayer = GetComponent<PlayerController>();
            if (fingerDown) thePlayer.touchUp();
            thePlayer.touchUpParticlesMax.Stop();
            thePlayer.touchUpParticlesBuild.Stop();
            stopSounds();
        });
        NotificationServer.instance.addObserver(gameObject, "UnpauseGameNotification", note =>
        {
            if (!fingerDown) return;
            if (thePlayer == null) thePlayer = GetComponent<PlayerController>();
            thePlayer.touchDown();
        });
        controlPrefsDidChange();
    }

    /// <summary>
    /// A saved DirectControl of 1, or no saved value, gives absolute finger tracking; any other
    /// value gives relative dragging.
    /// </summary>
    void controlPrefsDidChange()
    {
        if (PlayerPrefs.GetInt("DirectControl", 1) == 1)
        {
            relativeControlMode = false;
        }
        else
        {
            relativeControlMode = true;
        }
    }

    /// <summary>
    /// Aims the ship at bonusHome. movePlayerToGamePlay does nothing unless the ship is currently
    /// at the fitout.
    /// </summary>
    public void continueShouldStart(object note)
    {
        destinationPosition = bonusHome.position;
        movePlayerToGamePlay();
    }

    public void bonusRoundStart(object note)
    {
        destinationPosition = bonusHome.position;
        movePlayerToGamePlay();
    }

    /// <summary>
    /// Forces playerIsAtFitout so the move to gameplay always runs, even if the ship never went to
    /// the fitout.
    /// </summary>
    public void tutorialRoundStart(object note)
    {
        destinationPosition = bonusHome.position;
        playerIsAtFitout = true;
        movePlayerToGamePlay();
    }

    /// <summary>
    /// Runs once per visit to the fitout; the flag guard turns repeat calls into no-ops.
    /// StopAllCoroutines cancels any fitout exit animation still running before the ship snaps to
    /// playerHome and input is re-enabled.
    /// </summary>
    public void movePlayerToGamePlay()
    {
        if (!playerIsAtFitout) return;
        playerIsAtFitout = false;
        StopAllCoroutines();
        ignoreInput = false;
        transform.position = playerHome.position;
        transform.rotation = playerHome.rotation;
        playerGeometryMount.localEulerAngles = Vector3.zero;
        if (thePlayer == null) thePlayer = GetComponent<PlayerController>();
        // Presses on the controller, then releases it straight away when no finger is down, so the
        // controller ends up matching the real finger state.
        thePlayer.touchDown();
        if (!fingerDown)
        {
            thePlayer.touchUp();

            // Eases from playerHome toward destinationPosition over 0.25 s. Each step lerps from
            // the current position, so the ship closes in faster than a straight line.
            AnimationHelper.lerpMe(this, .25f, lerpValue =>
            {
                transform.position = Vector3.Lerp(transform.position, destinationPosition, lerpValue);
            }, () => { }, AnimationHelper.instance.easeIn);
        }

        SendMessage("playerWillMoveToGameplayPosition");
    }

    public void dailyMissionStart()
    {
        destinationPosition = bonusHome.position;
        playerIsAtFitout = true;
        movePlayerToGamePlay();
    }

    public void gameClearNotification(object note)
    {
        MDebug.LogPink("gameClearNotification CAN UPDATE FALSE!!!!!!", null);
        canUpdate = false;
        stopSounds();
    }

    /// <summary>
    /// The Application.isPlaying checks let this run outside play mode. ignoreInput stays true
    /// until movePlayerToGamePlay clears it, which blocks touches and per-frame movement. The ship
    /// is raised by a height-based offset, and destinationPosition is set to where it now stands so
    /// nothing pulls it away.
    /// </summary>
    public void movePlayerToFitout(object note)
    {
        if (specials == null) specials = SpecialCharacterController.instance;
        if (Application.isPlaying) StopAllCoroutines();
        fingerUptime = 0f;
        ignoreInput = true;
        playerIsAtFitout = true;
        string key = GameController.instance.currentCharacterKey;
        int h = specials.heightForHead(key);
        float yOffset = fitoutOffset(h);
        var y = fitoutHome.position;
        y.y += yOffset;
        transform.position = y;
        transform.rotation = fitoutHome.rotation;

        destinationPosition = transform.position;

        playerGeometryMount.localEulerAngles = fitoutRotation;
        if (Application.isPlaying)
            SendMessage("playerWillMoveToFitoutPosition", SendMessageOptions.DontRequireReceiver);
    }

    //height: 1-6
    public float fitoutOffset(int height)
    {
        float h1 = EnvironmentController.floatForKey("fitout offset for height 1");
        float h6 = EnvironmentController.floatForKey("fitout offset for height 6");
        float fChar = (height - 1f) / 5f;

        return Mathf.Lerp(h1, h6, fChar);
    }

    /// <summary>
    /// In relative mode the first touch after a press stores the ship-to-finger offset, which
    /// updateWhileAlive adds back, so the ship keeps its distance from the finger. In absolute mode
    /// the target is pushed forward in z by an amount that grows with screenPoint.y. With the
    /// defaults and y = 0.5, that is Lerp(0.5, 2.0, 0.5) = 1.25.
    /// </summary>
    public void moveToPosition(Vector3 newPos, Vector3 screenPoint)
    {
        destinationPosition = newPos;
        if (relativeControlMode)
        {
            if (calculateRelativeOffset)
            {
                relativeModeOffset = transform.position - newPos;
                calculateRelativeOffset = false;
            }
        }
        else
        {
            destinationPosition.z += Mathf.Lerp(fingerOffsetBase, fingerOffsetAdjust + fingerOffsetBase, screenPoint.y);
        }
    }

    /// <summary>
    /// Only acts at the fitout. The ship slides to the exit point over 0.25 s, then the charge is
    /// cleared and the ship goes to gameplay. A game-start event is logged only when no daily
    /// mission is active.
    /// </summary>
    public void firstPlayerInputNotification(object note)
    {
        if (!playerIsAtFitout) return;

        AnimationHelper.lerpMe(this, .25f, lerpValue =>
        {
            transform.position = Vector3.Lerp(fitoutHome.position, fitoutHomeExit.position, lerpValue);
        }, () =>
        {
            fingerUptime = 0f;
            movePlayerToGamePlay();
            var dm = SingletonMono<DailyMissionController>.instance.currentDailyMission;
            if (dm == null) ShootySkiesAnalyticsController.instance.logEventGameStarted();
        }, AnimationHelper.instance.easeIn);
    }

    /// <summary>
    /// stopSounds and fingerDown run before the ignoreInput and pause checks, so the finger state
    /// stays correct even while input is ignored.
    /// </summary>
    public void touchDown()
    {
        stopSounds();
        fingerDown = true;
        if (ignoreInput) return;
        if (GameController.instance.gameIsPaused) return;
        if (thePlayer == null) thePlayer = GetComponent<PlayerController>();
        thePlayer.touchDown();
        calculateRelativeOffset = true;
    }

    /// <summary>
    /// The charge sound starts only for a live player; the chargeUpEnabled check inside
    /// startFingerUpSound gates it further.
    /// </summary>
    public void touchUp()
    {
        fingerDown = false;
        if (ignoreInput) return;
        if (GameController.instance.gameIsPaused) return;
        if (thePlayer == null) thePlayer = GetComponent<PlayerController>();
        thePlayer.touchUp();
        if (!thePlayer.isDead) startFingerUpSound();
    }

    /// <summary>
    /// Plays the start clip, then after exactly its clip length starts the loop. The coroutine
    /// handle is kept so stopSounds can cancel the loop before it begins. If the start clip returns
    /// no source, no loop is scheduled.
    /// </summary>
    void startFingerUpSound()
    {
        stopSounds();
        if (this == null) return;
        if (thePlayer == null) return;
        if (!thePlayer.chargeUpEnabled) return;

        chargeStartSource = SoundController.playSoundEvent(chargeStartSound);
        if (chargeStartSource == null) return;
        float prestartTime = chargeStartSource.clipLength();
        startChargeLoopCoroutine = AnimationHelper.playAfterDelay(this, prestartTime, () =>
        {
            chargeStartSource = null;
            startChargeLoopCoroutine = null;

            chargeSource = SoundController.playSoundEvent(chargeUpSound);
        });
    }

    /// <summary>
    /// Cancels the pending loop and stops both sources. Clearing the fields afterwards means a
    /// repeat call only does null checks.
    /// </summary>
    public void stopSounds()
    {
        if (startChargeLoopCoroutine != null) StopCoroutine(startChargeLoopCoroutine);
        startChargeLoopCoroutine = null;
        if (chargeSource != null) chargeSource.stopSource();
        if (chargeStartSource != null) chargeStartSource.stopSource();
        chargeSource = null;
        chargeStartSource = null;
    }

    public void playerDied()
    {
        stopSounds();
    }

    /// <summary>
    /// One missile per uptimePerMissile seconds, rounded: 2.3 s at 0.5 s per missile gives
    /// RoundToInt(4.6) = 5.
    /// </summary>
    public void shootFingerUpGun()
    {
        fingerUpGun.missileCount = Mathf.RoundToInt(fingerUptime / uptimePerMissile);
        fingerUpGun.gameObject.SetActive(true);
        fingerUpGun.restart();
        fingerUpGun.activateShooting(true);
        fingerUptime = 0f;
    }

    Vector3 gamepadvector;

    Vector3 cameraOriginalPosition;
    /// <summary>
    /// Reshapes the stick so that its length becomes mag^stickPowerCurve while its direction stays
    /// the same. A half tilt with the default 1.333 gives about 0.397, which makes small tilts
    /// finer. The result is then scaled by sensitivity and frame time.
    /// </summary>
    public override void updateWhileAlive()
    {
        Vector2 movement = SingletonMono<ControllerSupportManager>.instance.PlayerActions.Navigate.Vector;
        float mag = movement.magnitude;
        if (mag > 0f) movement *= Mathf.Pow(mag, stickPowerCurve) / mag;
        gamepadvector = new Vector3(movement.x, 0f, movement.y) * stickSensitivity * Time.deltaTime;

        if (ignoreInput) return;
        if (GameController.instance.gameIsPaused) return;
        bool fireButtonPressed = SingletonMono<ControllerSupportManager>.instance.fireIsPressed;
        // A press or fire button releases the charge. Missiles fire only if more than
        // minimumUptimeToShoot seconds have built up, but the uptime resets either way.
        // shakeNeedsPrep is re-armed so the next lift saves the camera position again.
        if (fingerDown || fireButtonPressed)
        {
            if (thePlayer.chargeUpEnabled)
            {
                shakeNeedsPrep = true;
                if (fingerUptime > minimumUptimeToShoot)
                {
                    shootFingerUpGun();
                    resetCamera();
                }

                fingerUptime = 0;
            }
        }

        if (fingerDown)
        {
            // Relative mode places the ship directly at finger plus offset, kept inside the play
            // area; it does not ease toward it.
            if (relativeControlMode)
            {
                pos.x = destinationPosition.x + relativeModeOffset.x;
                pos.z = destinationPosition.z + relativeModeOffset.z;
                pos.y = destinationPosition.y;

                instantaneousVelocity = pos - transform.position;
                transform.position = filterPlayerPosition(pos);
            }
            else
            {
                // Eases a fraction speed·deltaTime of the remaining gap each frame; for example,
                // speed 10 at 60 fps covers about a sixth of the gap per frame.
                pos.x = Mathf.Lerp(transform.position.x, destinationPosition.x, speed * Time.deltaTime);
                pos.z = Mathf.Lerp(transform.position.z, destinationPosition.z, zSpeed * Time.deltaTime);
                pos.y = destinationPosition.y;

                instantaneousVelocity = pos - transform.position;
                transform.position = pos;
            }
        }
        else if (!fireButtonPressed)//finger up
        {
            // Charging happens only while the finger and fire button are both up, and not while
            // unbreakable. The shake distance comes from the curve at the current uptime.
            if (!playerIsUnbreakable && thePlayer.chargeUpEnabled)
            {
                if (shakeNeedsPrep)
                {
                    prepShake();
                    shakeNeedsPrep = false;
                }
                shakeCamera(cameraShakeOnFingerUp.Evaluate(fingerUptime));

                fingerUptime += Time.deltaTime;
                if (SingletonMono<DailyMissionController>.instance &&
                    SingletonMono<DailyMissionController>.instance.ModifierIsActive("MissilesFastCharge"))
                {
                    // Adds (multiplier − 1)·deltaTime on top of the normal step, so the total rate
                    // equals the multiplier; the default 2 charges at twice real time.
                    fingerUptime += Time.deltaTime * (missileFastChargeMultiplier - 1);
                }

                // Max-charge particles start once the missile count a release would fire reaches
                // the gun's threshold.
                if (Mathf.RoundToInt(fingerUptime / uptimePerMissile) >= fingerUpGun.minMissilesForMaxVaccuum)
                {
                    if (thePlayer == null) thePlayer = GetComponent<PlayerController>();
                    {
                        if (thePlayer.touchUpParticlesMax != null)
                        {
                            thePlayer.touchUpParticlesMax.gameObject.SetActive(true);
                            thePlayer.touchUpParticlesMax.Play();
                        }
                    }
                }
            }
            instantaneousVelocity = Vector3.zero;
        }

        if (ConfigurationController.PaxMode && SingletonMono<ControllerSupportManager>.instance.LastInputType == ControllerSupportManager.InputType.Keyboard)
        {
            // Keyboard in PaxMode: the target velocity is capped at keyboardMaxSpeed, and the
            // current velocity moves toward it by keyboardAcceleration each frame, not scaled by
            // frame time.
            Vector3 destVelocity = Vector3.ClampMagnitude(SingletonMono<ControllerSupportManager>.instance.PlayerActions.Navigate.Vector, 1f) * keyboardMaxSpeed;
            // Up on the keys is forward on the play surface (z), as for the stick above.
            destVelocity = new Vector3(destVelocity.x, 0f, destVelocity.y);
            keyboardCurrVelocity = Vector3.MoveTowards(keyboardCurrVelocity, destVelocity, keyboardAcceleration);
            gamepadvector = keyboardCurrVelocity * Time.deltaTime;
        }
        // Runs after the touch branch. The stick or keyboard shift is added to the destination,
        // which is kept in bounds and then eased toward with the same lerp as absolute touch mode.
        if (ConfigurationController.PaxMode || SingletonMono<ControllerSupportManager>.instance.LastInputType == ControllerSupportManager.InputType.Controller)
        {
            destinationPosition += gamepadvector;
            destinationPosition = filterPlayerPosition(destinationPosition);
            pos.x = Mathf.Lerp(transform.position.x, destinationPosition.x, speed * Time.deltaTime);
            pos.z = Mathf.Lerp(transform.position.z, destinationPosition.z, zSpeed * Time.deltaTime);
            pos.y = destinationPosition.y;
            instantaneousVelocity = pos - transform.position;
            transform.position = pos;
        }
    }

    /// <summary>
    /// Saves the camera's local position, which shakeCamera jitters around and resetCamera
    /// restores.
    /// </summary>
    public void prepShake()
    {
        cameraOriginalPosition = Camera.main.transform.localPosition;
    }

    public void shakeCamera(float camShakeDistance)
    {
        // Offsets the camera in a random direction by exactly camShakeDistance each call.
        Camera.main.transform.localPosition = cameraOriginalPosition + Random.onUnitSphere * camShakeDistance;
    }

    public void resetCamera()
    {
        Camera.main.transform.localPosition = cameraOriginalPosition;
    }

    TouchEventCollector touchCollector;
    Ray raycastRay;
    RaycastHit theHit;

    /// <summary>
    /// Projects the point to viewport space and clamps it to the collector's allowed rectangle. It
    /// then casts a ray back through the clamped point against the input mask. The hit point is
    /// returned only when the ray hits the collector's own object; otherwise the original point is
    /// returned unchanged.
    /// </summary>
    Vector3 filterPlayerPosition(Vector3 original)
    {
        if (touchCollector == null) touchCollector = FindObjectOfType<TouchEventCollector>();

        Vector3 pointer = GameController.instance.mainCamera.WorldToViewportPoint(original);
        if (pointer.x > touchCollector.screenPointMax.x) pointer.x = touchCollector.screenPointMax.x;
        if (pointer.y > touchCollector.screenPointMax.y) pointer.y = touchCollector.screenPointMax.y;
        if (pointer.x < touchCollector.screenPointMin.x) pointer.x = touchCollector.screenPointMin.x;
        if (pointer.y < touchCollector.screenPointMin.y) pointer.y = touchCollector.screenPointMin.y;

        raycastRay = GameController.instance.mainCamera.ViewportPointToRay(pointer);

        if (Physics.Raycast(raycastRay, out theHit, touchCollector.raycastDistance, touchCollector.playerInputMask))
        {
            if (theHit.transform.gameObject != touchCollector.gameObject) return original;
            else return theHit.point;
        }
        else return original;
    }
}
