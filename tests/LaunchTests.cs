/*
 * Checks the first launch's start menu, the defaults it shows, a best score saved between
 * launches, and a click made under the boot screen.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void FirstLaunchShowsStartMenuAndRelaunchShowsSavedBest()
	{
		Launch();
		Run("wait 2");
		Assert.Equal("BEST SCORE: 0", TextOf("BestScoreText"));
		Assert.Equal("150", TextOf("CoinText"));
		Assert.True(GameObject.Find("StartMenu").activeInHierarchy);
		// Quits and sets topScore by hand, so the relaunch reads the saved value.
		Host.Quit();
		PlayerPrefs.SetInt("topScore", 12);
		PlayerPrefs.Save();

		Launch();
		Run("wait 2");
		Assert.Equal("BEST SCORE: 12", TextOf("BestScoreText"));
	}

	[Fact]
	public void ClickUnderBootScreenReachesNoButton()
	{
		Launch();
		// The click comes before the boot screen has cleared, so play must not start.
		Run("click PlayButton", "wait 2");
		Assert.True(GameObject.Find("StartMenu").activeInHierarchy);
		Assert.Null(GameObject.Find("GameplayUI"));
	}
}
