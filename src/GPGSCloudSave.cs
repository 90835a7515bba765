/*
 * Keeps a string-keyed dictionary in sync with one Google Play Games saved game. The constructor
 * stores a change callback, and once the player is signed in, or sign-in fails, it requests the
 * store. Opening for reading leads to reading the bytes, decoding the JSON, merging its keys into
 * the cache and passing the cache to the callback. Failures pass an empty dictionary instead.
 * Writes only touch the cache through setCloudString and reach the cloud when saveCloudStore opens
 * or reuses the saved game and commits the whole cache as UTF-8 JSON.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GPGSCloudSave
{
	/// <summary>
	/// Receives the merged cache object itself after a successful read, so changes made through it
	/// change the cache. It receives a new empty dictionary when the player is signed out, or when
	/// opening, reading or decoding fails.
	/// </summary>
	public Action<Dictionary<string, object>> storeDidChangeAction;

	/// <summary>
	/// Values set locally are strings, while values merged from a read are whatever the JSON
	/// decoder produced for each key.
	/// </summary>
	public Dictionary<string, object>	cloudStoreCache = new Dictionary<string, object>();
	/// <summary>
	/// Set by LoadGameData and by a successful open for writing, and set to null after a failed
	/// open. saveCloudStore reuses it while it is still open.
	/// </summary>
	ISavedGameMetadata 					theSaveGame;
	
	public GPGSCloudSave(Action<Dictionary<string, object>> theStoreDidChangeAction)
	{
		storeDidChangeAction = theStoreDidChangeAction;
			
		MDebug.Log("[GPGS CLOUD] booting!");
			if (EnvironmentController.boolForKey("verboseLogging"))
		{
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		}
		
		// When the player is already signed in, configuration, InitializeInstance and Activate are
		// skipped and the store is loaded at once.
		if (playerIsAuthenticated())
		{
			MDebug.Log("[GPGS CLOUD] player already authenticated!");
			loginSuccess();
			return;
		}
		
		
		MDebug.Log("[GPGS CLOUD] config!");
		// Saved games must be enabled here for PlayGamesPlatform.Instance.SavedGame, which
		// openGame and SaveGame use.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.EnableSavedGames()
				.Build();
		
		MDebug.Log("[GPGS CLOUD] InitializeInstance!");
		PlayGamesPlatform.InitializeInstance(config);
		
		MDebug.Log("[GPGS CLOUD] Activate!");
		PlayGamesPlatform.Activate();

		MDebug.Log("[GPGS CLOUD] Authenticate!");

		// Runs asynchronously. Both outcomes call requestCloudStore, which checks sign-in again
		// before choosing between opening the save and reporting an empty store.
		Social.localUser.Authenticate((bool success) => {

				if(success)
				{
					this.loginSuccess();
				}else
				{
					this.loginFail();
				}
			});
	}
	void loginSuccess()
	{
		MDebug.Log("[GPGS CLOUD] user is authenticated");
		this.requestCloudStore();
	}

	void loginFail()
	{
		MDebug.Log("[GPGS CLOUD] user is NOT authenticated");
		this.requestCloudStore();
	}

	bool playerIsAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	/// <summary>
	/// The result arrives later through storeDidChangeAction, not as a return value.
	/// </summary>
	public void requestCloudStore()
	{
		if (!this.playerIsAuthenticated())
		{
			if (this.storeDidChangeAction != null)
			{
				this.storeDidChangeAction(new Dictionary<string, object>());
			}
		}else
		{
		MDebug.Log("[GPGS CLOUD] requestCloudStore");
		this.openGame(cloudStoreDidOpenForReading);
		}
	}

	//opens the game
	private void openGame(Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		// Conflicts are resolved automatically with the UseOriginal strategy, so the callback gets
		// one metadata handle. The data may come from the local cache rather than the network.
		savedGameClient.OpenWithAutomaticConflictResolution(
			"gpgs_save_shooty", 
			DataSource.ReadCacheOrNetwork, 
			ConflictResolutionStrategy.UseOriginal, 
			callback);
	}

	
	/// <summary>
	/// Changes memory only and uploads nothing. It is ignored when signed out or when the key is
	/// null. A null value is stored as an empty string, so setCloudString("coins", null) stores ""
	/// under "coins".
	/// </summary>
	public void setCloudString(string cloudKey, string cloudString)
	{
		if (!this.playerIsAuthenticated())
		{
			return;
		}
		
		if (cloudKey == null)
		{
			return;
		}
		
		if (cloudString == null)
		{
			cloudString = string.Empty;
		}
		
		cloudStoreCache[cloudKey] = cloudString;
	}

	public void saveCloudStore()
	{
	  	MDebug.Log("[GPGS CLOUD] saveCloudStore");
		// Three cases: with no handle it opens for writing, with an open handle it commits
		// directly, and with a closed handle it reopens. The write callback then commits.
		if (theSaveGame == null)
		{
	  		MDebug.Log("[GPGS CLOUD] saveCloudStore: openGame(cloudStoreDidOpenForWriting)");
	  		openGame(cloudStoreDidOpenForWriting);
		}else if (theSaveGame.IsOpen)
		{
			MDebug.Log("[GPGS CLOUD] saveCloudStore: theSaveGame.IsOpen");
	 		SaveGame(theSaveGame);
		}else
		{
			MDebug.Log("[GPGS CLOUD] saveCloudStore:  save game is not null, and not open");
	  		openGame(cloudStoreDidOpenForWriting);
		}
	}

	// saves the game to cloud
    void SaveGame(ISavedGameMetadata game) 
    {
    	if (game == null || !game.IsOpen)
    	{
			MDebug.Log("[GPGS CLOUD] trying to save null or closed game.");
    		return;
    	}
		
		// The entire cache is serialized on every save, so the cloud copy is replaced by the full
		// dictionary rather than updated per key.
		string json = Ellavex.GenericsJSONParser.JsonEncode(cloudStoreCache);
		
		byte[] savedData = System.Text.Encoding.UTF8.GetBytes(json);
		MDebug.Log("[GPGS CLOUD] save game! KEYS:" + cloudStoreCache.Count);
		
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // Played time is the fixed TimeSpan(0,1,37), meaning 0 hours, 1 minute and 37 seconds, on
        // every commit. The description is the local time of the save.
        var gameSave = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedPlayedTime(new TimeSpan(0,1,37))
            .WithUpdatedDescription(DateTime.Now.ToString())
			.Build();
		
		
		// The commit is asynchronous, and its result is only logged.
		savedGameClient.CommitUpdate(game, gameSave, savedData, OnSavedGameWritten);  
    	
    }

	// Handles the updating of the game's metadata.
    public void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) 
    {
    	if (status == SavedGameRequestStatus.Success) {
    		MDebug.Log("[GPGS CLOUD] Save Game Success");
    	}else
    	{
    		MDebug.Log("[GPGS CLOUD] Save Game FAIL: " + status);
    	}
    }
	
	//loads the game from the cloud!
	void LoadGameData (ISavedGameMetadata game) 
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
		// Keeping the handle lets a later saveCloudStore commit through it while IsOpen is true.
		theSaveGame = game;
	}

	// Handles reading the saved game's binary data; update the game state.
	public void OnSavedGameDataRead (SavedGameRequestStatus status, byte[] byteArray) 
	{
		MDebug.Log("[GPGS CLOUD] OnSavedGameDataRead: " + status);
		
		if (status == SavedGameRequestStatus.Success) {
						
			string json = System.Text.Encoding.UTF8.GetString(byteArray);

			if (json == null)
			{
				if (storeDidChangeAction != null)
				{
					storeDidChangeAction(new Dictionary<string, object>());
				}
				return;
			}
			
			// The "as" cast yields null for JSON that is not an object, such as an array, and an
			// empty dictionary is then reported.
			Dictionary<string, object> downloadDictionary = Ellavex.GenericsJSONParser.JsonDecode(json) as Dictionary<string, object>;
	 		if (downloadDictionary == null)
			{
				if (storeDidChangeAction != null)
				{
					storeDidChangeAction(new Dictionary<string, object>());
				}
				return;
			}
	 		
	 		List<string> downloadDictionaryKeys = new List<string>(downloadDictionary.Keys);
	 		if (downloadDictionaryKeys == null)
			{
				if (storeDidChangeAction != null)
				{
					storeDidChangeAction(new Dictionary<string, object>());
				}
				return;
			}
			
	 		for (int i = 0; i < downloadDictionaryKeys.Count; i++)
			{
				// Cloud values overwrite cached ones, and keys present only in the cache stay. A
				// cache of {a:"1", b:"2"} merged with cloud data {a:"5"} gives {a:"5", b:"2"}.
				cloudStoreCache[downloadDictionaryKeys[i]] = downloadDictionary[downloadDictionaryKeys[i]];
			}
	 		
	 		
	 		if (storeDidChangeAction != null)
	 		{
	 			storeDidChangeAction(cloudStoreCache);
	 		}
			
		} else {
	 		if (storeDidChangeAction != null)
	 		{
	 			storeDidChangeAction(new Dictionary<string, object>());
	 		}
		}
	}
	
	
	
	// callback when cloud file is opened.
	public void cloudStoreDidOpenForReading(SavedGameRequestStatus status, ISavedGameMetadata game) 
	{
		if (status == SavedGameRequestStatus.Success) {
	 		MDebug.Log("[GPGS CLOUD] opened cloud file for reading:" + status);
			LoadGameData(game);
		} else {
	 		MDebug.Log("[GPGS CLOUD] cannot open save game..." + status);
			// Clearing the handle makes the next saveCloudStore open the file again.
			theSaveGame = null;
	 		if (storeDidChangeAction != null)
	 		{
	 			storeDidChangeAction(new Dictionary<string, object>());
	 		}
		}
	}

	public void cloudStoreDidOpenForWriting(SavedGameRequestStatus status, ISavedGameMetadata game) 
	{
		if (status == SavedGameRequestStatus.Success) {
	 		MDebug.Log("[GPGS CLOUD] opened cloud file for writing:" + status);
		 	theSaveGame = game;
			SaveGame(theSaveGame);
		} else {
	 		MDebug.Log("[GPGS CLOUD] cannot open game for writing." + status);
		 	theSaveGame = null;
		}
	}
	
	/// <summary>
	/// Empties memory only. The cloud copy stays until the next saveCloudStore commits the emptied
	/// cache.
	/// </summary>
	public void clearCloudStore()
	{
		this.cloudStoreCache.Clear();
	}
}
