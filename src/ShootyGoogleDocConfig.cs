using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Ellavex;

/// <summary>
/// Base of a configuration read from a sheet: the cloud copy when enabled (cached in the documents
/// directory per bundle version), else the cached copy, else the TextAsset shipped in Resources.
/// </summary>
public abstract class ShootyGoogleDocConfig : MonoBehaviour {

	public GoogleDocUri configDocument;

	public abstract string configurationName { get; }

	protected virtual bool shouldLoadFromCloud() {
		return true;
	}

	protected virtual string bundleVersion() {
		return string.Empty;
	}

	protected virtual string currentPlatform() {
		return string.Empty;
	}

	protected abstract void loadConfiguration();

	// In a scene without a GameController (whose loadConfigs loads it) the cached or shipped configuration is loaded
	// from the start, so the scene's scripts can run.
	void Awake() {
		if (FindObjectOfType<GameController>() == null) loadConfiguration();
	}

	private string cachePath() {
		return SystemHelper.documentsDirectory() + configurationName + "-" + bundleVersion() + ".txt";
	}

	public string configFile() {
		if (File.Exists(cachePath())) {
			return File.ReadAllText(cachePath());
		}
		TextAsset asset = null;
		if (currentPlatform().Length > 1) {
			asset = Resources.Load<TextAsset>(currentPlatform() + configurationName);
		}
		if (asset == null) {
			asset = Resources.Load<TextAsset>(configurationName);
		}
		if (asset == null) {
			MDebug.LogError("No configuration file: " + configurationName);
			return string.Empty;
		}
		return asset.text;
	}

	public void getLatestConfigFromCloud(Action completion) {
		string url = configDocument == null ? null : configDocument.url();
		if (!shouldLoadFromCloud() || string.IsNullOrEmpty(url)) {
			loadConfiguration();
			completion();
			return;
		}
		StartCoroutine(download(url, completion));
	}

	private IEnumerator download(string url, Action completion) {
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text)) {
			Directory.CreateDirectory(Path.GetDirectoryName(cachePath()));
			File.WriteAllText(cachePath(), www.text);
		} else {
			MDebug.LogError("Config download failed: " + www.error);
		}
		loadConfiguration();
		completion();
	}
}
