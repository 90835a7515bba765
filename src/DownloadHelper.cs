using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Checks the internet by requesting the "internetCheckURL" setting; with no address set the internet
/// counts as unreachable.
/// </summary>
public static class DownloadHelper
{
	public static void checkInternetConnection(MonoBehaviour host, Action onReachable, Action onUnreachable)
	{
		string url = EnvironmentController.stringForKey("internetCheckURL");
		if (string.IsNullOrEmpty(url)) {
			onUnreachable();
			return;
		}
		host.StartCoroutine(check(url, onReachable, onUnreachable));
	}

	static IEnumerator check(string url, Action onReachable, Action onUnreachable)
	{
		WWW www = new WWW(url);
		float timeout = 10f;
		while (timeout > 0 && !www.isDone) {
			yield return new WaitForSecondsRealtime(0.5f);
			timeout -= 0.5f;
		}
		if (www.isDone && string.IsNullOrEmpty(www.error)) {
			onReachable();
		} else {
			onUnreachable();
		}
	}
}
