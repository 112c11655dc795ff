/*
 * Checks that sound and graphics choices survive a relaunch, and covers the coins menu scroll, the
 * pad hints panel, and Escape returning from the start menu to the death menu.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	[Fact]
	public void SoundAndQualityChoicesAreKeptAcrossLaunches()
	{
		Launch();
		Run("wait 4");
		// The intro's fade-in ends a frame past full volume (FadeVolumeIn).
		Assert.InRange(AudioListener.volume, 1f, 1.02f);
		// Clicking SoundOnButton switches sound off, and clicking GraphicsHighButton switches to
		// low graphics; each button is then swapped for its opposite.
		Run("click VipCloseButton", "click SettingsButton", "click SoundOnButton", "click GraphicsHighButton");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("SOUND: OFF", TextOf("SoundOffButtonText"));
		Assert.Equal("GRAPHICS: LOW", TextOf("GraphicsLowButtonText"));
		Assert.Null(GameObject.Find("GraphicsHighButton"));
		Host.Quit();

		// The relaunch must read both choices back from the save.
		Launch();
		Run("wait 3", "click SettingsButton");
		Assert.Equal(1, GameData.soundOff);
		Assert.Equal(1, GameData.lowQualityMode);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Null(GameObject.Find("SoundOnButton"));
		Assert.Equal("GRAPHICS: LOW", TextOf("GraphicsLowButtonText"));
		Assert.Null(GameObject.Find("GraphicsHighButton"));
		Run("click SoundOffButton");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(0, GameData.soundOff);
	}

	[Fact]
	public void CoinsMenuOpensAtItsStartEscapeReopensTheLastMenuAndPadHintsComeAndGo()
	{
		Launch();
		// The coins menu opens scrolled to its start, the 1000-coin pack.
		Run("wait 2", "click VipCloseButton", "click CoinsButton", "frames 1");
		Assert.Equal("1000 Coins", TextOf("CoinPackNameText"));
		Run("scroll CoinsScrollView 1", "frames 1");
		Assert.Equal("10000 Coins", TextOf("CoinPackNameText"));
		// Closing and reopening resets the scroll to the start; 0.5 then lands on the middle pack.
		Run("click CoinsCloseButton", "click CoinsButton", "frames 1");
		Assert.Equal("1000 Coins", TextOf("CoinPackNameText"));
		Run("scroll CoinsScrollView 0.5", "frames 1");
		Assert.Equal("5000 Coins", TextOf("CoinPackNameText"));
		Run("click CoinsCloseButton");

		// A pad press on the start menu brings up the hints panel. It is still shown on a press 1
		// s later but gone on a press 2.5 s after the first.
		Run("pad action1");
		Assert.NotNull(GameObject.Find("PadHintsPanel"));
		Run("wait 1", "pad action1");
		Assert.NotNull(GameObject.Find("PadHintsPanel"));
		Run("wait 1.5", "pad action1");
		Assert.Null(GameObject.Find("PadHintsPanel"));

		// After the first revive, a death with no video ready goes to the death menu.
		PlayerPrefs.SetInt("doneContinue", 1);
		Run("click PlayButton", "wait 2");
		MainPlayer.Instance.Damage(10);
		Run("wait 3");
		Assert.NotNull(GameObject.Find("DeathMenu"));
		Run("click HomeButton", "wait 2");
		Assert.NotNull(GameObject.Find("StartMenu"));
		// From the start menu, Escape reopens the death menu, the last menu shown.
		Run("key Escape");
		Assert.NotNull(GameObject.Find("DeathMenu"));
		Assert.Null(GameObject.Find("StartMenu"));
	}
}
