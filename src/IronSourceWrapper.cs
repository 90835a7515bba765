/*
 * Wraps ironSource ad calls. autoStartIronSource subscribes to the SDK's events once and
 * initialises with the app key from the environment; showInterstitial and showVideoAd store a
 * completion and set showing, and the close events hand off to finishInterstitial or finishVideo.
 * These clear the stored state before calling the completion, so a second close or forceCompletion
 * finds nothing to call.
 */
using System;
using UnityEngine;

/// <summary>
/// Talks to the ironSource SDK for AdNetworkController: keeps the pending completion of the ad on
/// screen and calls it when the ad closes (a video with its reward, 0 when none was given).
/// </summary>
public class IronSourceWrapper
{
	private bool started;
	private bool showing;
	private int rewardAmount;
	private Action<int> videoCompletion;
	private Action interstitialCompletion;

	public void autoStartIronSource()
	{
		if (started)
		{
			return;
		}
		started = true;

		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += (bool available) => MDebug.LogBlue("[IronSource] video available: " + available);
		IronSourceEvents.onRewardedVideoAdOpenedEvent += () => showing = true;
		// The reward is only recorded here; it is delivered when the video closes, and stays 0 if
		// this event never fires.
		IronSourceEvents.onRewardedVideoAdRewardedEvent += (IronSourcePlacement placement) => rewardAmount = placement.getRewardAmount();
		IronSourceEvents.onRewardedVideoAdClosedEvent += () => finishVideo(rewardAmount);
		IronSourceEvents.onInterstitialAdOpenedEvent += () => showing = true;
		IronSourceEvents.onInterstitialAdClosedEvent += finishInterstitial;

		IronSource.Agent.init(EnvironmentController.stringForKey("ironSourceAppKey"));
		loadInterstitial();
	}

	bool inEditor()
	{
		// Only the Windows and macOS editors count; there, videos always report available and are
		// faked.
		return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
	}

	public bool isInterstitialAvailable()
	{
		return IronSource.Agent.isInterstitialReady();
	}

	public void loadInterstitial()
	{
		IronSource.Agent.loadInterstitial();
	}

	public void showInterstitial(Action onClosed)
	{
		interstitialCompletion = onClosed;
		showing = true;
		IronSource.Agent.showInterstitial();
	}

	public bool isVideoAvailable()
	{
		return inEditor() || IronSource.Agent.isRewardedVideoAvailable();
	}

	public void showVideoAd(Action<int> completion, string placement)
	{
		if (inEditor())
		{
			AdNetworkController.instance.showFakeEditorAd(completion);
			return;
		}
		videoCompletion = completion;
		// Cleared so that a reward from an earlier video is not paid for this one.
		rewardAmount = 0;
		showing = true;
		IronSource.Agent.showRewardedVideo(placement);
	}

	public bool adIsShowing()
	{
		return showing;
	}

	public void setApplicationPause(bool isPaused)
	{
		IronSource.Agent.onApplicationPause(isPaused);
	}

	/// <summary>
	/// Ends whatever ad is pending as if it closed without a reward.
	/// </summary>
	public void forceCompletion()
	{
		finishVideo(0);
		finishInterstitial();
	}

	void finishVideo(int amount)
	{
		Action<int> completion = videoCompletion;
		videoCompletion = null;
		rewardAmount = 0;
		showing = false;
		// With no pending video the volume is left alone, whereas finishInterstitial restores it
		// and loads the next ad even then.
		if (completion == null)
		{
			return;
		}
		SoundController.instance.turnUpVolumeAfterAd();
		completion(amount);
	}

	void finishInterstitial()
	{
		Action completion = interstitialCompletion;
		interstitialCompletion = null;
		showing = false;
		SoundController.instance.turnUpVolumeAfterAd();
		loadInterstitial();
		if (completion != null)
		{
			completion();
		}
	}
}
