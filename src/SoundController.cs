/*
 * Central sound player. Static entry points forward to the scene instance, and each play takes the
 * next idle source from effectSources in round-robin order. That source goes either to the
 * SoundLibrary built in bootstrap or directly to a PitchedAudioList, along with masterVolume.
 * Loops are tracked by lower-cased loop ID so they can be stopped later, and compound events are
 * tracked so none starts twice while active. The on/off choice is persisted in PlayerPrefs, shown
 * on the menu and copied onto each source, while an ad flag ducks sources and blocks most plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Ellavex;

public class SoundController : MonoBehaviour
{
	/// <summary>
	/// Instantiated once by bootstrap as a sibling of this object. Its SoundLibrary component plays
	/// the keyed and typed sounds.
	/// </summary>
	public GameObject soundLibraryPrefab;

	/// <summary>
	/// Multiplies every volume this class passes to the library or to a PitchedAudioList.
	/// </summary>
	public float masterVolume = 1f;
	public List<AudioClip> sounds = new List<AudioClip>();
	/// <summary>
	/// A pool of sources shared by every play method. nextController needs at least one entry,
	/// since its fallback is element 0.
	/// </summary>
	public List<AudioSourceController> effectSources = new List<AudioSourceController>();


	/// <summary>
	/// Copied onto each source as nextController hands it out, so a change reaches each source on
	/// its next use.
	/// </summary>
	public bool soundIsOn = true;
	private SoundLibrary library;

	private static SoundController sharedInstance;
	/// <summary>
	/// Found on first use and then cached. With none in the scene it logs and returns null, so the
	/// static wrappers require one.
	/// </summary>
	public static SoundController instance
	{
		get 
		{
			if(sharedInstance == null)
			{
				sharedInstance =  GameObject.FindObjectOfType<SoundController>();
				if(sharedInstance == null)
				{
					MDebug.LogError("Could not locate a SoundController object. You have to have exactly one SoundController in the scene.",null); 
					return null;
				}
			}
			
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// Maps a lower-cased loop ID to the source playing it. startLoopEvent fills it, and
	/// stopLoopEvent stops the source and removes the entry.
	/// </summary>
	private Dictionary<string , AudioSourceController> loopControllers = new Dictionary<string , AudioSourceController>();
	/// <summary>
	/// Compound events now running. Checking membership keeps startCompoundEvent from starting the
	/// same event twice.
	/// </summary>
	private List<CompoundSoundEvent> compoundControllers = new List<CompoundSoundEvent>();

	public bool autoPlaceSources = true;

	/// <summary>
	/// While true, the playEvent overloads and most named play methods return null without playing.
	/// </summary>
	private bool adIsShowing; 

	private MenuController menus;
	/// <summary>
	/// Where nextController begins its next search, so successive plays spread across the sources.
	/// </summary>
	private int currentIndex = 0;

	public void turnDownVolumeForAd()
	{
		// Ducking also reaches sources already playing. The flag blocks new plays until
		// turnUpVolumeAfterAd clears it and un-ducks every source.
		adIsShowing = true;
		for (int i = 0; i < effectSources.Count; i++)
		{
			effectSources[i].duckToVolume(0f);
		}
	}

	public void turnUpVolumeAfterAd()
	{
		adIsShowing = false;
		for (int i = 0; i < effectSources.Count; i++)
		{
			effectSources[i].unDuck();
		}

	}
	
	public void turnSoundOff()
	{
		MDebug.Log("[SOUNDCONTROLLER] Sound is OFF", null);
		soundIsOn = false;
		// Stored as 0 or 1 under the key that bootstrap and checkSoundState read. The default is
		// 1, so sound starts on when nothing is stored.
		PlayerPrefs.SetInt("ZENLAVIO_sound_is_on" , 0);
		
		updateSoundDisplay();

		// Stops every source, loops included, so silence is immediate.
		for (int i = 0; i < effectSources.Count; i++)
		{
			effectSources[i].stopSource();
		}

	}
	
	public void turnSoundOn()
	{
		MDebug.Log("[SOUNDCONTROLLER] Sound is ON", null);
		soundIsOn = true;
		PlayerPrefs.SetInt("ZENLAVIO_sound_is_on" , 1);
		
		// Nothing restarts here; sources make sound again only as later plays hand them out with
		// soundIsOn true.
		updateSoundDisplay();
	}

	private void bootstrap()
	{
		// The library must exist before any play, since playEvent returns null without it and the
		// named play methods call it directly. The stored on/off state is restored last.
		if(autoPlaceSources)
		{
			placeSourcesNextToListener();
		}

		GameObject soundLibrary = GameObject.Instantiate(soundLibraryPrefab, transform.parent) as GameObject;
		library = soundLibrary.GetComponent<SoundLibrary>();
		library.bootstrap ();

		// checkSoundState re-applies the stored setting whenever this notification fires, which
		// also refreshes the menu.
		NotificationServer.instance.addObserver(this.gameObject,"SoundOptionButtonsShouldShow", checkSoundState);

		if(PlayerPrefs.GetInt("ZENLAVIO_sound_is_on" , 1) == 1)
		{
			soundIsOn = true;
		}
		else
		{
			// Restoring an off setting stops the sources but, unlike turnSoundOff, does not update
			// the menu.
			soundIsOn = false;

			for (int i = 0; i < effectSources.Count; i++)
			{
				effectSources[i].stopSource();
			}
		}
	}

	private void checkSoundState()
	{
		int soundValue = PlayerPrefs.GetInt("ZENLAVIO_sound_is_on" , 1);
		
		if(soundValue == 1)
		{
			turnSoundOn();
		}
		else
		{
			turnSoundOff();
		}
	}
	
	private void updateSoundDisplay()
	{
		if(menus == null)
		{
			// The MenuController is found once and cached. The on and off button/label pairs are
			// then shown or hidden opposite each other.
			menus = GameObject.FindObjectOfType<MenuController>();
		}

		if(soundIsOn)
		{
			menus.soundIsOnButton.SetActive(true);
			menus.soundIsOnLabel.SetActive(true);
			
			menus.soundIsOffButton.SetActive(false);
			menus.soundIsOffLabel.SetActive(false);
		}
		else
		{
			menus.soundIsOnButton.SetActive(false);
			menus.soundIsOnLabel.SetActive(false);
			
			menus.soundIsOffButton.SetActive(true);
			menus.soundIsOffLabel.SetActive(true);
		}
	}
	

	/// <summary>
	/// These static methods forward to the scene instance returned by instance.
	/// </summary>
	public static bool playCompoundEvent(string eventKey)
	{
		return instance.startCompoundEvent(eventKey);
	}
	
	public static void stopCompoundEvent(string eventKey)
	{
		instance.endCompoundEvent(eventKey);
	}

	public static AudioSourceController playLoopingEvent(string eventKey , string loopID , Transform location = null)
	{
		return instance.startLoopEvent(eventKey,loopID,location);
	}

	public static void stopLoopingEvent(string loopID)
	{
		instance.stopLoopEvent(loopID);
	}

	public static AudioSourceController playSoundEvent(string eventKey , Transform location = null)
	{
		return instance.playEvent(eventKey,location);
	}

	public static AudioSourceController playSoundEvent(SoundEventType eventType)
	{
		return instance.playEvent(eventType);
	}

	public static AudioSourceController playSoundEvent(PitchedAudioList theEvent)
	{
		return instance.playEvent(theEvent);
	}

	private AudioSourceController playEvent(SoundEventType eventType)
	{
		if(eventType == SoundEventType.None) return null;

		if(adIsShowing == true) return null;

		AudioSourceController sourceController = nextController(effectSources);
		if(sourceController == null)
		{
			return null;
		}
		if(library == null)
		{
			return null;
		}
		// The library picks and plays the clip; this method supplies only the source and the
		// master volume.
		library.playSoundEventOnSource(eventType, sourceController , masterVolume);

		return sourceController;
	}

	private AudioSourceController playEvent(PitchedAudioList theEvent, Transform location = null)
	{
		if(theEvent == null)
		{
			return null;
		}

		if(adIsShowing == true) return null;

		AudioSourceController sourceController = nextController(effectSources);
		if(sourceController == null)
		{
			return null;
		}
		// Needs no library, because the list picks its own clip, pitch and volume.
		theEvent.playOnSourceWithVolume(sourceController, masterVolume);

		return sourceController;
	}

	private AudioSourceController playEvent(string eventKey, Transform location = null)
	{
		if(string.IsNullOrEmpty(eventKey))
		{
			return null;
		}

		if(adIsShowing == true) return null;

		string lowerKey = eventKey.ToLower();
		AudioSourceController sourceController = nextController(effectSources);
		if(sourceController == null)
		{
			return null;
		}
		if(library == null)
		{
			return null;
		}
		// The key is passed on as given, not lower-cased, together with location.
		library.playKeyedSoundEventOnSource(eventKey, sourceController , masterVolume , location);

		return sourceController;
	}


	private void endCompoundEvent(string soundKey)
	{
		// An unknown event, or one not currently running, is ignored. Otherwise it is dropped from
		// the active list and its background loop is stopped.
		CompoundSoundEvent soundEvent = library.compoundEventForKey(soundKey); 

		if(soundEvent == null) return;

		if(compoundControllers.Contains(soundEvent) == false) return;

		compoundControllers.Remove(soundEvent);

		soundEvent.stopBackgroundLoop();
	}
	private bool startCompoundEvent(string soundKey)
	{
		CompoundSoundEvent soundEvent = library.compoundEventForKey(soundKey); 
		if(soundEvent == null) return false;

		// An event that is already active returns true without restarting its loop or countdown;
		// only an unknown key gives false.
		if(compoundControllers.Contains(soundEvent)) return true;//if this event already exists

		compoundControllers.Add(soundEvent);

		soundEvent.startBackgroundLoop();
		// Resetting here makes the first random sound wait a full delay between the event's
		// minimum and maximum.
		soundEvent.resetCountdown();

		return true;
	}

	private void stopLoopEvent(string loopID)
	{
		// Lower-casing makes loop IDs case-insensitive, matching how startLoopEvent stores them.
		// An unknown ID does nothing.
		string lowerKey = loopID.ToLower();

		AudioSourceController sourceController = null; 
		if(!loopControllers.TryGetValue(lowerKey, out sourceController))
		{
			// There is no source for the loop in loopControllers
			return;
		}
	
		sourceController.stopSource ();

		loopControllers.Remove(lowerKey);
	}

	private AudioSourceController startLoopEvent(string soundKey, string loopID, Transform location = null)
	{
		// Stopping any loop under the same ID first means that restarting an ID leaves no earlier
		// source playing untracked.
		stopLoopEvent(loopID);
		
		// Goes through the static string path, so the ad flag, an empty key or a missing library
		// all give null, and nothing is recorded.
		AudioSourceController sourceController = playSoundEvent(soundKey, null);

		
		if(sourceController == null)
		{
			//Not actually playing anything
			return null;
		}
		
		loopControllers[loopID.ToLower()] = sourceController;

		return sourceController;
	}

	/// <summary>
	/// Coroutine that waits five seconds and then puts the given priority back on the source's
	/// AudioSource.
	/// </summary>
	private IEnumerator resetPriority(int oldPriority , AudioSourceController theController)
	{
		yield return new WaitForSeconds(5.0f);
			theController.gameObject.GetComponent<AudioSource>().priority = oldPriority;
		yield return null;
	}

	public AudioSourceController playPlayerDeathEvent(string characterID)
	{
		// Unlike playEvent, this plays even while an ad is showing and expects the library to
		// exist.
		AudioSourceController sourceController = nextController(effectSources);
		library.playPlayerDeathEventOnSource(characterID, sourceController , masterVolume);
		
		return sourceController;
	}

	public AudioSourceController playPlayerExplodeEvent(SoundEventType eventType)
	{
		if(eventType == SoundEventType.None) return null;

		AudioSourceController sourceController = nextController(effectSources);
		library.playSoundEventOnSource(eventType, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playPlayerFlavorEvent(string characterID)
	{
		if(adIsShowing == true) return null;

		// The named one-shot methods from here on skip playing while an ad is showing; the loop
		// methods below do not check the flag.
		AudioSourceController sourceController = nextController(effectSources);
		library.playPlayerFlavorEventOnSource(characterID, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playPlayerLoopEvent(string enemyID)
	{
		AudioSourceController sourceController = nextController(effectSources);
		// Returns the source only when the library reports that the loop started; otherwise it
		// returns null, although the rotation has already moved past that source.
		if(library.playPlayerLoopEventOnSource(enemyID, sourceController , masterVolume))
		{
			return sourceController;
		}		
		return null;
		
	}
	public AudioSourceController playTerrainLoopEvent(string terrainID)
	{
		AudioSourceController sourceController = nextController(effectSources);
		if(library.playTerrainLoopEventOnSource(terrainID, sourceController , masterVolume))
		{
			return sourceController;
		}		
		return null;
		
	}
	public AudioSourceController playPlayerKillSound(string characterID)
	{
		if(adIsShowing == true) return null;
		
		AudioSourceController sourceController = nextController(effectSources);
		library.playPlayerKillSoundEventOnSource(characterID, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playEnemyFlavorEvent(string enemyID)
	{
		if(adIsShowing == true) return null;
		
		AudioSourceController sourceController = nextController(effectSources);
		library.playEnemyFlavorEventOnSource(enemyID, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playEnemyAppearEvent(string enemyID)
	{
		if(adIsShowing == true) return null;
		
		AudioSourceController sourceController = nextController(effectSources);
		library.playEnemyAppearEventOnSource(enemyID, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playEnemyKillEvent(string enemyID)
	{
		if(adIsShowing == true) return null;
		
		AudioSourceController sourceController = nextController(effectSources);
		library.playEnemyKillEventOnSource(enemyID, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playEnemyShootEvent(string enemyID)
	{
		if(adIsShowing == true) return null;
		
		AudioSourceController sourceController = nextController(effectSources);
		library.playEnemyShootEventOnSource(enemyID, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playBossActionEvent(string bossActionID)
	{
		if(adIsShowing == true) return null;
		
		AudioSourceController sourceController = nextController(effectSources);
		library.playBossActionEventOnSource(bossActionID, sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playEnemyLoopEvent(string enemyID)
	{
		AudioSourceController sourceController = nextController(effectSources);
		if(library.playEnemyLoopEventOnSource(enemyID, sourceController , masterVolume))
		{
			return sourceController;
		}		
		return null;
		
	}
	
	public AudioSourceController playEnemyWaveLoopEvent(string waveID)
	{
		AudioSourceController sourceController = nextController(effectSources);
		if(library.playEnemyWaveLoopEventOnSource(waveID, sourceController , masterVolume))
		{
			return sourceController;
		}		
		return null;
		
	}
	
	public AudioSourceController playMysteryBoxTock(float pitchLerp)
	{	
		AudioSourceController sourceController = nextController(effectSources);
		library.playMysterBoxTickOnSource(pitchLerp , sourceController , masterVolume);
		
		return sourceController;
	}
	
	public AudioSourceController playMysteryBoxSecondTock(float pitchLerp)
	{	
		AudioSourceController sourceController = nextController(effectSources);
		library.playMysteryBoxSecondTickOnSource(pitchLerp , sourceController , masterVolume);
		
		return sourceController;
	}
	
	private AudioSourceController nextController(List<AudioSourceController> controllers)
	{
		int count = controllers.Count;
		// Scans once around the list starting at currentIndex. For example, with 4 sources and
		// currentIndex 2 it checks 2, 3, 0, 1, returns the first idle one and moves currentIndex
		// just past it.
		for(int i = currentIndex ; i < currentIndex + count ; i++ )
		{
			int modded = i % count;
			if(controllers[modded].isPlaying() == false)
			{
				controllers[modded].soundIsOn = soundIsOn;
				currentIndex = (modded+1)%count;
				return controllers[modded];
			}
		}
		// When every source is busy, source 0 is reused even though it is playing.
		controllers[0].soundIsOn = soundIsOn;
		return controllers[0];
	}
	
	public void disableAllLoopingSources()
	{
		for (int i = 0; i < effectSources.Count; i++)
		{
			if(effectSources[i].isLooping())
			{
				effectSources[i].stopSource();
			}
		}
	}
	
	private void placeSourcesNextToListener()
	{
		AudioListener listenerObject = GameObject.FindObjectOfType<AudioListener>();
		if(listenerObject == null)
		{
			return;
		}
		Transform listenerTransform = listenerObject.gameObject.transform;
		for (int i = 0; i < effectSources.Count; i++)
		{
			// Parenting each source to the listener at zero offset keeps it at the listener's
			// position as the listener moves; with no AudioListener the sources stay put.
			effectSources[i].gameObject.transform.parent = listenerTransform;
			effectSources[i].gameObject.transform.localPosition = Vector3.zero;
		}
	}
}
