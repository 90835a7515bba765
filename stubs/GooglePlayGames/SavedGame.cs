// Stands in for the Google Play Games plug-in's saved-game client: each saved game is a file in persistentDataPath/savedgames.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
	}

	// The stand-in keeps no description or play time: the update carries nothing.
	public struct SavedGameMetadataUpdate
	{
		public struct Builder
		{
			public Builder WithUpdatedPlayedTime(TimeSpan time) { return this; }
			public Builder WithUpdatedDescription(string description) { return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	// The source is the game's own DataSource enum (src/GooglePlayGames/BasicApi), which this assembly can't see.
	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, Enum source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	// One device, so there is never a conflict to resolve; a commit closes the opened game, as the plug-in's snapshots do.
	class FileSavedGameClient : ISavedGameClient
	{
		class Metadata : ISavedGameMetadata
		{
			public string Path;
			public bool IsOpen { get; set; }
		}

		public void OpenWithAutomaticConflictResolution(string filename, Enum source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (string.IsNullOrEmpty(filename))
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			string folder = System.IO.Path.Combine(Application.persistentDataPath, "savedgames");
			Directory.CreateDirectory(folder);
			callback(SavedGameRequestStatus.Success, new Metadata { Path = System.IO.Path.Combine(folder, filename), IsOpen = true });
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			Metadata game = metadata as Metadata;
			if (game == null || !game.IsOpen)
			{
				completedCallback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			completedCallback(SavedGameRequestStatus.Success, File.Exists(game.Path) ? File.ReadAllBytes(game.Path) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Metadata game = metadata as Metadata;
			if (game == null || !game.IsOpen || updatedBinaryData == null)
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			File.WriteAllBytes(game.Path, updatedBinaryData);
			game.IsOpen = false;
			PlayGamesPlatform.log("saved game " + game.Path + " committed, " + updatedBinaryData.Length + " bytes");
			callback(SavedGameRequestStatus.Success, new Metadata { Path = game.Path });
		}
	}
}
