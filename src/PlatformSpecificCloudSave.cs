using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Ellavex;

/// <summary>
/// The cloud copy of the player's save: Google Play saved games (through GPGSCloudSave) on the googlePlay
/// marketplace, elsewhere a local file (cloudsave.json under the data path). A downloaded save is merged into
/// EconomyController's state; cloudDidUpdateAction runs on every later update.
/// </summary>
public class PlatformSpecificCloudSave
{
	static PlatformSpecificCloudSave sharedInstance;

	public static PlatformSpecificCloudSave instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = new PlatformSpecificCloudSave();
			}
			return sharedInstance;
		}
	}

	public Action cloudDidUpdateAction = () => {
		NotificationServer.instance.postNotification("PlayerWalletDidChange");
		NotificationServer.instance.postNotification("PlayerGoldenTicketsDidChange");
	};
	public bool loadedFromCloud;

	GPGSCloudSave gpgs;
	Action firstLoadDone;

	static string localCloudPath()
	{
		return Path.Combine(Application.persistentDataPath, "cloudsave.json");
	}

	/// <summary>Downloads the cloud save, merges it and then calls done (always, even without a cloud).</summary>
	public void loadFromCloud(Action done)
	{
		firstLoadDone = done;
		if (EnvironmentController.marketplace() == EnvironmentMarketplace.googlePlay) {
			gpgs = new GPGSCloudSave(cloudStoreDidChange);
			return;
		}
		gpgs = null;
		Dictionary<string, object> store = null;
		try {
			if (File.Exists(localCloudPath())) {
				store = GenericsJSONParser.JsonDecode(File.ReadAllText(localCloudPath())) as Dictionary<string, object>;
			}
		} catch (Exception e) {
			MDebug.LogError("[CLOUD] cannot read the cloud save: " + e.Message);
		}
		cloudStoreDidChange(store ?? new Dictionary<string, object>());
	}

	void cloudStoreDidChange(Dictionary<string, object> store)
	{
		EconomyController.instance.stateHolder.importSave(store);
		Action done = firstLoadDone;
		firstLoadDone = null;
		if (done != null) {
			done();
		} else if (loadedFromCloud && cloudDidUpdateAction != null) {
			cloudDidUpdateAction();
		}
	}

	public void saveToCloud()
	{
		EconomyStateHolder state = EconomyController.instance != null ? EconomyController.instance.stateHolder : null;
		if (state == null) {
			return;
		}
		if (gpgs != null) {
			List<string> keys = state.allKeys();
			for (int i = 0; i < keys.Count; i++) {
				gpgs.setCloudString(keys[i], state.stringForKey(keys[i]));
			}
			gpgs.saveCloudStore();
			return;
		}
		try {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(localCloudPath(), state.exportSaveToDiskVersion2());
		} catch (Exception e) {
			MDebug.LogError("[CLOUD] cannot write the cloud save: " + e.Message);
		}
	}

	public void clearCloud()
	{
		if (gpgs != null) {
			gpgs.clearCloudStore();
			gpgs.saveCloudStore();
			return;
		}
		if (File.Exists(localCloudPath())) {
			File.Delete(localCloudPath());
		}
	}
}
