/*
 * Checks character unlocks earned by sharing and by visiting a link, the exact order of opened
 * links and the rate prompt, and the log from the ad config download. Link opens and prompts are
 * read from console output captured into a StringWriter. Pick positions the character scroller,
 * and WaitForDownload lets real time pass between frames.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	static StringWriter Capture()
	{
		StringWriter log = new StringWriter();
		// Everything written to Console from here on goes into the returned writer, until
		// Console.SetOut is called again.
		Console.SetOut(log);
		return log;
	}

	// Scrolls the picker from the start until that character is centered.
	static void Pick(CharacterType type)
	{
		// Scroll fraction = type index / (COUNT − 1), so index 3 of 0..6 gives 0.5.
		// InvariantCulture keeps the decimal point from becoming a comma.
		Run("scroll CharacterScrollView " + ((float)type / ((int)CharacterType.COUNT - 1)).ToString(CultureInfo.InvariantCulture), "wait 1");
	}

	[Fact]
	public void FiveSharesUnlockRaptor()
	{
		Launch();
		Run("wait 2");
		Pick(CharacterType.RAPTOR);
		Run("click PlayButton");
		// The window is kept by reference because GameObject.Find does not return inactive
		// objects, so it could not be found once closed.
		GameObject window = GameObject.Find("SharesWindow");
		Run("click ShareButton", "click ShareButton", "click ShareButton", "click ShareButton", "frames 1");
		// Four shares leave RAPTOR locked; the fifth unlocks it and closes the window.
		Assert.Equal("INVITED FRIENDS 4/5", TextOf("SharesCountText"));
		Assert.False(GameData.IsCharacterUnlocked(CharacterType.RAPTOR));
		Run("click ShareButton");
		Assert.Equal(5, PlayerPrefs.GetInt("numSharesDone"));
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.RAPTOR));
		Assert.False(window.activeSelf);
		Assert.Equal("PLAY", TextOf("PlayButtonText"));
	}

	[Fact]
	public void InstagramLinkThenComingBackUnlocksOwenOnce()
	{
		Launch();
		Run("wait 2");
		Pick(CharacterType.OWEN);
		Run("click Button3");
		GameObject window = GameObject.Find("InstagramWindow");
		// Leaving and returning before the prize link is clicked gives nothing.
		Run("pause", "resume");
		Assert.False(GameData.IsCharacterUnlocked(CharacterType.OWEN));
		StringWriter log = Capture();
		Run("click InstagramPrizeButton");
		Assert.Contains("OpenURL https://www.instagram.com/examplestudio/", log.ToString());
		// Two leave-and-return cycles after the link still give only one trophy.
		Run("pause", "resume", "pause", "resume");
		Assert.Equal(1, GameData.GetCharacterTrophiesCollected(CharacterType.OWEN));
		Assert.False(window.activeSelf);
		// Coming back from rating us gives the same prize again.
		Run("click SettingsButton", "click RateUsButton", "resume");
		Assert.Equal(1, PlayerPrefs.GetInt("DidRateUs"));
		Assert.Equal(2, GameData.GetCharacterTrophiesCollected(CharacterType.OWEN));
		Host.Quit();

		Launch();
		Run("wait 1");
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.OWEN));
	}

	[Fact]
	public void LinksReachOpenUrlAndRatePrompt()
	{
		Launch();
		Run("wait 2");
		StringWriter log = Capture();
		Run("click SettingsButton", "click StorePageButton", "click SupportButton", "click FacebookButton", "click FacebookPageButton", "wait 1.1");
		Run("click FacebookPageButton", "pause", "resume", "wait 1.1", "click TermsButton", "click PrivacyButton");
		GameController.ShowAppRatePrompt();
		// Keeps only the link and prompt lines, in the order they were made.
		string[] lines = Array.FindAll(log.ToString().Split('\n'), l => l.StartsWith("OpenURL") || l.StartsWith("RateMyApp"));
		Assert.StartsWith("OpenURL https://apps.example/android/", lines[0]);
		// lines[1..] skips the store link, which is checked by prefix only.
		Assert.Equal(new[] { "OpenURL mailto:support@studio.example?subject=Feedback%20on%20Game&body=",
			"OpenURL fb://profile/FACEBOOK_PAGE_ID", "OpenURL https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID",
			"OpenURL https://www.facebook.com/FACEBOOK_PAGE_ID", "OpenURL fb://profile/FACEBOOK_PAGE_ID",
			"OpenURL https://www.studio.example/about/termsofservice", "OpenURL https://www.studio.example/about/privacy",
			"RateMyApp: ask for review" }, lines[1..]);
	}

	// Frames here run faster than real time; the download takes real time.
	static void WaitForDownload()
	{
		// Twenty 25 ms sleeps, about 0.5 s of real time, each followed by one frame.
		for (int i = 0; i < 20; i++)
		{
			Thread.Sleep(25);
			Run("frames 1");
		}
	}

	[Fact]
	public void AdConfigDownloadLogsErrorOnlyWhenMissing()
	{
		StringWriter log = Capture();
		Launch();
		WaitForDownload();
		// The first launch has no adConfig.txt in the save folder that Launch points the config
		// URL at.
		Assert.Contains("ALEXXXXXXX: Could not find file", log.ToString());
		// Once the file exists, a relaunch must log nothing with that prefix.
		File.WriteAllText(Path.Combine(dir, "adConfig.txt"), "ads");
		log = Capture();
		Launch();
		WaitForDownload();
		Assert.DoesNotContain("ALEXXXXXXX", log.ToString());
	}
}
