using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

public class CloudSaveTests : GameTest
{
	string SlotPath => Path.Combine(dir, "savedgame_gameData.bin");

	/// <summary>
	/// Each key at index i pairs with the value at index i, so a key list and its value list must
	/// be the same length. `valid` defaults to true.
	/// </summary>
	void Slot(string ints, string intValues, string strings = "", string stringValues = "", string valid = "true")
	{
		File.WriteAllText(SlotPath, "{\"isValid\":" + valid + ",\"intKeys\":[" + ints + "],\"floatKeys\":[],\"stringKeys\":[" + strings + "],\"intValues\":["
			+ intValues + "],\"floatValues\":[],\"stringValues\":[" + stringValues + "]}");
	}

	[Fact]
	public void DeclinedSignInShowsAuthPanelUntilSignInButtonLoadsSlot()
	{
		Slot("\"numCoins\"", "777");
		Launch();
		// This must be set right after launch so that the first sign-in attempt is the one
		// declined.
		GooglePlayGames.PlayGamesPlatform.TestDeclineNextSignIn();
		Run("wait 25");
		Assert.True(GameObject.Find("AuthPanel").activeSelf);
		Assert.Null(GameObject.Find("CharacterScrollView"));
		Assert.False(Social.localUser.authenticated);
		// 150 is the fresh-save balance. The slot's 777 is not applied while the user is signed
		// out.
		Assert.Equal(150, GameData.GetNumCoins());

		Run("click SignInButton", "frames 1");
		Assert.Null(GameObject.Find("AuthPanel"));
		Assert.NotNull(GameObject.Find("CharacterScrollView"));
		Assert.Equal("777", TextOf("CoinText"));
	}

	[Fact]
	public void CoinsEarnedComeBackFromCloudSlotWhenPrefsAreLost()
	{
		Launch();
		Run("wait 2", "quit");
		Launch();
		Run("wait 2", "click ReturnRewardClaimButton", "wait 3", "quit");
		GameData.CloudGameData saved = JsonUtility.FromJson<GameData.CloudGameData>(Encoding.ASCII.GetString(File.ReadAllBytes(SlotPath)));
		Assert.True(saved.isValid);
		// 150 at the start plus the 500 return reward gives 650.
		Assert.Equal(650, saved.intValues[Array.IndexOf(saved.intKeys, "numCoins")]);

		// With the prefs file gone, the cloud slot is the only place the coins can come from.
		File.Delete(Path.Combine(dir, "PlayerPrefs.json"));
		Launch();
		Run("wait 2");
		Assert.Equal("650", TextOf("CoinText"));
	}

	[Fact]
	public void InvalidCloudDataIsNotWrittenAndMismatchedSetIsSkipped()
	{
		// With isValid false, neither the coins nor the userID from the slot may be applied.
		Slot("\"numCoins\"", "9999", "\"userID\"", "\"cloud\"", "false");
		Launch();
		Run("wait 2");
		Assert.Equal(150, GameData.GetNumCoins());
		Assert.NotEqual("cloud", GameData.userID);
		Host.Quit();

		// Two int keys but one int value: the int set is skipped while the matching string set
		// still loads.
		Slot("\"numCoins\",\"topScore\"", "9999", "\"userID\"", "\"cloud\"");
		Launch();
		Run("wait 2");
		Assert.Equal(150, GameData.GetNumCoins());
		Assert.Equal("cloud", GameData.userID);
	}

	[Fact]
	public void LoadedLowerTopScoreDoesNotReplaceHigher()
	{
		Launch();
		Run("wait 2");
		Host.Quit();
		PlayerPrefs.SetInt("topScore", 50);
		PlayerPrefs.Save();
		// The slot's top score of 20 is below the local 50, so only its coins of 400 take effect.
		Slot("\"topScore\",\"numCoins\"", "20,400");
		Launch();
		Run("wait 2");
		Assert.Equal(400, GameData.GetNumCoins());
		Assert.Equal("BEST SCORE: 50", TextOf("BestScoreText"));
	}

	[Fact]
	public void UnlockedAchievementsAreStoredAndLoadedAtStart()
	{
		Launch();
		Run("wait 2");
		GameServiceManager.Instance.UnlockAchievement(AchievementType.GET300);
		GameServiceManager.Instance.UnlockAchievement(AchievementType.REFLEXES);
		Assert.Equal(1, PlayerPrefs.GetInt("get300"));
		Assert.Equal(1, PlayerPrefs.GetInt("reflex"));
		Host.Quit();

		Launch();
		// The loaded flag is non-public, so it is read through reflection.
		FieldInfo loaded = typeof(GameServiceManager).GetField("ninjaReflexesAchievement", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.Equal(1, loaded.GetValue(GameServiceManager.Instance));
	}

	[Fact]
	public void DeathMenuLeaderboardAndAchievementsButtonsAskForSignIn()
	{
		Launch();
		Run("wait 2");
		GameController.GetGameController().PlayerHasDied();
		Run("click LeaderboardButton");
		Assert.NotNull(GameObject.Find("SignInPanel"));
		Run("click SignInConfirmButton");
		Assert.Null(GameObject.Find("SignInPanel"));
		Run("click AchievementsButton");
		Assert.NotNull(GameObject.Find("SignInPanel"));
		Run("click SignInCancelButton");
		Assert.Null(GameObject.Find("SignInPanel"));
	}
}
