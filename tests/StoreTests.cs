/*
 * Checks store outcomes. Money purchases are answered unpaid and grant nothing, while approvals
 * given through StoreTestHooks unlock characters or set the no-ads state, and a relaunch must
 * still show the result.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
	[Fact]
	public void BuyingWithMoneyIsAnsweredUnpaidAndGrantsNothing()
	{
		Launch();
		Run("wait 2", "click VipCloseButton", "scroll CharacterScrollView 0.06", "wait 1");
		Assert.Equal("$0.99", TextOf("Button2Text"));
		// Tries each money purchase in turn. Afterwards the coins stay at the starting 150 and the
		// no-ads button stays visible.
		Run("click Button2", "click ShopButton", "click BuyCoinsButton", "click BuyJunglePackButton", "click NoAdsButton");
		Assert.Equal("$0.99", TextOf("CoinsPriceText"));
		Assert.False(GameData.IsCharacterUnlocked(CharacterType.OWEN));
		Assert.False(GameData.IsCharacterUnlocked(CharacterType.ROCK));
		Assert.Equal(150, GameData.GetNumCoins());
		Assert.Equal(0, AdController.noAds);
		Assert.True(GameObject.Find("NoAdsButton").activeInHierarchy);
	}

	[Fact]
	public void ApprovedPackUnlocksBothCharactersAndIsSaved()
	{
		Launch();
		Run("wait 2");
		StoreTestHooks.ApprovePurchase("jh2_dino_pack");
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.RAPTOR));
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.DILOPHASAURUS));
		Host.Quit();

		Launch();
		// After the relaunch, the shop shows the owned pack and still prices the other pack.
		Run("wait 2", "click VipCloseButton", "click ShopButton");
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.DILOPHASAURUS));
		Assert.Equal("OWNED", TextOf("DinoPackPriceText"));
		Assert.Equal("$0.99", TextOf("JunglePackPriceText"));
	}

	[Fact]
	public void ApprovedMembershipUnlocksEliteCharactersAndStopsInterstitials()
	{
		Launch();
		Run("wait 61");
		// The video is marked ready before the membership is approved, so the check below shows
		// the approval leaves it ready.
		Tapdaq.AdManager.TestMakeReady("video", true);
		StoreTestHooks.ApprovePurchase("jh2_diamond_membership");
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.SCIENTIST));
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.MOTORCYCLE));
		Assert.NotNull(GameObject.Find("DiamondCoinsWindow"));
		// With the membership approved, an interstitial request is refused.
		Assert.False(AdController.Instance().ShowInterstitialAd());
		Assert.True(Tapdaq.AdManager.IsVideoReady("video"));
	}

	[Fact]
	public void ApprovedNoAdsStopsTheBannerAndIsSaved()
	{
		Launch();
		Tapdaq.AdManager.TestMakeReady("banner", true);
		Run("wait 2");
		Assert.True(Tapdaq.AdManager.IsBannerReady());
		Host.Quit();
		Launch();
		Tapdaq.AdManager.TestMakeReady("banner", true);
		Run("wait 2");
		Assert.False(Tapdaq.AdManager.IsBannerReady());
		// Approval sets noAds and removes the no-ads button at once.
		StoreTestHooks.ApprovePurchase("jh2_noads");
		Assert.Equal(1, AdController.noAds);
		Assert.Null(GameObject.Find("NoAdsButton"));
		Host.Quit();

		Launch();
		Tapdaq.AdManager.TestMakeReady("banner", true);
		Run("wait 2");
		Assert.True(Tapdaq.AdManager.IsBannerReady());
	}
}
