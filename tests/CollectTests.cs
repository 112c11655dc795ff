using UnityEngine;
using Xunit;

public class CollectTests : GameTest
{
	static void StartRun()
	{
		Run("wait 2", "click VipCloseButton", "click PlayButton", "wait 3");
	}

	// A pickup from the game's own factory on the cell ahead of the player, then a hop onto it.
	static void HopOnto(PickupType type)
	{
		Vector3 at = MainPlayer.Instance.transform.position;
		// The pickup goes one cell ahead in z at ground height, so a single hop up lands on it.
		PrefabFactory.Instance.CreatePickup((int)type).transform.position = new Vector3(at.x, 0, at.z + 1);
		Run("pad up", "wait 0.5");
	}

	[Fact]
	public void WalkingOverACoinCountsItAndQuittingKeepsIt()
	{
		Launch();
		StartRun();
		Transform player = MainPlayer.Instance.transform;
		Pickup coin = null;
		foreach (Pickup p in UnityEngine.Object.FindObjectsOfType<Pickup>())
			if (p.pickupType == PickupType.Coin && p.transform.position.x == player.position.x && (coin == null || p.transform.position.z < coin.transform.position.z)) coin = p;
		Assert.Equal("150", TextOf("IngameCoinsText"));
		// Up to 12 hops, stopping once the coin is destroyed. A destroyed Unity object compares
		// equal to null.
		for (int i = 0; i < 12 && coin != null; i++) Run("pad up", "wait 0.4");
		Assert.True(coin == null);
		Assert.Equal("151", TextOf("IngameCoinsText"));
		Host.Quit();

		Launch();
		Run("wait 2");
		Assert.Equal("151", TextOf("CoinText"));
	}

	[Fact]
	public void PowerUpIsRemovedWhenItsTimeRunsOut()
	{
		Launch();
		StartRun();
		HopOnto(PickupType.Magnet);
		Magnet magnet = MainPlayer.Instance.magnet;
		Assert.True(magnet.IsEnabled());
		// After 9 s the timer reads 1, and by 10 s the magnet is gone, so it lasts 10 s.
		Run("wait 9");
		Assert.Equal("1", TextOf("MagnetTimeText"));
		Run("wait 1");
		Assert.False(magnet.IsEnabled());
		Assert.Null(GameObject.Find("MagnetTimeText"));
		Assert.Null(MainPlayer.Instance.GetComponentInChildren<Pickup>());
	}

	[Fact]
	public void ACoinCountsOnce()
	{
		Launch();
		StartRun();
		HopOnto(PickupType.Coin);
		Run("wait 1");
		Assert.Equal(151, GameData.GetNumCoins());
		// A coin the magnet pulls in touches both the magnet and the player.
		HopOnto(PickupType.Magnet);
		Pickup coin = Pickup.CreateCoin();
		coin.transform.position = MainPlayer.Instance.transform.position + new Vector3(2, -0.5f, 0);
		Run("wait 1");
		Assert.True(coin == null);
		// 152, not 153: the pulled coin counts once.
		Assert.Equal("152", TextOf("IngameCoinsText"));
	}

	[Fact]
	public void PowerUpHeldAtDeathIsNotShownInTheNextRun()
	{
		Launch();
		StartRun();
		HopOnto(PickupType.Shield);
		// The death happens with the shield still running. The next run must start without its
		// timer.
		MainPlayer.Instance.Drown();
		Run("wait 4", "click SkipButton", "wait 4", "click PlayButton", "wait 3");
		Assert.True(GameObject.Find("ScoreText") != null);
		Assert.Null(GameObject.Find("ShieldTimeText"));
	}
}
