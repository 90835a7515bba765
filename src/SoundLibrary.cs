using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Linq;
using Ellavex;

/// <summary>
/// Central registry of sound effects and loops, looked up either by SoundEventType or by a string
/// key for a character, enemy, boss, wave or terrain. Call bootstrap before any event lookup,
/// otherwise the maps are empty and every play call does nothing.
/// </summary>
public class SoundLibrary : MonoBehaviour {
    /// <summary>
    /// Shared pitch offset, starting at 1. playSoundEventOnSource raises it by 0.01 per event and
    /// Update puts it back to 1 after 0.3s with no events. Because it is static, every instance
    /// shares it.
    /// </summary>
    public static float pitchAdd = 1.0f;

    public AudioMixerGroup musicGroup;
    public AudioMixerGroup fxGroup;
    public AudioMixerGroup envGroup;
    public AudioMixerGroup charGroup;
    public AudioMixerGroup uiGroup;

    #region Sound Category Bucket
    [Header("Explosions")]
    public PitchedAudioList     smallExplosions;           //Responsible for: small explosions
    public PitchedAudioList     medExplosions;             //Responsible for: med explosions 
    public PitchedAudioList     bigExplosions;             //Responsible for: big and boss explosions
    public PitchedAudioList     bulletHits;                //Responsible for: impacts & small explosions      
    public PitchedAudioList     playerExplosion;           //Responsible for: the player collider blow up. 
    public PitchedAudioList     fireworksExplosion;        //Responsible for: the fireworks boss explosion. 
    public PitchedAudioList     explosionHeavyMetal;       //Responsible for: the heavey metal skull hitting target
    [Header("Missiles")]
    public PitchedAudioList missileLaunch;                 //Responsible for: missile launch
    public PitchedAudioList playerMissileHit;              //Responsible for: missile target hit
    [Header("Coins")]
    public PitchedAudioList coinPickup;                    //Responsible for: individual coin pick up in doloop.
    public PitchedAudioList individualCoinSound;           //Responsible for: individual pickup sounds, doesn't vary with speed.
    public PitchedAudioList rareCoinDrop;                  //Responsible for supersize coin sound
    [Header("Tickets")]
    public PitchedAudioList ticketReward;                  //Responsible for: ticket reward sound.
    [Header("Button Clicks")]
    public PitchedAudioList buttonClickPositive;           //Responsible for: what happens when u clikc a game button.
    public PitchedAudioList buttonClickNegative;           //Responsible for: what happens when u clikc a game button.
    [Header("Panels")]
    public PitchedAudioList panelSlideIn;                  //Responsible for: what happens when a panel slides in.
    public PitchedAudioList panelSlideOut;                 //Responsible for: what happens when a panel slides out.
    [Header("Gun Loops")]
    public LoopedAudio  gunLoopTier1;                       //Responsible for: when the main loop for the gun is on progress
    public LoopedAudio  gunLoopTier2;                       //Responsible for: when the main loop for the gun is on progress
    public LoopedAudio  gunLoopTier3;                       //Responsible for: when the main loop for the gun is on progress
    public LoopedAudio  gunLoopTier4;                       //Responsible for: when the main loop for the gun is on progress
    [Header("Engine")]
    public LoopedAudio  defaultEngineLoop;                  //Responsible for: when the default engine loop has started.
    public PitchedAudioList  engineStart;                   //Responsible for: engine start sound.
    [Header("Charge Up")]
    public PitchedAudioList  chargeUpStart;                 //Responsible for: when the player begins a charge up process.
    public LoopedAudio       chargeUpLoop;                  //Responsible for: charge up loop. to be layered on events
    [Header("Pickups")]
    public PitchedAudioList  weaponsPickup;                 //Responsible for: the sound of the player getting a pickup from a box.
    public PitchedAudioList  wingcatPickup;                 //Responsible for: the sound of the player getting a wingspan pickup.
    [Header("Player Sounds")]
    public KeyedPitchedAudioList[]  playerDeathScreams;     //Responsible for: the sound of the player scream
    public KeyedPitchedAudioList[]  playerFlavorSounds;     //Responsible for: the flavor ambient random sounds of the player
    public KeyedLoopedAudio[] playerFlavorLoopSounds;       //Responsible for: the flavor ambient random sounds of the player
    public KeyedPitchedAudioList[] playerKillSounds;        //Responsible for: special kill sounds on bosses
    public PitchedAudioList playerRevive;                   //Responsible for: player revive sounds for dying bombup sequences
    public PitchedAudioList cameraSnap;                     //Responsible for: camera shutter snap
    
    [Header("Boss Sounds")]
    public KeyedPitchedAudioList[]  bossActionSounds;       //Responsible for: the Special attacks in bosses, including telegraphing. 

    [Header("Enemy Sounds")]
    public KeyedPitchedAudioList[]  enemyShootSounds;       //Responsible for: the enemy shoot shounds
    public KeyedPitchedAudioList[]  enemyFlavorSounds;      //Responsible for: the enemy flavor emmitted sounds from the enemy
    public KeyedPitchedAudioList[]  enemyAppearSounds;      //Responsible for: the enemy pop up sounds when they enter the level
    public KeyedPitchedAudioList[]  enemyKillSounds;        //Responsible for: the enemy death sound
    public KeyedLoopedAudio[]    enemyLoopSounds;           //Responsible for: the sound of the enemy flavor when they're in an active loop mode (mostly heavy fire)

    public KeyedLoopedAudio[] enemyWaveLoopSounds;          //Responsible for: loops that play when a wave is active. 

    [Header("Terrain")]
    public KeyedLoopedAudio[]  terrainLoopSounds;           //A vairetely of looped tracks for each terrain type

    [Header("Quest Box")]
    public PitchedAudioList questBoxTick;                   //Responsible for: quest box tick
    public PitchedAudioList questBoxSecondTick;             //Responsible for: quest box second tick
    public PitchedAudioList questBoxAnimation;              //Responsible for: the impact sound of tapping the box
    public PitchedAudioList questBoxComplete;               //Responsible for: quest box complete sound
    
    [Header("Mystery Box")]
    public PitchedAudioList mysteryBoxMove;
    public PitchedAudioList mysteryBoxDown;
    public PitchedAudioList mysteryBoxClawClick;
    public PitchedAudioList mysteryBoxActivate;
    public PitchedAudioList mysteryBoxGrab;
    public PitchedAudioList mysteryBoxRattle;
    public PitchedAudioList mysteryBoxExpand;
    public PitchedAudioList mysteryBoxExplode;

    [Header("Free Gift")]
    public PitchedAudioList freeGiftActivateEvent;          //Responsible for: When the user holds down the box, before it explodes
    public PitchedAudioList freeGiftExpandEvent;            //Responsible for: when the box starts exploding
    public PitchedAudioList freeGiftShakeEvent;             //Responsible for: when the player starts shaking the device to shower coins
    public PitchedAudioList freeGiftExplodeEvent;           //Responsible for: important finally when gift explodes and coins are spawned.
    public PitchedAudioList freeGiftBannerSound;            //Responsible for: celebration of gift.

    [Header("Unlock Sounds")]
    public PitchedAudioList newCharacterUnlockSound;        //Responsible for: when player unlocks or recieves a new character in their roster.
    public PitchedAudioList sameCharacterUnlockSound;       //Responsible for: when player already owns a character and they recieved a duplicated character from unlock.
    public PitchedAudioList unlockSecretCharacterEvent;     //Responsible for: when the player unlocks or gets a new limited edition character.
    public PitchedAudioList characterPackUnlockSound;       //Responsible for: the character pack unlock box burst sound effect
    public PitchedAudioList goldenCharacterUnlockSound;     //Responsible for: the character pack unlock box burst sound effect for a golden character

    [Header("Countdowns")]
    public PitchedAudioList countdownNumberChange;          //Responsible for: When the player gets in the game, and the numbers are changing before gameplay
    public PitchedAudioList countdownComplete;              //Responsible for: the banner sounds that play when go happens at start of game
    public PitchedAudioList reviveCountDownNumberChange;    //Responsible for: Countdown sounds in revive panel
    public PitchedAudioList reviveCountdownComplete;        //Responsible for: Countdown sounds in revive panel

    [Header("Misc")]
    public PitchedAudioList highScoreBanner;                //Responsible for: the sound that plays when you get a new high score.
    public PitchedAudioList carouselScrollTick;             //Responsible for: the tick sounds that plays in different carousel places like icon carousel and in quest box top coins
    public PitchedAudioList collectablePickup;              //Responsible for: the pickup sound for misc collectable items, in our case, animal bonus and item collect for now.

    [Header("Missiles, Guns etc")]
    public PitchedAudioList chainsaw;
    public PitchedAudioList chainsawHit;                    //Responsible for: the noise the chainsaw makes when it hits a target.
    public PitchedAudioList badgerLaunch;
    public PitchedAudioList missileTowTruckLaunch;
    public PitchedAudioList missileTowTruckHook;
    public PitchedAudioList missileFireworksLaunch;
    public PitchedAudioList missileFireworksHit;
    public PitchedAudioList bite;
    public PitchedAudioList pirateCannonBlast;
    public PitchedAudioList hyperRayFire;
    public PitchedAudioList ufoBossBeam;
    public PitchedAudioList zappulation;
    public PitchedAudioList bunnyblaster;               //Responsible for, well bunnyblaster sounds
    public PitchedAudioList rainbowVomit;               //Responsible for the strange unicorn missiles that just throw up colors.
    public PitchedAudioList cnyBossIceBullet;           //Responsible for the Frost that the CNY throws out
    public PitchedAudioList critterMorph;               //Responsible for the critter morph mechanic
    public PitchedAudioList necroSkeletonGun;           //Responsible for the necroskeleton bullets hitting your cake
    public PitchedAudioList heavyMetalBurst;
    public PitchedAudioList heavyMetalSkull;
    public PitchedAudioList heavyMetalSkullHoming;      //Responsible for the heavy metal skull thing that spawns in heavy metal lvl
    public PitchedAudioList bigMissiles;                //Responsible for the big missiles that drop down on you from the sky.

    [Header("Daily Missions")]
    public PitchedAudioList missionComplete;
    public PitchedAudioList missionFail;

    /// <summary>
    /// Events that bundle several sounds. bootstrap indexes them by lowercased eventKey, and also
    /// indexes any background loop by its lowercased loopID in eventMap.
    /// </summary>
    public List<CompoundSoundEvent> compoundSoundEvents;

    /// <summary>
    /// Seconds left before pitchAdd is reset. Each event sets it back to 0.3.
    /// </summary>
    float ticker = 0;

    /// <summary>
    /// Built in bootstrap, keyed by event type. A type with no entry is ignored by
    /// playSoundEventOnSource.
    /// </summary>
    private Dictionary<SoundEventType, System.Action<AudioSourceController, float> > soundActions = new Dictionary<SoundEventType, System.Action<AudioSourceController, float>>();
    /// <summary>
    /// Only holds compound-event background loops, keyed by lowercased loopID. Plain fields are not
    /// reachable through eventForKey.
    /// </summary>
    private Dictionary <string, PitchedAudioList> eventMap = new Dictionary<string, PitchedAudioList>();
    private Dictionary <string, CompoundSoundEvent> compoundMap = new Dictionary<string, CompoundSoundEvent>();
    /// <summary>
    /// The terrain loop chosen last time, remembered so the next pick for a matching terrain can
    /// avoid repeating it.
    /// </summary>
    private KeyedLoopedAudio lastPlayedTerrainLoop = null;

    #endregion

    #region Bootstrap
    /// <summary>
    /// Each method group below binds the list object in its field at this moment. Reassigning a
    /// field later does not change which list the map plays. Every field listed here must be
    /// assigned before this runs.
    /// </summary>
    public void bootstrap()
    {
        //Mystery Box Sounds
        soundActions[SoundEventType.mysteryBoxMove] =       mysteryBoxMove.playOnSourceWithVolume;
        soundActions[SoundEventType.mysteryBoxDown] =       mysteryBoxDown.playOnSourceWithVolume;
        soundActions[SoundEventType.mysteryBoxClawClick] =  mysteryBoxClawClick.playOnSourceWithVolume;
        soundActions[SoundEventType.mysteryBoxActivate] =   mysteryBoxActivate.playOnSourceWithVolume;
        soundActions[SoundEventType.mysteryBoxGrab] =       mysteryBoxGrab.playOnSourceWithVolume;
        soundActions[SoundEventType.mysteryBoxRattle] =     mysteryBoxRattle.playOnSourceWithVolume;
        soundActions[SoundEventType.mysteryBoxExpand] =     mysteryBoxExpand.playOnSourceWithVolume;
        soundActions[SoundEventType.mysteryBoxExplode] =    mysteryBoxExplode.playOnSourceWithVolume;

        //Explosions
        soundActions[SoundEventType.explosionSmall] =       smallExplosions.playOnSourceWithVolume;
        soundActions[SoundEventType.explosionMedium] =      medExplosions.playOnSourceWithVolume;
        soundActions[SoundEventType.explosionBig] =         bigExplosions.playOnSourceWithVolume;
        soundActions[SoundEventType.explosionHeavyMetal] =  explosionHeavyMetal.playOnSourceWithVolume;
        // Bullet hits are the only event routed through the bullet-pitch variant rather than the
        // plain volume one.
        soundActions[SoundEventType.bulletHit] =            bulletHits.playOnSourceWithVolumeBulletPitch;
        soundActions[SoundEventType.explosionPlayer] =      playerExplosion.playOnSourceWithVolume;
        soundActions[SoundEventType.explosionFireworks] =   fireworksExplosion.playOnSourceWithVolume;

        //Missiles
        soundActions[SoundEventType.missileLaunch] =        missileLaunch.playOnSourceWithVolume;
        soundActions[SoundEventType.playerMissileHit] =     playerMissileHit.playOnSourceWithVolume;

        //Coins
        soundActions[SoundEventType.coinPickup] =           coinPickup.playOnSourceWithVolume;

        //Tickets
        soundActions[SoundEventType.ticketReward] =           ticketReward.playOnSourceWithVolume;

        //ButtonClicks
        soundActions[SoundEventType.buttonClickPositive] =  buttonClickPositive.playOnSourceWithVolume;
        soundActions[SoundEventType.buttonClickNegative] =  buttonClickNegative.playOnSourceWithVolume;

        //Panels
        soundActions[SoundEventType.panelSlideIn] =         panelSlideIn.playOnSourceWithVolume;
        soundActions[SoundEventType.panelSlideOut] =        panelSlideOut.playOnSourceWithVolume;
        
        // Loop events share the same delegate signature, so gun, engine and charge-up loops are
        // dispatched through the same map as one-shots.
        soundActions[SoundEventType.gunLoopTier1] =         gunLoopTier1.playOnSourceWithVolume;
        soundActions[SoundEventType.gunLoopTier2] =         gunLoopTier2.playOnSourceWithVolume;
        soundActions[SoundEventType.gunLoopTier3] =         gunLoopTier3.playOnSourceWithVolume;
        soundActions[SoundEventType.gunLoopTier4] =         gunLoopTier4.playOnSourceWithVolume;

        soundActions[SoundEventType.defaultEngineLoop] =    defaultEngineLoop.playOnSourceWithVolume;
        soundActions[SoundEventType.chargeUpLoop] =         chargeUpLoop.playOnSourceWithVolume;
        soundActions[SoundEventType.chargeUpStart] =        chargeUpStart.playOnSourceWithVolume;

        soundActions[SoundEventType.weaponsPickup] =        weaponsPickup.playOnSourceWithVolume;
        soundActions[SoundEventType.wingcatPickup] =        wingcatPickup.playOnSourceWithVolume;

        soundActions[SoundEventType.engineStart] =          engineStart.playOnSourceWithVolume;

        soundActions[SoundEventType.cameraSnap] =           cameraSnap.playOnSourceWithVolume;


        soundActions[SoundEventType.freeGiftActivateEvent] = freeGiftActivateEvent.playOnSourceWithVolume;
        soundActions[SoundEventType.freeGiftExpandEvent] = freeGiftExpandEvent.playOnSourceWithVolume;
        soundActions[SoundEventType.freeGiftShakeEvent] = freeGiftShakeEvent.playOnSourceWithVolume;
        soundActions[SoundEventType.freeGiftExplodeEvent] = freeGiftExplodeEvent.playOnSourceWithVolume;
        soundActions[SoundEventType.freeGiftBannerSound] = freeGiftBannerSound.playOnSourceWithVolume;

        soundActions[SoundEventType.newCharacterUnlockSound] = newCharacterUnlockSound.playOnSourceWithVolume;
        soundActions[SoundEventType.sameCharacterUnlockSound] = sameCharacterUnlockSound.playOnSourceWithVolume;
        soundActions[SoundEventType.unlockSecretCharacterEvent] = unlockSecretCharacterEvent.playOnSourceWithVolume;
        soundActions[SoundEventType.characterPackUnlockSound] = characterPackUnlockSound.playOnSourceWithVolume;
        soundActions[SoundEventType.goldenCharacterUnlockSound] = goldenCharacterUnlockSound.playOnSourceWithVolume;

        soundActions[SoundEventType.questBoxComplete] = questBoxComplete.playOnSourceWithVolume;

        soundActions[SoundEventType.individualCoinSound] = individualCoinSound.playOnSourceWithVolume;


        soundActions[SoundEventType.countdownNumberChange] = countdownNumberChange.playOnSourceWithVolume;
        soundActions[SoundEventType.countdownComplete] = countdownComplete.playOnSourceWithVolume;
        soundActions[SoundEventType.reviveCountdownComplete] = reviveCountdownComplete.playOnSourceWithVolume;
        soundActions[SoundEventType.reviveCountDownNumberChange] = reviveCountDownNumberChange.playOnSourceWithVolume;
        soundActions[SoundEventType.playerRevive] = playerRevive.playOnSourceWithVolume;

        soundActions[SoundEventType.highScoreBanner] = highScoreBanner.playOnSourceWithVolume;
        soundActions[SoundEventType.carouselScrollTick] = carouselScrollTick.playOnSourceWithVolume;
        soundActions[SoundEventType.questBoxAnimation] = questBoxAnimation.playOnSourceWithVolume;

        soundActions[SoundEventType.chainsaw] = chainsaw.playOnSourceWithVolume;
        soundActions[SoundEventType.chainsawHit] = chainsawHit.playOnSourceWithVolume;
        soundActions[SoundEventType.badgerLaunch] = badgerLaunch.playOnSourceWithVolume;
        soundActions[SoundEventType.rareCoinDrop] = rareCoinDrop.playOnSourceWithVolume;

        soundActions[SoundEventType.missileTowTruckLaunch] = missileTowTruckLaunch.playOnSourceWithVolume;
        soundActions[SoundEventType.missileTowTruckHook] = missileTowTruckHook.playOnSourceWithVolume;
        soundActions[SoundEventType.collectablePickup] = collectablePickup.playOnSourceWithVolume;
        soundActions[SoundEventType.missileFireworksLaunch] = missileFireworksLaunch.playOnSourceWithVolume;
        soundActions[SoundEventType.missileFireworksHit] = missileFireworksHit.playOnSourceWithVolume;

        soundActions[SoundEventType.bite] = bite.playOnSourceWithVolume;
        soundActions[SoundEventType.pirateCannonBlast] = pirateCannonBlast.playOnSourceWithVolume;
        soundActions[SoundEventType.hyperRayFire] = hyperRayFire.playOnSourceWithVolume;
        soundActions[SoundEventType.ufoBossBeam] = ufoBossBeam.playOnSourceWithVolume;
        soundActions[SoundEventType.zappulation] = zappulation.playOnSourceWithVolume;

        soundActions[SoundEventType.bunnyblaster] = bunnyblaster.playOnSourceWithVolume;

        soundActions[SoundEventType.rainbowVomit] = rainbowVomit.playOnSourceWithVolume;

        soundActions[SoundEventType.cnyBossIceBullet] = cnyBossIceBullet.playOnSourceWithVolume;
        soundActions[SoundEventType.critterMorph] = critterMorph.playOnSourceWithVolume;
        soundActions[SoundEventType.necroSkeletonGun] = necroSkeletonGun.playOnSourceWithVolume;
        soundActions[SoundEventType.heavyMetalBurst] = heavyMetalBurst.playOnSourceWithVolume;
        soundActions[SoundEventType.heavyMetalSkull] = heavyMetalSkull.playOnSourceWithVolume;
        soundActions[SoundEventType.heavyMetalSkullHoming] = heavyMetalSkullHoming.playOnSourceWithVolume;
        soundActions[SoundEventType.bigMissiles] = bigMissiles.playOnSourceWithVolume;

        soundActions[SoundEventType.missionComplete] = missionComplete.playOnSourceWithVolume;
        soundActions[SoundEventType.missionFail] = missionFail.playOnSourceWithVolume;

        // If two compound events share a key once lowercased, the later one in the list wins, and
        // the same goes for loop IDs. A loop ID equal to an existing eventMap key overwrites it.
        for(int i=0;i<compoundSoundEvents.Count;i++)
        {
            // Lowercased so that compoundEventForKey can match case-insensitively. A null eventKey
            // throws here and stops the loop, leaving the later events unregistered.
            compoundMap[compoundSoundEvents[i].eventKey.ToLower()] = compoundSoundEvents[i];
            if(compoundSoundEvents[i].hasBackgroundLoop())
            {
                eventMap[compoundSoundEvents[i].loopID().ToLower()] = compoundSoundEvents[i].backgroundLoop.audioList;
            }
        }
        
    }

	#endregion

    #region SoundEvents
    /// <summary>
    /// Plays the sound mapped to eventType, if any. pitchAdd still rises even when nothing is
    /// mapped.
    /// </summary>
    public void playSoundEventOnSource(SoundEventType eventType, AudioSourceController sourceController, float masterVolume)
    {
        if (soundActions.ContainsKey(eventType))
        {
            soundActions[eventType](sourceController, masterVolume);
        }

        // A rapid burst climbs: ten events within 0.3s of each other leave pitchAdd at 1.10.
        pitchAdd += 0.010f;
        // Each event restarts the 0.3s window, so pitchAdd only resets after a quiet gap of that
        // length.
        ticker = 0.3f;
    }

    /// <summary>
    /// Case-insensitive lookup of a compound background loop by loopID. Returns null when absent. A
    /// null key throws at ToLower.
    /// </summary>
    public PitchedAudioList eventForKey(string key)
    {
        // We're going to have a lot of key lookups so lets map them first,
        // Because dictionary lookups hare very fast and don't allocate memory.
        PitchedAudioList foundEvent = null;

        if (eventMap.TryGetValue(key.ToLower(), out foundEvent))
        {
            return foundEvent;
        }

        return null;
    }

    /// <summary>
    /// Case-insensitive lookup of a compound event by its eventKey. Returns null when absent. A
    /// null key throws.
    /// </summary>
    public CompoundSoundEvent compoundEventForKey(string key)
    {
        CompoundSoundEvent foundEvent = null;
        
        if(compoundMap.TryGetValue(key.ToLower(), out foundEvent)) {
            return foundEvent;    
        }

        return null;
    }
  
    /// <summary>
    /// Counts the window down every frame. Once it reaches zero, pitchAdd is reset every frame
    /// until the next event.
    /// </summary>
    public void Update()
    {
        ticker -= Time.deltaTime;

        if (ticker <= 0)
        {
            pitchAdd = 1;
        }
    }
    
    /// <summary>
    /// Plays a compound background loop by key. A null controller or an unknown key does nothing.
    /// </summary>
    public void playKeyedSoundEventOnSource(string key, AudioSourceController sourceController, float masterVolume, Transform location = null)
    {
        if (sourceController == null)
        {
            return;
        }

        var eventToPlay = eventForKey(key);

        if(eventToPlay == null)
        {
            return;
        }

        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }
    
    public void playPlayerDeathEventOnSource(string characterID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForPlayerDeathWithID(characterID);
        
        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }

    /// <summary>
    /// Linear, case-insensitive scan in which the first matching entry wins, so later duplicates
    /// are never used. A null characterID, or any null entry key, throws. Returns null when nothing
    /// matches.
    /// </summary>
    public PitchedAudioList audioListForPlayerDeathWithID(string characterID)
    {
        var characterIDLowercase = characterID.ToLower();

        for (int i = 0; i < this.playerDeathScreams.Length; i++)
        {
            var keyEvent = this.playerDeathScreams[i];

            if (keyEvent.key.ToLower() == characterIDLowercase)
            {
                return keyEvent.audioList;
            }
        }

        return null;
    }

    /// <summary>
    /// pitchLerp is the input to the list's own pitchCurve, so the pitch range is set by that
    /// curve, not by this call.
    /// </summary>
    public void playMysterBoxTickOnSource(float pitchLerp, AudioSourceController sourceController, float masterVolume)
    {
        questBoxTick.playOnSourceWithVolumeAndPitch(sourceController, masterVolume, questBoxTick.pitchCurve.Evaluate(pitchLerp));
    }

    /// <summary>
    /// Same as the first tick, but driven by questBoxSecondTick's own curve.
    /// </summary>
    public void playMysteryBoxSecondTickOnSource(float pitchLerp, AudioSourceController sourceController, float masterVolume)
    {
        questBoxSecondTick.playOnSourceWithVolumeAndPitch(sourceController, masterVolume, questBoxSecondTick.pitchCurve.Evaluate(pitchLerp));
    }

    /// <summary>
    /// Returns without playing when the character has no flavor entry.
    /// </summary>
    public void playPlayerFlavorEventOnSource(string characterID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForPlayerFlavorWithID(characterID);

        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }
    
    /// <summary>
    /// Same first-match, case-insensitive scan as the death lookup, over playerFlavorSounds.
    /// </summary>
    public PitchedAudioList audioListForPlayerFlavorWithID(string characterID)
    {
        var characterIDLowercase = characterID.ToLower();

        for (int i = 0; i < this.playerFlavorSounds.Length; i++)
        {
            var keyEvent = this.playerFlavorSounds[i];
            
            if (keyEvent.key.ToLower() == characterIDLowercase)
            {
                return keyEvent.audioList;
            }
        }
        
        return null;
    }

    /// <summary>
    /// First-match, case-insensitive scan over playerKillSounds. Returns null when the character
    /// has none.
    /// </summary>
    public PitchedAudioList audioListForPlayerKillWithID(string characterID)
    {
        var characterIDLowercase = characterID.ToLower();
        
        for (int i = 0; i < this.playerKillSounds.Length; i++)
        {
            var keyEvent = this.playerKillSounds[i];
            
            if (keyEvent.key.ToLower() == characterIDLowercase)
            {
                return keyEvent.audioList;
            }
        }
        
        return null;
    }

    public void playPlayerKillSoundEventOnSource(string characterID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForPlayerKillWithID(characterID);

        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }

    public void playEnemyFlavorEventOnSource(string enemyID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForEnemyFlavorWithID(enemyID);
        
        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }
    
    /// <summary>
    /// First match wins, case-insensitive. A null enemyID throws.
    /// </summary>
    public PitchedAudioList audioListForEnemyFlavorWithID(string enemyID)
    {
        var enemyIDLowercase = enemyID.ToLower();
        
        for (int i = 0; i < this.enemyFlavorSounds.Length; i++)
        {
            var keyEvent = this.enemyFlavorSounds[i];
            
            if (keyEvent.key.ToLower() == enemyIDLowercase)
            {
                return keyEvent.audioList;
            }
        }
        
        return null;
    }

    public void playEnemyAppearEventOnSource(string enemyID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForEnemyAppearWithID(enemyID);
        
        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }
    
    /// <summary>
    /// First match wins, case-insensitive. A null enemyID throws.
    /// </summary>
    public PitchedAudioList audioListForEnemyAppearWithID(string enemyID)
    {
        var enemyIDLowercase = enemyID.ToLower();
        
        for (int i = 0; i < this.enemyAppearSounds.Length; i++)
        {
            var keyEvent = this.enemyAppearSounds[i];
            
            if (keyEvent.key.ToLower() == enemyIDLowercase)
            {
                return keyEvent.audioList;
            }
        }
        
        return null;
    }

    public void playEnemyKillEventOnSource(string enemyID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForEnemyKillWithID(enemyID);
        
        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }
    
    /// <summary>
    /// First match wins, case-insensitive. A null enemyID throws.
    /// </summary>
    public PitchedAudioList audioListForEnemyKillWithID(string enemyID)
    {
        var enemyIDLowercase = enemyID.ToLower();
        
        for (int i = 0; i < this.enemyKillSounds.Length; i++)
        {
            var keyEvent = this.enemyKillSounds[i];
            
            if (keyEvent.key.ToLower() == enemyIDLowercase)
            {
                return keyEvent.audioList;
            }
        }
        
        return null;
    }

    public void playEnemyShootEventOnSource(string enemyID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForEnemyShootWithID(enemyID);
        
        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }
    
    /// <summary>
    /// First match wins, case-insensitive. A null enemyID throws.
    /// </summary>
    public PitchedAudioList audioListForEnemyShootWithID(string enemyID)
    {
        var enemyIDLowercase = enemyID.ToLower();
        
        for (int i = 0; i < this.enemyShootSounds.Length; i++)
        {
            var keyEvent = this.enemyShootSounds[i];
            
            if (keyEvent.key.ToLower() == enemyIDLowercase)
            {
                return keyEvent.audioList;
            }
        }
        
        return null;
    }

    public void playBossActionEventOnSource(string bossActionID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = audioListForBossActionWithID(bossActionID);

        if(eventToPlay == null)
        {
            return;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);
    }
    
    /// <summary>
    /// First match wins, case-insensitive. A null bossActionID throws.
    /// </summary>
    public PitchedAudioList audioListForBossActionWithID(string bossActionID)
    {
        var bossActionIDLowercase = bossActionID.ToLower();
        
        for (int i = 0; i < this.bossActionSounds.Length; i++)
        {
            var keyEvent = this.bossActionSounds[i];
            
            if (keyEvent.key.ToLower() == bossActionIDLowercase)
            {
                return keyEvent.audioList;
            }
        }
        
        return null;
    }

    /// <summary>
    /// The argument is passed as a terrain ID. Returns false when terrain music is disabled or
    /// nothing matches, so the caller can tell that no loop started.
    /// </summary>
    public bool playTerrainLoopEventOnSource(string characterID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = loopForTerrainWithID(characterID);
        
        if(eventToPlay == null)
        {
            return false;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);

        return true;
    }

    /// <summary>
    /// Returns false when the character has no flavor loop.
    /// </summary>
    public bool playPlayerLoopEventOnSource(string characterID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = loopForPlayerWithID(characterID);
        
        if(eventToPlay == null)
        {
            return false;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);

        return true;
    }

    /// <summary>
    /// Returns false when the enemy has no loop entry.
    /// </summary>
    public bool playEnemyLoopEventOnSource(string enemyID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = loopForEnemyWithID(enemyID);
        
        if(eventToPlay == null)
        {
            return false;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);

        return true;
    }

    /// <summary>
    /// Returns false when the wave has no loop entry.
    /// </summary>
    public bool playEnemyWaveLoopEventOnSource(string waveID, AudioSourceController sourceController, float masterVolume)
    {
        var eventToPlay = loopForEnemyWaveWithID(waveID);
        
        if(eventToPlay == null)
        {
            return false;
        }
        
        eventToPlay.playOnSourceWithVolume(sourceController, masterVolume);

        return true;
    }

    /// <summary>
    /// Exact, case-insensitive key match in which the first entry wins.
    /// </summary>
    public LoopedAudio loopForEnemyWithID(string enemyID)
    {
        var enemyIDLowercase = enemyID.ToLower();
        
        for (int i = 0; i < this.enemyLoopSounds.Length; i++)
        {
            var keyEvent = this.enemyLoopSounds[i];
            
            if (keyEvent.key.ToLower() == enemyIDLowercase)
            {
                return keyEvent.audio;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Exact, case-insensitive key match in which the first entry wins.
    /// </summary>
    public LoopedAudio loopForEnemyWaveWithID(string waveID)
    {
        var waveIDLowercase = waveID.ToLower();
        
        for (int i = 0; i < this.enemyWaveLoopSounds.Length; i++)
        {
            var keyEvent = this.enemyWaveLoopSounds[i];
            
            if (keyEvent.key.ToLower() == waveIDLowercase)
            {
                return keyEvent.audio;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Exact, case-insensitive key match in which the first entry wins.
    /// </summary>
    public LoopedAudio loopForPlayerWithID(string playerID)
    {
        var playerIDLowercase = playerID.ToLower();
        
        for (int i = 0; i < this.playerFlavorLoopSounds.Length; i++)
        {
            var keyEvent = this.playerFlavorLoopSounds[i];
            
            if (keyEvent.key.ToLower() == playerIDLowercase)
            {
                return keyEvent.audio;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Unlike the other lookups, this one matches by substring and picks at random among all
    /// terrain keys that contain terrainID. An empty terrainID therefore matches every entry.
    /// </summary>
    public LoopedAudio loopForTerrainWithID(string terrainID)
    {
        // An unset preference reads as 0, so terrain music is on unless the value is exactly 1.
        var muteMusic = PlayerPrefs.GetInt("disable_terrain_music");
        if (muteMusic == 1)
            return null;

        var terrainsToSelectFrom = new List<KeyedLoopedAudio>();
        var terrainIDLowercase = terrainID.ToLower();
        
        for (int i = 0; i < this.terrainLoopSounds.Length; i++)
        {
            var keyEvent = this.terrainLoopSounds[i];
            
            // Substring match lets several variants share one terrain, e.g. "desert_a" and
            // "desert_b" both match "desert".
            if (keyEvent.key.ToLower().Contains(terrainIDLowercase))
            {
                terrainsToSelectFrom.Add(keyEvent);
            }
        }

        // Avoids playing the same loop twice in a row. With a single candidate it is kept, so that
        // terrain can still play its only loop.
        if(terrainsToSelectFrom.Count > 1 && lastPlayedTerrainLoop != null && terrainsToSelectFrom.Contains(lastPlayedTerrainLoop))
        {
            terrainsToSelectFrom.Remove(lastPlayedTerrainLoop);
        }
        
        if(terrainsToSelectFrom.Count > 0)
        {
            // Recorded before returning so the next call can exclude it, even if the caller then
            // fails to play it.
            lastPlayedTerrainLoop = terrainsToSelectFrom.randomElement();
            return lastPlayedTerrainLoop.audio;
        }
        
        return null;
    }
    #endregion
}
