/*
 * Keeps player progress in static fields and moves it between memory, Unity PlayerPrefs and a
 * Google Play saved game named "gameData". On the first Awake, LoadGameData fills the statics from
 * PlayerPrefs. Save writes them back with SaveGameData, flushes PlayerPrefs, then opens the cloud
 * save, builds a CloudGameData snapshot from PlayerPrefs and commits it as ASCII JSON. Loading
 * runs the reverse callback chain: open, read bytes, parse JSON, copy into PlayerPrefs, then run
 * LoadGameData again so the statics follow. Because the snapshot reads PlayerPrefs and not the
 * statics, SaveGameData must run before the cloud save.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Net.NetworkInformation;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// Flat snapshot of synced prefs, held as parallel key and value arrays for each type, a shape
	/// JsonUtility can serialize; index i of a key array pairs with index i of its value array.
	/// </summary>
	[Serializable]
	public class CloudGameData
	{
		/// <summary>
		/// Set true only by _save before the commit; a parsed blob without it stays false and _read
		/// ignores it.
		/// </summary>
		public bool		isValid;
		public string[]	intKeys,floatKeys,stringKeys;
		public int[]	intValues;
		public float[]	floatValues;
		public string[]	stringValues;

		public CloudGameData()
		{
		}
			
		// UTIL TO PLAYERPREFS
		public void WriteToPlayerPrefs()  // WRITE loaded json data INTO PlayerPrefs to use in game functions
		{
			if(!isValid)
				return;
			
			// Each type is written only when its key and value arrays match in length; a
			// mismatched type is skipped while the others are still written. PlayerPrefs is not
			// flushed here, so these values reach disk on the next PlayerPrefs.Save.
			if(intKeys.Length   == intValues.Length)
				for (var i = 0; i < intKeys.Length; i++)
					PlayerPrefs.SetInt(intKeys[i], intValues[i]);

			if(floatKeys.Length == floatValues.Length)
				for (var i = 0; i < floatKeys.Length; i++)
					PlayerPrefs.SetFloat(floatKeys[i], floatValues[i]);

			if(stringKeys.Length == stringValues.Length)
				for (var i = 0; i < stringKeys.Length; i++)
					PlayerPrefs.SetString(stringKeys[i], stringValues[i]);
		}

		// FILL FROM PLAYERPREFS
		public void FillFromPlayerPrefs()  // GET current PlayerPrefs values to send as JSON
		{
			List<string> intKeyList=new List<string>(),floatKeyList=new List<string>(),stringKeyList=new List<string>();
			// Enum names become keys, e.g. CharacterType.JOE gives "characterJOE", the same keys
			// SaveGameData and LoadGameData use.
			for (CharacterType i = CharacterType.JOE; i != CharacterType.COUNT; ++i)
				intKeyList.Add("character" + i);
			intKeyList.Add("curCharacter");
			intKeyList.Add("numCoins");
			intKeyList.Add("firstCrateDone");
			intKeyList.Add("tutorialDone");
			intKeyList.Add("topScore");
			intKeyList.Add("hasDoneTutorial");
			intKeyList.Add("numSessions");
			intKeyList.Add("tappedRateUs");
			intKeyList.Add("tappedLikeUs");
			intKeyList.Add("tappedTweetUs");
			intKeyList.Add("numLootBoxesOpened");
			intKeyList.Add("soundOff");
			stringKeyList.Add("userID");
				
			// Only the keys listed above are synced: lowQualityMode and the kill counters stay
			// local, and no float keys are added, so floatKeys ends up empty.
			intKeys=intKeyList.ToArray();
			intValues=new int[intKeys.Length];
			// A key absent from PlayerPrefs is captured as 0, and WriteToPlayerPrefs on another
			// device would then store that 0 as a real key.
			for (var i=0;i<intKeys.Length;i++) 
				intValues[i] = PlayerPrefs.GetInt(intKeys[i],0);

			floatKeys=floatKeyList.ToArray();
			floatValues=new float[floatKeys.Length];
			for (var i=0;i<floatKeys.Length;i++)
				floatValues[i] = PlayerPrefs.GetFloat(floatKeys[i],0);

			stringKeys=stringKeyList.ToArray();
			stringValues=new string[stringKeys.Length];
			for (var i=0;i<stringKeys.Length;i++) 
				stringValues[i] = PlayerPrefs.GetString(stringKeys[i],string.Empty);
		}
		/// <summary>
		/// Logs each pair under the prefix; the calls in this class run only when wizCloudDebug is
		/// set.
		/// </summary>
		public void Print(string prefix)
		{
			for (var i=0;i<intKeys.Length;i++)
				Debug.LogFormat("{0}: '{1}'='{2}'",prefix,intKeys[i],intValues[i]);
			for (var i=0;i<floatKeys.Length;i++)
				Debug.LogFormat("{0}: '{1}'='{2}'",prefix,floatKeys[i],floatValues[i]);
			for (var i=0;i<stringKeys.Length;i++)
				Debug.LogFormat("{0}: '{1}'='{2}'",prefix,stringKeys[i],stringValues[i]);
		}
	}

	private const int minimumGraphicsMemory = 213;
	private const int minimumSystemMemory = 2048;

	/// <summary>
	/// Per-character count indexed by CharacterType; UnlockCharacter increments it, and a value
	/// above 0 counts as unlocked.
	/// </summary>
	static private int[] characters = new int[(int)CharacterType.COUNT];
	static public int curCharacter = 0;
	static public int firstCrateDone = 0;
	static private int numCoins = 0;
	static private int tutorialDone = 0;
	static private int topScore = 0; 
	static private int currentScore = 0;
	static public string userID;
	static public GameState gameState = GameState.TITLE;
	static public int hasDoneTutorial = 0; // this is for showing thr initial game intro one time after a new install
	static public int numSessions = 0;
	static public int tappedRateUs = 0;
	static public int tappedLikeUs = 0;
	static public int tappedTweetUs = 0;
	static public int numLootBoxesOpened = 0; 
	static public int soundOff = 0; // load preferences are set on load
	static public int lowQualityMode = 0;
	static public string promoLink;

	static private int LUKEKills = 0;
	static private int HANKills = 0;
	static private int metalManKills = 0;
	static private int patriotKills = 0;
	static private int cycloneKills = 0;
	static private int blurKills = 0;
	static private int shadowKills = 0;
	static private int thorKills = 0;
	static private int hulkKills = 0;
	static private int superKills = 0;
	static private int starkKills = 0;
	static private bool beenStarted = false;
	public static int newCharacterAvailable = 0;
	public static int promoPressed = 0;

	static public int playerHealth;
	public static Platform platform;

	static private GameData _instance;
	/// <summary>
	/// Found lazily with FindObjectOfType and cached; it is null while no GameData exists in the
	/// scene, and Save reaches the cloud through it, so Save needs a live GameData.
	/// </summary>
	public static GameData Instance { 
		get 
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<GameData>();
			}
			return _instance;
		} 
	}

	// GOOGLE PLAY CLOUD SAVE CALLS
	private CloudGameData lastCloudGameData; // A LOCAL COPY FOR COMPARE TO SKIP SAVE IF DUPE

	/// <summary>
	/// Starts the save chain _openedForSave, _save, _written; when the local user is not signed in,
	/// only a debug line is logged and the cloud copy stays behind until a later Save.
	/// </summary>
	public void SaveDataToGoogleCloud()		
	{
		if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: Called SaveDataToGoogleCloud...");

		if(Social.localUser.authenticated)
		{
			if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: we are authed");

			ISavedGameClient g = PlayGamesPlatform.Instance.SavedGame;
			// Opens over the network only and lets the plugin keep the most recently saved copy
			// when versions conflict.
			g.OpenWithAutomaticConflictResolution("gameData",DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseMostRecentlySaved, _openedForSave);
		}
		else if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: we are NOT authed");
	}
	/// <summary>
	/// On failure the chain stops with no retry, and no snapshot is committed.
	/// </summary>
	private void _openedForSave(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if(status == SavedGameRequestStatus.Success)
		{
			if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _openedForSave SUCCESS");
			_save(game);
		}
		else if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _openedForSave FAIL");
	}
	private void _save(ISavedGameMetadata game)
	{
		if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _save");

		ISavedGameClient g = PlayGamesPlatform.Instance.SavedGame;
		SavedGameMetadataUpdate.Builder savedGameMetadataUpdateBuilder = new SavedGameMetadataUpdate.Builder();
		// Played time is Time.time in whole seconds, the time since this app run started; e.g.
		// 90.6 s rounds to 91 s.
		savedGameMetadataUpdateBuilder = savedGameMetadataUpdateBuilder.WithUpdatedPlayedTime(new System.TimeSpan(0, 0, Mathf.RoundToInt(Time.time))).WithUpdatedDescription("Saved game at " + DateTime.Now);
		SavedGameMetadataUpdate updatedMetadata = savedGameMetadataUpdateBuilder.Build();
		CloudGameData cgd = new CloudGameData();
		// Reads PlayerPrefs, not the statics, which is why Save calls SaveGameData first.
		cgd.FillFromPlayerPrefs();
		cgd.isValid=true;
		if(cgd != lastCloudGameData) // only save if a field has changed
		{
			if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD saving data...");
			if(GameController.wizCloudDebug) cgd.Print("WIZ_CLOUD save:");
			
			g.CommitUpdate(game, updatedMetadata, System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(cgd)), _written); //turn arrays into json data
			// Kept as the last committed snapshot; it is set before _written reports whether the
			// commit succeeded.
			lastCloudGameData=cgd;
		}
		else if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _save NOT SAVING-- identical GCD as last!");
	}
	private void _written(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if(status == SavedGameRequestStatus.Success)
		{
			if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _written SUCCESS");
		}
		else if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _written FAIL");
	}

	/// <summary>
	/// Starts the load chain _openedForLoad, _load, _read with the same save name and the same
	/// network-only source as saving; without sign-in nothing is read and StartMenuController.Run
	/// is not reached.
	/// </summary>
	public void LoadDataFromGoogleCloud()
	{
		if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: Called LoadDataFromGoogleCloud...");
	
		if(Social.localUser.authenticated)
		{
			if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: we are authed");

			ISavedGameClient g = PlayGamesPlatform.Instance.SavedGame;
			g.OpenWithAutomaticConflictResolution("gameData",DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseMostRecentlySaved, _openedForLoad);
		}
		else if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: we are NOT authed");
	}
	private void _openedForLoad(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if(status == SavedGameRequestStatus.Success)
		{
			if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _openedForLoad SUCCESS");

			_load(game);
		}
		else if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _openedForLoad FAIL");
	}
	private void _load(ISavedGameMetadata game)
	{
		if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _load");
		
		ISavedGameClient g = PlayGamesPlatform.Instance.SavedGame;
		g.ReadBinaryData(game, _read);
	}
	private void _read(SavedGameRequestStatus status, byte[] data)
	{
		if(status == SavedGameRequestStatus.Success)
		{
			if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _read SUCCESS");
			
			// Decoded as ASCII to match how _save encoded the bytes.
			CloudGameData cgd = JsonUtility.FromJson<CloudGameData>(System.Text.Encoding.ASCII.GetString(data)); // load json data
			if(cgd != null && cgd.isValid)
			{
				if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _read writing valid synced game data to PlayerPrefs");
				// PlayerPrefs is written first so that LoadGameData can then copy those values
				// into the statics; in the reverse order the statics would keep their old values.
				cgd.WriteToPlayerPrefs();
				// topScore keeps the higher of the cloud value and the in-memory value.
				LoadGameData();
				if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD got data...");
				if(GameController.wizCloudDebug) cgd.Print("WIZ_CLOUD got:");
			}
			// Runs after any successful read, with or without valid data, but not after a failed
			// read.
			FindObjectOfType<StartMenuController>().Run();
		}			
		else if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD: _read FAIL");
	}

	private void Awake()
	{
		Application.targetFrameRate = 60;			// Set the target frame rate to 60 FPS
		DontDestroyOnLoad(gameObject);

		platform = Platform.GOOGLE;

		// beenStarted is static, so a GameData created later, e.g. after a scene reload, skips the
		// first load and counts no extra session.
		if(!beenStarted)
		{
			beenStarted = true;

			// The default unlock is set before loading, so a stored characterJOE value overrides
			// it.
			characters[(int)CharacterType.JOE] = 1; // default character
			LoadGameData();
			// Counted after loading so it adds to the stored total; the new count reaches
			// PlayerPrefs on the next Save.
			numSessions++;
		}
	}

	/// <summary>
	/// Types not listed, COUNT included, fall to the default; e.g. MECH deals 4 where JOE deals 1.
	/// </summary>
	public static int GetCharacterDamage(CharacterType type)
	{
		switch(type)
		{
		case CharacterType.JOE:
			return 1;
		case CharacterType.OWEN:
			return 2;
		case CharacterType.CLAIRE:
			return 2;
		case CharacterType.SCIENTIST:
			return 2;
		case CharacterType.MECH:
			return 4;
		case CharacterType.HUNTER:
			return 2;
		case CharacterType.RAPTOR:
			return 2;
		case CharacterType.KID:
			return 1;
		case CharacterType.BUSINESS:
			return 1;
		case CharacterType.MOTORCYCLE:
			return 2;
		case CharacterType.ROCK:
			return 4;
		case CharacterType.FLAMER:
			return 4;
		case CharacterType.GROUNDSKEEPER:
			return 2;
		case CharacterType.JACK:
			return 2;
		case CharacterType.LARA:
			return 2;
		case CharacterType.INDIANA:
			return 2;
		case CharacterType.TUROK:
			return 2;
		case CharacterType.DILOPHASAURUS:
			return 2;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Types not listed fall to 4; MECH is highest at 6, and KID, FLAMER and GROUNDSKEEPER are
	/// lowest at 3.
	/// </summary>
	public static int GetCharacterHealth (CharacterType type)
	{
		switch(type)
		{
		case CharacterType.JOE:
			return 4;
		case CharacterType.OWEN:
			return 4;
		case CharacterType.CLAIRE:
			return 4;
		case CharacterType.SCIENTIST:
			return 5;
		case CharacterType.MECH:
			return 6;
		case CharacterType.HUNTER:
			return 4;
		case CharacterType.RAPTOR:
			return 4;
		case CharacterType.KID:
			return 3;
		case CharacterType.BUSINESS:
			return 5;
		case CharacterType.MOTORCYCLE:
			return 4;
		case CharacterType.ROCK:
			return 5;
		case CharacterType.FLAMER:
			return 3;
		case CharacterType.GROUNDSKEEPER:
			return 3;
		case CharacterType.JACK:
			return 5;
		case CharacterType.LARA:
			return 4;
		case CharacterType.INDIANA:
			return 4;
		case CharacterType.TUROK:
			return 4;
		case CharacterType.DILOPHASAURUS:
			return 4;
		default:
			return 4;
		}
	}

	/// <summary>
	/// Types not listed fall to 4, the same as RAPTOR, KID and DILOPHASAURUS; BUSINESS and JACK are
	/// slowest at 1.
	/// </summary>
	public static int GetCharacterSpeed(CharacterType type)
	{
		switch(type)
		{
		case CharacterType.JOE:
			return 2;
		case CharacterType.OWEN:
			return 3;
		case CharacterType.CLAIRE:
			return 2;
		case CharacterType.SCIENTIST:
			return 2;
		case CharacterType.MECH:
			return 3;
		case CharacterType.HUNTER:
			return 2;
		case CharacterType.RAPTOR:
			return 4;
		case CharacterType.KID:
			return 4;
		case CharacterType.BUSINESS:
			return 1;
		case CharacterType.MOTORCYCLE:
			return 3;
		case CharacterType.ROCK:
			return 2;
		case CharacterType.FLAMER:
			return 2;
		case CharacterType.GROUNDSKEEPER:
			return 3;
		case CharacterType.JACK:
			return 1;
		case CharacterType.LARA:
			return 3;
		case CharacterType.INDIANA:
			return 3;
		case CharacterType.TUROK:
			return 3;
		case CharacterType.DILOPHASAURUS:
			return 4;
		default:
			return 4;
		}
	}

	public static int GetScore()
	{
		return currentScore;
	}

	public static void SetScore(int score)
	{
		currentScore = score;
	}

	public static int GetTopScore()
	{
		return topScore;
	}

	/// <summary>
	/// Only a strictly higher score is kept: with topScore 100, a score of 120 is stored, saved and
	/// posted and returns true, while 100 returns false and changes nothing.
	/// </summary>
	public static bool SubmitScore(int score)
	{

		if(score > topScore)
		{
			topScore = score;

			Save();
			GameServiceManager.Instance.PostTopScore(topScore, false);

			return true;
		}

		return false;
	}

	public static bool IsTutorialDone()
	{
		return tutorialDone == 1;
	}

	/// <summary>
	/// Changes memory only; the value is written on the next Save.
	/// </summary>
	public static void SetTutorialDone()
	{
		tutorialDone = 1;
	}
	
	/// <summary>
	/// SCIENTIST and MOTORCYCLE count as unlocked for diamond members even with a zero count; JOE
	/// is always unlocked; any other type needs a count above 0.
	/// </summary>
	public static bool IsCharacterUnlocked(CharacterType type)
	{
		if(type == CharacterType.SCIENTIST ||  type == CharacterType.MOTORCYCLE)
		{
			if(Purchaser.Instance().IsDiamondMember())
			{
				return true;
			}
		}

		if(type == CharacterType.JOE)
		{
			return true;
		}

		if(characters[(int)type] > 0)
		{
			return true;
		}

	
		return false;
	}
		
	public static int GetNumCharactersUnlocked()
	{
		int count = 0;
		
		for(CharacterType type = CharacterType.JOE; type != CharacterType.COUNT; ++type)
		{
			if(IsCharacterUnlocked(type))
				count++;
		}
		
		return count;
	}
	
	/// <summary>
	/// Each call adds one to the count instead of setting it, then saves at once.
	/// </summary>
	public static void UnlockCharacter(CharacterType type)
	{
		characters[(int)type]++;
		Save();
	}
	
	public static int GetCharacterTrophiesCollected(CharacterType type)
	{
		return characters[(int)type];
	}
	
	public static int GetCharacterTrophiesNeeded(CharacterType type)
	{
		return -1;
	}
	
	public static int GetNumCoins()
	{
		return numCoins;
	}
	
	/// <summary>
	/// Updates the coin display but does not save; the balance reaches PlayerPrefs on the next
	/// Save, quit or pause.
	/// </summary>
	public static void AddCoins(int num)
	{
		numCoins += num;
		IngameCoins.UpdateCoins(numCoins);
	}
	
	void OnApplicationQuit()
	{
		Save();
	}
	
	void OnApplicationPause(bool isPaused)
	{
		
		// Saves only when pausing, not when resuming, and only once Awake has loaded data, so a
		// pause before that point writes nothing.
		if(isPaused && beenStarted)
		{
			Save();
		}
	}
	
	/// <summary>
	/// Each value is copied only when its key exists, so a missing key leaves the current static as
	/// it is.
	/// </summary>
	public static void LoadGameData()
	{
		if(GameController.wizCloudDebug) Debug.LogFormat("WIZ_CLOUD LoadGameData");

		for(CharacterType type = CharacterType.JOE; type != CharacterType.COUNT; ++type)
		{
			if(PlayerPrefs.HasKey("character" + type))
			{
				characters[(int)type] = PlayerPrefs.GetInt("character" + type);
			}
		}
		
		if(PlayerPrefs.HasKey("curCharacter"))
		{
			curCharacter = PlayerPrefs.GetInt("curCharacter");
		}
		
		if(PlayerPrefs.HasKey("numCoins"))
		{
			numCoins = PlayerPrefs.GetInt("numCoins");
		}
		else
		{
			// A missing key, as on a new install, starts the balance at 150 coins.
			numCoins = 150;
		}

		if(PlayerPrefs.HasKey("firstCrateDone"))
		{
			firstCrateDone = PlayerPrefs.GetInt("firstCrateDone");
		}

		if(PlayerPrefs.HasKey("tutorialDone"))
		{
			tutorialDone = PlayerPrefs.GetInt("tutorialDone");
		}

		if(PlayerPrefs.HasKey("topScore"))
		{
			// Takes the larger of the stored score and the in-memory score, so a reload, e.g.
			// after a cloud read, never lowers topScore.
			topScore = Mathf.Max(PlayerPrefs.GetInt("topScore"), topScore);
		}
		
		if(PlayerPrefs.HasKey("hasDoneTutorial"))
		{
			hasDoneTutorial = PlayerPrefs.GetInt("hasDoneTutorial");
		}

		if(PlayerPrefs.HasKey("numSessions"))
		{
			numSessions = PlayerPrefs.GetInt("numSessions");
		}

		if(PlayerPrefs.HasKey("tappedRateUs"))
		{
			tappedRateUs = PlayerPrefs.GetInt("tappedRateUs");
		}

		if(PlayerPrefs.HasKey("tappedLikeUs"))
		{
			tappedLikeUs = PlayerPrefs.GetInt("tappedLikeUs");
		}

		if(PlayerPrefs.HasKey("tappedTweetUs"))
		{
			tappedTweetUs = PlayerPrefs.GetInt("tappedTweetUs");
		}

		if(PlayerPrefs.HasKey("numLootBoxesOpened"))
		{
			numLootBoxesOpened = PlayerPrefs.GetInt("numLootBoxesOpened");
		}

		if(PlayerPrefs.HasKey("soundOff"))
		{
			soundOff = PlayerPrefs.GetInt("soundOff");
		}

		if(PlayerPrefs.HasKey("lowQualityMode"))
		{
			lowQualityMode = PlayerPrefs.GetInt("lowQualityMode");
		}
		else
		{
			// Without a stored value, quality is reset to 0.
			SetDefaultQualityMode();
		}

		if(PlayerPrefs.HasKey("LUKEKills"))
		{
			LUKEKills = PlayerPrefs.GetInt("LUKEKills");
		}

		if(PlayerPrefs.HasKey("HANKills"))
		{
			HANKills = PlayerPrefs.GetInt("HANKills");
		}

		if(PlayerPrefs.HasKey("metalManKills"))
		{
			metalManKills = PlayerPrefs.GetInt("metalManKills");
		}

		if(PlayerPrefs.HasKey("cycloneKills"))
		{
			cycloneKills = PlayerPrefs.GetInt("cycloneKills");
		}

		if(PlayerPrefs.HasKey("blurKills"))
		{
			blurKills = PlayerPrefs.GetInt("blurKills");
		}

		if(PlayerPrefs.HasKey("shadowKills"))
		{
			shadowKills = PlayerPrefs.GetInt("shadowKills");
		}

		if(PlayerPrefs.HasKey("thorKills"))
		{
			thorKills = PlayerPrefs.GetInt("thorKills");
		}
		
		if(PlayerPrefs.HasKey("hulkKills"))
		{
			hulkKills = PlayerPrefs.GetInt("hulkKills");
		}

		if(PlayerPrefs.HasKey("patriotKills"))
		{
			patriotKills = PlayerPrefs.GetInt("patriotKills");
		}
		
		// A new GUID is made when none is stored; SaveGameData stores it on the next Save, and
		// until then each load without a stored ID makes a new one.
		if(!PlayerPrefs.HasKey("userID"))
		{
			userID = Guid.NewGuid().ToString();
		}
		else
		{
			userID = PlayerPrefs.GetString("userID");
		}


	}
	
  /// <summary>
  /// Writes the static fields listed below to PlayerPrefs, lowQualityMode and kill counts included,
  /// without flushing to disk; Save does the flush.
  /// </summary>
  static void SaveGameData()
	{
		for(CharacterType type = CharacterType.JOE; type != CharacterType.COUNT; ++type)
		{
			PlayerPrefs.SetInt("character" + type, characters[(int)type]);
		}

		PlayerPrefs.SetInt("curCharacter", curCharacter);
		PlayerPrefs.SetInt("numCoins", numCoins);
		PlayerPrefs.SetInt("firstCrateDone", firstCrateDone);	
		PlayerPrefs.SetInt("tutorialDone", tutorialDone);
		PlayerPrefs.SetInt("topScore", topScore);
		PlayerPrefs.SetInt("hasDoneTutorial", hasDoneTutorial);
		PlayerPrefs.SetInt("numSessions", numSessions);
		PlayerPrefs.SetInt("tappedRateUs", tappedRateUs);
		PlayerPrefs.SetInt("tappedLikeUs", tappedLikeUs);
		PlayerPrefs.SetInt("tappedTweetUs", tappedTweetUs);
		PlayerPrefs.SetInt("numLootBoxesOpened", numLootBoxesOpened);
		PlayerPrefs.SetInt("soundOff", soundOff);
		PlayerPrefs.SetInt("lowQualityMode", lowQualityMode);

		PlayerPrefs.SetInt("LUKEKills", LUKEKills);
		PlayerPrefs.SetInt("HANKills", HANKills);
		PlayerPrefs.SetInt("metalManKills", metalManKills);
		PlayerPrefs.SetInt("patriotKills", patriotKills);
		PlayerPrefs.SetInt("blurKills", blurKills);
		PlayerPrefs.SetInt("cycloneKills", cycloneKills);
		PlayerPrefs.SetInt("shadowKills", shadowKills);
		PlayerPrefs.SetInt("thorKills", thorKills);
		PlayerPrefs.SetInt("hulkKills", hulkKills);
		
		PlayerPrefs.SetString("userID", userID);
	}

	public static void IncrementKills()
	{
	}
		
	public static void Save()
	{
		// Order matters: statics into PlayerPrefs, then flush to disk, then the cloud save, which
		// reads those same PlayerPrefs.
		SaveGameData();
		
		PlayerPrefs.Save();

		GameData.Instance.SaveDataToGoogleCloud();
	}

	private static void SetDefaultQualityMode()
	{
		lowQualityMode = 0;
	}
}
