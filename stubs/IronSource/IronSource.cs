// Stands in for the ironSource ads SDK: after init a rewarded video (and a loaded interstitial) is available and "plays" for 1 s.
using System;
using System.Collections;
using UnityEngine;

public class IronSourcePlacement
{
	readonly string placementName, rewardName;
	readonly int rewardAmount;

	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		this.placementName = placementName;
		this.rewardName = rewardName;
		this.rewardAmount = rewardAmount;
	}

	public string getPlacementName() { return placementName; }
	public string getRewardName() { return rewardName; }
	public int getRewardAmount() { return rewardAmount; }
}

// The SDK's callbacks; the stand-in's hidden helper object plays the ads on it.
public class IronSourceEvents : MonoBehaviour
{
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action onInterstitialAdReadyEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;

	internal static void availabilityChanged(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }
	internal static void interstitialReady() { onInterstitialAdReadyEvent?.Invoke(); }

	internal IEnumerator play(IronSourcePlacement reward)
	{
		(reward != null ? onRewardedVideoAdOpenedEvent : onInterstitialAdOpenedEvent)?.Invoke();
		yield return new WaitForSecondsRealtime(IronSource.adDuration);
		IronSource.Agent.showing = false;
		if (reward != null)
		{
			onRewardedVideoAdRewardedEvent?.Invoke(reward);
			onRewardedVideoAdClosedEvent?.Invoke();
		}
		else
		{
			onInterstitialAdClosedEvent?.Invoke();
		}
	}
}

public class IronSource
{
	public static readonly IronSource Agent = new IronSource();
	internal const float adDuration = 1f;
	const string rewardName = "Coins";
	const int rewardAmount = 25;

	bool initialized, interstitialLoaded, paused;
	internal bool showing;
	IronSourceEvents helper;

	public void init(string appKey)
	{
		Debug.Log("[ironSource stand-in] init " + appKey);
		initialized = true;
		// Availability is reported at once here; the SDK reports it only after an ad has loaded.
		IronSourceEvents.availabilityChanged(true);
	}

	/// <summary>
	/// Only logs here; the SDK's check reports on the integrated adapters.
	/// </summary>
	public void validateIntegration() { Debug.Log("[ironSource stand-in] integration is valid"); }
	public void onApplicationPause(bool isPaused) { paused = isPaused; }

	public bool isRewardedVideoAvailable() { return initialized && !showing && !paused; }
	public bool isInterstitialReady() { return initialized && interstitialLoaded && !showing; }
	/// <summary>
	/// Every placement gives 25 Coins here; the SDK returns the reward configured for that
	/// placement.
	/// </summary>
	public IronSourcePlacement getPlacementInfo(string placementName) { return new IronSourcePlacement(placementName, rewardName, rewardAmount); }

	public void loadInterstitial()
	{
		if (!initialized) return;
		interstitialLoaded = true;
		IronSourceEvents.interstitialReady();
	}

	public void showRewardedVideo(string placementName = "DefaultRewardedVideo")
	{
		if (isRewardedVideoAvailable()) play(getPlacementInfo(placementName));
	}

	public void showInterstitial()
	{
		if (!isInterstitialReady()) return;
		interstitialLoaded = false;
		play(null);
	}

	void play(IronSourcePlacement reward)
	{
		if (helper == null)
		{
			helper = new GameObject("IronSourceEvents").AddComponent<IronSourceEvents>();
			UnityEngine.Object.DontDestroyOnLoad(helper.gameObject);
		}
		showing = true;
		helper.StartCoroutine(helper.play(reward));
	}
}
