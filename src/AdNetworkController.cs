/*
 * Wraps one IronSourceWrapper behind a lazily created singleton and decides when interstitial and
 * rewarded video ads may be shown. Interstitial pacing uses interstitialCountdown, which a shown
 * fit-out interstitial sets to 3 and canShowInterstitial counts down. A rewarded video sets
 * justSawVideoAd, and while it is true canShowInterstitial refuses. Rewarded video pacing compares
 * Time.timeSinceLevelLoad with lastAdTime, which showVideoAd stamps before it asks the SDK. Volume
 * is lowered through SoundController before ads play.
 */
using UnityEngine;

using System;


public class AdNetworkController
{
	private static AdNetworkController		sharedInstance				= null;
  private static Action ato;
  
	private IronSourceWrapper							ironSource					= new IronSourceWrapper();
	/// <summary>
	/// Number of further canShowInterstitial calls that must return false before one may return
	/// true; it can go below zero while no interstitial is loaded.
	/// </summary>
	private	int 													interstitialCountdown		= 0;
	/// <summary>
	/// Level time, from Time.timeSinceLevelLoad, when showVideoAd last ran; 0 means the spacing is
	/// measured from level start.
	/// </summary>
	private	float 												lastAdTime					= 0.0f;
	/// <summary>
	/// Set when a rewarded video is handed to the SDK; canShowInterstitial returns false while it
	/// is true.
	/// </summary>
	private bool 													justSawVideoAd				= false;
	
	
	public static AdNetworkController instance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = new AdNetworkController();
			}
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// When the disableAds environment flag is set, the SDK start is skipped entirely and only a
	/// log line is written.
	/// </summary>
	public void bootstrap()
	{
		if (EnvironmentController.boolForKey("disableAds"))
		{
			Debug.Log("AD NETWORK DISABLED RUNNING IN DEMO MODE");
      return;
		}
		
		Debug.Log("STARTING AD NETWORK!!");
		ironSource.autoStartIronSource();
	}
	
	
	
	
	/// <summary>
	/// Never shows an ad; the completion still runs, deferred to the next frame by AnimationHelper.
	/// </summary>
	public void showInterstitialAfterGameOver(Action completion)
	{
		MDebug.LogBlue("[IronSource] show interstitial: After gameover? Skipping");
		AnimationHelper.playOnNextFrame(AnimationHelper.Instance, completion);
	}
	
	public void showInterstitialAfterMysteryBoxBanner(Action completion)
	{
		MDebug.LogBlue("[IronSource] show interstitial: After Myster box banner? Skipping");
		AnimationHelper.playOnNextFrame(AnimationHelper.Instance, completion);
	}

	/// <summary>
	/// Shows the dark backdrop panel and the interstitial only when one is loaded; otherwise it
	/// requests a load. The completion is handed only to the SDK call, while start is scheduled 0.5
	/// s later in both branches.
	/// </summary>
	public void showInterstitialBeforeFitout(Action start, Action completion)
	{
		if (ironSource.isInterstitialAvailable())
		{
			GameController.instance.showPanelWithName("darkDropAds");
			Debug.Log("[IronSource] show interstitial: Yes Please!");
			
			if(SoundController.instance != null)
			{
				SoundController.instance.turnDownVolumeForAd();
			}
			ironSource.showInterstitial(completion);
			// After a shown interstitial, the next three canShowInterstitial calls with an ad
			// loaded return false (3→2→1→0) and the fourth returns true.
			interstitialCountdown = 3;
		}
		
		else
		{
			ironSource.loadInterstitial();
			Debug.Log("[IronSource] show interstitial: Uhm, no??");
		}
		
		AnimationHelper.playAfterDelay(AnimationHelper.Instance, 0.5f, start);
	}
	
	/// <summary>
	/// Checks run in order: PaxMode, a recent video ad or any purchase, SDK availability, then the
	/// countdown. Only the last two decrement interstitialCountdown, so calling this method itself
	/// advances the pacing.
	/// </summary>
	public bool canShowInterstitial()
	{
	Debug.Log("[Ironsource] show interstitial: before fitout?");

		if(ConfigurationController.PaxMode)
		{
			return false;
		}
		
		if(justSawVideoAd || 						// DON'T SHOW IF YOU JUST SAW A VIDEO AD
			EconomyController.playerHasPurchasedSomething())
		{
			return false;
		}		
		
		if (!ironSource.isInterstitialAvailable())
		{
			// Requests a new interstitial and still spends one countdown step, so the countdown
			// can go negative while nothing loads.
			ironSource.loadInterstitial();
			interstitialCountdown--;
			return false;
		}

		if (interstitialCountdown > 0)
		{
			interstitialCountdown--;
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Shows a loaded interstitial and hides the darkDropAds panel when it finishes; with nothing
	/// loaded it only requests a load.
	/// </summary>
	public void showInterstitialNOW()
	{
		if (ironSource.isInterstitialAvailable())
		{
			MDebug.LogBlue("[IronSource] show interstitial: Yes Please!");
			
			ironSource.showInterstitial(delegate
			{
					GameController.instance.hidePanelWithName("darkDropAds");
			});
		}
		else
		{
			ironSource.loadInterstitial();
		}
	}

	public void forceComplete()
	{
		ironSource.forceCompletion();
	}
	
	public bool adIsShowing()
	{
		return ironSource.adIsShowing();
	}
	
	public void setApplicationPause(bool isPaused)
	{
		ironSource.setApplicationPause(isPaused);
	}

	/// <summary>
	/// With lastAdTime at 0, the spacing check in isVideoAvailable measures from level start, so
	/// the next video depends only on the first-ad and between-ads settings.
	/// </summary>
	public void resetAdTimer ()
	{
		lastAdTime = 0f;
	}

	public void updateAdStatus ()
	{
		if (ironSource.isVideoAvailable()) 
		{
			DebugStatusController.setStatusForSystem("IronSource", "Ad Available");
		}
		else
		{
			DebugStatusController.setStatusForSystem("IronSource", "nope");		
		}
	}

	public bool isVideoAvailable ()
	{
		return isVideoAvailable(true, true);
	}

	/// <summary>
	/// No internet returns false first; editors and desktop players then return true without asking
	/// the SDK. Any other platform needs an SDK video, the first-ad delay when checkFirstAdTime is
	/// true, and the between-ads spacing.
	/// </summary>
	public bool isVideoAvailable (bool checkFirstAdTime, bool checkTimeBetween = true)
	{
		if(!GameController.instance.internetIsAvailable)
		{
			return false;
		}

		else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			return true;
		}

		else if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.OSXPlayer)
		{
			bool isAdAvailable = ironSource.isVideoAvailable();
			MDebug.Log("isVideoAvailable : isAdAvailable = "+isAdAvailable);
			
			if (!isAdAvailable)
			{
				return false;
			}
			
			if (checkFirstAdTime)
			{
				float secondsTilFirstAd = EnvironmentController.floatForKey("seconds til first ad");
				// Uses level time, so the first-ad delay starts again on each level load.
				if (Time.timeSinceLevelLoad < secondsTilFirstAd)
				{
					MDebug.LogRed("isVideoAvailable : Not enought time till first ad");
					return false;
				}
			}
			
			float timeBetweenAds = EnvironmentController.floatForKey("seconds between ads");
			// Example: seconds between ads 60, lastAdTime 100, level time 130 gives 30 < 60, so no
			// video is offered yet.
			float timeSinceLastAd = Time.timeSinceLevelLoad - this.lastAdTime;

			if (timeSinceLastAd < timeBetweenAds)
			{
				MDebug.LogRed("isVideoAvailable : Not enought Time between ads : diff " + timeSinceLastAd + " : lastAdTime " + this.lastAdTime + " : secondsBetweenAds "+timeBetweenAds);
				return false;
			}
			return true;
		}
		else
		{
			MDebug.LogRed("isVideoAvailable : Running in Desktop build");
			return true;
		}
  
	}
	
	/// <summary>
	/// Returns true only when the SDK reported a video; only then is justSawVideoAd set, which
	/// blocks later interstitials.
	/// </summary>
	public bool showIronSourceVideoAd(Action<int>completion, string adPlacement)
	{
		if (ironSource.isVideoAvailable()) 
		{
			ironSource.showVideoAd(completion, adPlacement);
		  justSawVideoAd = true;
      return true;
		} 
		return false;
	}

	public void showVideoAd(Action<int> completion, string adPlacement = "DefaultRewardedVideo")
	{
		SoundController.instance.turnDownVolumeForAd();
		// Stamped before the SDK is asked, so the between-ads spacing restarts even when no video
		// is available and showHouseAd runs instead.
		lastAdTime = Time.timeSinceLevelLoad;
		MDebug.Log("try show ad");
		if (!showIronSourceVideoAd(completion, adPlacement))
		{
			showHouseAd();
		}
	}
	
	public void showHouseAd()
	{
	}
	
	/// <summary>
	/// Shows the fake ad panels for 3 seconds, then hides them, restores volume and calls the
	/// completion with the "unity ads earned credits" environment value as the reward amount.
	/// </summary>
	public void showFakeEditorAd(Action<int> fakeCompletion)
	{
	
		GameController.instance.showPanelWithName("fakeAdBackdrop");
		GameController.instance.showPanelWithName("fakeAdPanel", 0.2f);
		AnimationHelper.playAfterDelay(AnimationHelper.Instance, 3f, delegate() 
		{
			GameController.instance.hidePanelWithName("fakeAdBackdrop");
			GameController.instance.hidePanelWithName("fakeAdPanel");
			
			int	editorValue	= EnvironmentController.intForKey("unity ads earned credits");
			SoundController.instance.turnUpVolumeAfterAd();
			fakeCompletion(editorValue);
		});		
	}
}
