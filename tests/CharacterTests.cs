using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests : GameTest
{
	// The picker's items are evenly spaced, JOE first, DILOPHASAURUS last.
	static string ScrollTo(CharacterType t)
	{
		float at = GameObject.Find("CharacterScrollView").GetComponent<ScrollRect>().horizontalNormalizedPosition;
		// Item t sits at t/(COUNT-1) of the normalized range, and the command scrolls by the
		// difference from the current position. For example, with 9 gaps, item 3 sits at 3/8 =
		// 0.375. InvariantCulture keeps a dot as the decimal mark, so the command parses in any
		// locale.
		return "scroll CharacterScrollView " + ((int)t / (float)((int)CharacterType.COUNT - 1) - at).ToString(CultureInfo.InvariantCulture);
	}

	static string HeroName() { return MainPlayer.Instance.GetComponentInChildren<Hero>().name; }

	// Coins earned in an earlier session, saved as the game saves them.
	void LaunchWithCoins(int coins)
	{
		Launch();
		Run("wait 2");
		// AddCoins takes a delta, so this sets the balance to exactly `coins`. From a fresh save's
		// 150, LaunchWithCoins(1500) adds 1350.
		GameData.AddCoins(coins - GameData.GetNumCoins());
		// Relaunching makes the test read the balance back from the save, not from memory.
		Host.Quit();
		Launch();
		Run("wait 2");
	}

	[Fact]
	public void BuyingClaireWithCoinsKeepsHerAndTheCharacterMenuPlaysHer()
	{
		LaunchWithCoins(1500);
		Assert.Equal("1/18", TextOf("UnlockedCharactersText"));
		Run(ScrollTo(CharacterType.CLAIRE), "frames 1");
		Assert.Equal("CLAIRE", TextOf("CharacterNameText"));
		Assert.Equal("1000", TextOf("PlayButtonText"));
		Run("click PlayButton", "frames 1");
		// 1500 minus the price of 1000 leaves 500.
		Assert.Equal(500, GameData.GetNumCoins());
		Assert.Equal("PLAY", TextOf("PlayButtonText"));
		Assert.Equal("2/18", TextOf("UnlockedCharactersText"));
		Host.Quit();

		// A fresh launch shows whether the unlock and the spent coins were saved.
		Launch();
		Run("wait 2", "click CharactersButton", ScrollTo(CharacterType.CLAIRE), "frames 1", "click CharacterMenuPlayButton", "wait 2");
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.CLAIRE));
		Assert.Equal(500, GameData.GetNumCoins());
		Assert.Equal((int)CharacterType.CLAIRE, GameData.curCharacter);
		Run("click PlayButton", "wait 2");
		Assert.Equal(GameState.PLAYING, GameData.gameState);
		Assert.Equal("Claire(Clone)", HeroName());
	}

	[Fact]
	public void TooFewCoinsOpenTheShopTakeNothingAndALockedCharacterNeverPlays()
	{
		Launch();
		Run("wait 2", "click VipCloseButton", ScrollTo(CharacterType.KID), "frames 1");
		Assert.Equal("KID", TextOf("CharacterNameText"));
		Run("click Button3");
		Assert.NotNull(GameObject.Find("ShopWindow"));
		Run("click ShopCloseButton", ScrollTo(CharacterType.CLAIRE), "frames 1", "click PlayButton");
		Assert.NotNull(GameObject.Find("ShopWindow"));
		Run("click ShopCloseButton", "click CharactersButton", "click CharacterMenuPlayButton", "wait 2", "click PlayButton", "wait 2");
		Assert.Equal(150, GameData.GetNumCoins());
		Assert.False(GameData.IsCharacterUnlocked(CharacterType.CLAIRE));
		Assert.False(GameData.IsCharacterUnlocked(CharacterType.KID));
		Assert.Equal(GameState.MENUS, GameData.gameState);
	}

	[Fact]
	public void AnUnlockedCharacterIsNotBoughtTwiceAndPlaysWithItsHealth()
	{
		LaunchWithCoins(7000);
		Run(ScrollTo(CharacterType.KID), "frames 1", "click Button3", "frames 1");
		// 7000 down to 1500 means KID cost 5500.
		Assert.Equal(1500, GameData.GetNumCoins());
		// Once KID is unlocked the buy button is gone, so a second purchase cannot happen.
		Assert.Null(GameObject.Find("Button3"));
		Run("click PlayButton", "wait 2");
		Assert.Equal(1, GameData.GetCharacterTrophiesCollected(CharacterType.KID));
		Assert.Equal(GameState.PLAYING, GameData.gameState);
		Assert.Equal("Ty(Clone)", HeroName());
		Assert.Equal(GameData.GetCharacterHealth(CharacterType.KID), GameData.playerHealth);
	}
}
