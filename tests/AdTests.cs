using System;
using Tapdaq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdTests : GameTest
{
	static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	// The next launch falls on a later day than the last return prize.
	void RelaunchLaterDay()
	{
		Host.Quit();
		// returnPrizeTime holds a day of year, not a timestamp.
		PlayerPrefs.SetInt("returnPrizeTime", DateTime.Today.AddDays(-1).DayOfYear);
		PlayerPrefs.Save();
		Launch();
		Run("wait 2");
	}

	void SelectMotorcycle()
	{
		// The assert below checks that scroll position 0.53 lands on the motorcycle.
		Run("click VipCloseButton", "scroll CharacterScrollView 0.53", "frames 30");
		Assert.Equal("MOTORCYCLE", TextOf("CharacterNameText"));
	}

	[Fact]
	public void FirstLaunchOpensVipWindowThenLaterDayOpensReturnRewardOnce()
	{
		Launch();
		Run("wait 2");
		// A first launch opens VipWindow; the return reward needs a later day.
		Assert.True(Active("VipWindow"));
		Assert.False(Active("ReturnRewardWindow"));

		RelaunchLaterDay();
		Assert.True(Active("ReturnRewardWindow"));
		Assert.True(Active("ReturnRewardAdButton"));
		Assert.False(Active("VipWindow") || Active("DiamondCoinsWindow"));
		Host.Quit();

		// A third launch on the same day does not show the return reward again.
		Launch();
		Run("wait 2");
		Assert.False(Active("ReturnRewardWindow"));
	}

	[Fact]
	public void MemberGetsDailyCoinsWindowInsteadOfReturnReward()
	{
		Launch();
		Run("wait 2");
		StoreTestHooks.ApprovePurchase("jh2_diamond_membership");
		Run("click DiamondCoinsCloseButton");

		RelaunchLaterDay();
		Assert.True(Active("DiamondCoinsWindow"));
		Assert.False(Active("ReturnRewardWindow"));
	}

	[Fact]
	public void WatchedReturnRewardVideoGives1500CoinsAndClosesWindow()
	{
		Launch();
		Run("wait 2");
		RelaunchLaterDay();
		AdManager.TestMakeReady("rewarded", true);
		Run("click ReturnRewardAdButton", "wait 3");
		// 1650 is the starting 150 coins plus the 1500 reward.
		Assert.Equal(1650, GameData.GetNumCoins());
		Assert.Equal("1650", TextOf("CoinText"));
		Assert.False(Active("ReturnRewardWindow"));
	}

	[Fact]
	public void NoAdOrVideoClosedEarlyGrantsNothing()
	{
		Launch();
		Run("wait 2");
		RelaunchLaterDay();
		Run("click ReturnRewardAdButton", "frames 1");
		Assert.Equal("No ad currently available.", TextOf("InfoText"));

		// With false the ad is still used up (next assert), yet no coins are granted and the
		// window stays.
		AdManager.TestMakeReady("rewarded", false);
		Run("click ReturnRewardAdButton", "wait 3");
		Assert.False(AdManager.IsRewardedVideoReady("rewarded"));
		Assert.Equal(150, GameData.GetNumCoins());
		Assert.True(Active("ReturnRewardWindow"));
	}

	[Fact]
	public void TwentyFifthWatchedVideoUnlocksMotorcycle()
	{
		Launch();
		Run("wait 2");
		SelectMotorcycle();
		// Unlocking takes 25 videos: after 24 the button shows 1 left.
		for (int i = 0; i < 24; i++)
		{
			AdManager.TestMakeReady("rewarded", true);
			Run("click Button3", "frames 1");
		}
		Assert.Equal("1", TextOf("Button3Text"));
		Assert.False(GameData.IsCharacterUnlocked(CharacterType.MOTORCYCLE));

		AdManager.TestMakeReady("rewarded", true);
		Run("click Button3", "frames 1");
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.MOTORCYCLE));
	}

	[Fact]
	public void SoundTurnedOffStaysOffAfterAnAd()
	{
		Launch();
		Run("wait 2");
		SelectMotorcycle();
		Run("click SettingsButton", "click SoundOnButton", "click SettingsCloseButton");
		AdManager.TestMakeReady("rewarded", true);
		Run("click Button3", "frames 1");
		// One video from the starting 25 leaves 24.
		Assert.Equal(24, PlayerPrefs.GetInt("numUnlockVidsLeft"));
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void InterstitialWaitsOutTheTimersAndEveryThirdOpensDiamondWindow()
	{
		Launch();
		AdManager.TestMakeReady("video", true);
		Run("wait 2", "click VipCloseButton");
		AdController ads = AdController.Instance();
		// The video is ready, but a call before the 60-second wait still refuses.
		Assert.False(ads.ShowInterstitialAd());
		Assert.True(AdManager.IsVideoReady("video"));

		Run("wait 60");
		Assert.True(ads.ShowInterstitialAd());
		// A shown interstitial uses up the ready video.
		Assert.False(AdManager.IsVideoReady("video"));
		Assert.False(ads.ShowInterstitialAd());
		Run("wait 120");
		Assert.False(ads.ShowInterstitialAd());
		Assert.False(Active("VipWindow"));
		Assert.True(ads.ShowInterstitialAd());
		Assert.True(Active("VipWindow"));

		StoreTestHooks.ApprovePurchase("jh2_noads");
		AdManager.TestMakeReady("video", true);
		// After the no-ads purchase the call refuses and leaves the video ready.
		Assert.False(ads.ShowInterstitialAd());
		Assert.True(AdManager.IsVideoReady("video"));
	}
}
