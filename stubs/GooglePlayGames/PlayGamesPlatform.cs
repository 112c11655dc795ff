// Stand-in for Google Play Games: sign-in through the Social API and saved-game slots kept as files.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ISavedGameClient
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
		public static bool DebugLogEnabled;
		static bool declineNext;

		public ILocalUser localUser { get; } = new Player();

		// Test-only: nothing in the game or the host calls this; the next sign-in fails, as when the player cancels it.
		public static void TestDeclineNextSignIn()
		{
			declineNext = true;
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			// In this stub the configuration is ignored, so EnableSavedGames changes nothing.
			Instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ISavedGameClient SavedGame
		{
			get { return this; }
		}

		static string PathOf(ISavedGameMetadata game)
		{
			return Path.Combine(Application.persistentDataPath, "savedgame_" + game.Filename + ".bin");
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			// In this stub the slot opens with Success at once, whatever the source and strategy;
			// the real client goes through the Play Games service asynchronously and can report
			// failure.
			callback(SavedGameRequestStatus.Success, new SavedGameSlot { Filename = filename });
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			// In this stub each slot is a local file and the metadata update is ignored, unlike
			// the real client, which stores the data and metadata in the cloud.
			File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
			callback(SavedGameRequestStatus.Success, metadata);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			string path = PathOf(metadata);
			completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
		}

		class Player : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = !declineNext;
				declineNext = false;
				callback(authenticated);
			}
		}

		class SavedGameSlot : ISavedGameMetadata
		{
			public string Filename { get; set; }
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadNetworkOnly }

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	internal class Placeholder
	{
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success }
	public enum ConflictResolutionStrategy { UseMostRecentlySaved }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}

	public class SavedGameMetadataUpdate
	{
		public class Builder
		{
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				return this;
			}

			public Builder WithUpdatedDescription(string description)
			{
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}
}
