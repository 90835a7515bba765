/*
 * bootstrap either marks the clock ready at once or starts fetchTime. fetchTime polls the request
 * and stores the difference between server and device time. utcTimeOffline adds that offset and
 * the debug seconds to the device clock. All of this state is static and shared across instances.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A clock that can be trusted: the device clock corrected by a time server (the "cloudTimeURL" setting,
/// answering Unix seconds or a date), plus the debug time travel. Without the setting the device clock is used.
/// </summary>
public class CloudTime : MonoBehaviour
{
	static CloudTime sharedInstance;
	static TimeSpan serverOffset = TimeSpan.Zero;
	static double debugSeconds;
	static bool ready;

	public static CloudTime instance {
		get {
			// A CloudTime already in the scene is used first; a persistent one is created only
			// when none is found.
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<CloudTime>();
				if (sharedInstance == null) {
					GameObject go = new GameObject("CloudTime");
					DontDestroyOnLoad(go);
					sharedInstance = go.AddComponent<CloudTime>();
				}
			}
			return sharedInstance;
		}
	}

	public void bootstrap()
	{
		string url = EnvironmentController.stringForKey("cloudTimeURL");
		if (string.IsNullOrEmpty(url)) {
			ready = true;
			return;
		}
		StartCoroutine(fetchTime(url));
	}

	IEnumerator fetchTime(string url)
	{
		WWW www = new WWW(url);
		float timeout = 30f;
		// The loop polls every half second of real time for at most 30 seconds, so a paused time
		// scale cannot stall it.
		while (timeout > 0 && !www.isDone) {
			yield return new WaitForSecondsRealtime(0.5f);
			timeout -= 0.5f;
		}
		// On timeout, error or unreadable text, neither ready nor the offset is changed here.
		if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
			MDebug.Log("[CLOUDTIME] no time from " + url);
			yield break;
		}
		string text = www.text.Trim();
		long seconds;
		DateTime server;
		if (long.TryParse(text, out seconds)) {
			server = epoc().AddSeconds(seconds);
		} else if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out server)) {
			MDebug.Log("[CLOUDTIME] cannot read the time: " + text);
			yield break;
		}
		// Example: a server 90 seconds ahead of the device gives an offset of +90 seconds, which
		// is added to every later reading.
		serverOffset = server - DateTime.UtcNow;
		ready = true;
	}

	public static bool cloudTimeIsReady()
	{
		return ready;
	}

	public static DateTime epoc()
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}

	public static DateTime utcTimeOffline()
	{
		return DateTime.UtcNow + serverOffset + TimeSpan.FromSeconds(debugSeconds);
	}

	public static DateTime utcTimeOnline()
	{
		return utcTimeOffline();
	}

	public static void incrementDebugTime(int seconds)
	{
		debugSeconds += seconds;
	}

	public static void resetDebugTime()
	{
		debugSeconds = 0;
	}
}
