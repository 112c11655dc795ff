using System;
using System.IO;
using Tapdaq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

public class DeathTests : GameTest
{
	/// <summary>
	/// GameObject.Find only returns active objects, so an inactive one reads as absent.
	/// </summary>
	static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	static Slice Row(int z)
	{
		// Returns null when no loaded slice has that index.
		foreach (Slice s in Object.FindObjectsOfType<Slice>())
			if (s.Index() == z) return s;
		return null;
	}

	// The start menu of a launch whose save holds this best score.
	void Open(int best)
	{
		Launch();
		// The first launch creates the save. The best score is written after it quits, so the next
		// launch reads it.
		Host.Quit();
		PlayerPrefs.SetInt("topScore", best);
		PlayerPrefs.Save();
		Launch();
		Run("wait 2");
	}

	// A run whose two opening hops have landed (row 2: a checkpoint).
	void Play()
	{
		Launch();
		Run("wait 2", "click PlayButton", "wait 3");
	}

	// A cop car drives along the player's row into the player.
	static void CarHit()
	{
		MainPlayer p = MainPlayer.Instance;
		CopCar car = CopCar.Create(p.curSlice(), 6);
		// The shift by the player's x puts the car in line to hit the player whatever lane they
		// stand in.
		car.transform.position += Vector3.right * (p.transform.position.x - 3);
		Run("frames 30");
	}

	static void Die()
	{
		CarHit();
		Run("wait 3");
	}

	[Fact]
	public void CarHitEndsRunSavesBestAndOffersContinue()
	{
		Play();
		CarHit();
		Assert.True(MainPlayer.Instance.IsDead());
		Run("wait 3");
		Assert.Equal(GameState.MENUS, GameData.gameState);
		Assert.True(Active("ContinuePopup"));
		Assert.False(Active("GameplayUI"));
		Assert.Equal("CONTINUE", TextOf("ContinueButtonText"));
		// The two opening hops score 2, and that becomes the saved best over a starting 0.
		Assert.Equal("2", TextOf("ContinueScoreText"));
		Assert.Equal(2, PlayerPrefs.GetInt("topScore"));
	}

	[Fact]
	public void DamageTakesAHeartAndTheLastShockElectrocutes()
	{
		Play();
		GroundShockEffect.Create(MainPlayer.Instance.transform.position, 0.2f);
		Run("frames 2");
		// Health starts at 4, so one shock leaves 3 and Heart4 hidden. Three more shocks take it
		// to 0.
		Assert.Equal(3, GameData.playerHealth);
		Assert.True(Active("Heart3"));
		Assert.False(Active("Heart4"));
		Assert.True(GameObject.Find("BloodFlash").GetComponent<Animation>().isPlaying);
		for (int i = 0; i < 3; i++)
		{
			GroundShockEffect.Create(MainPlayer.Instance.transform.position, 0.2f);
			Run("wait 0.5");
		}
		Assert.False(Active("Heart1"));
		Assert.True(MainPlayer.Instance.IsDead());
		// The shock death chars the hero black; a crumble leaves it as it was.
		Assert.Equal(Color.black, MainPlayer.Instance.GetComponentInChildren<Hero>().parts[0].GetComponent<Renderer>().material.color);
		Run("wait 3");
		Assert.True(Active("ContinuePopup"));
	}

	[Fact]
	public void EnemyLandingOnADeathCellDiesWhateverItsHealthBoost()
	{
		Play();
		// This character's enemies take four times their health on the first hit.
		GameData.curCharacter = 9;
		int x = Mathf.RoundToInt(MainPlayer.Instance.transform.position.x), z = Mathf.RoundToInt(MainPlayer.Instance.transform.position.z);
		Melee m = Melee.CreateRed(Row(z + 2), x);
		Vector3 start = m.GroundPosition();
		// Waits up to 600 frames for the enemy to leave its start cell, meaning it has begun a
		// hop.
		for (int i = 0; i < 600 && m.GroundPosition() == start; i++) Run("frames 1");
		// Mid-hop, every cell it can land on turns deadly.
		for (int i = 0; i < Row(z + 1).death.Length; i++) Row(z + 1).death[i] = Row(z + 2).death[i] = true;
		// The enemy must be destroyed within 120 frames of the cells turning deadly.
		for (int i = 0; i < 120 && m != null; i++) Run("frames 1");
		Assert.True(m == null);
	}

	[Fact]
	public void DrowningBeforeAnyCheckpointOpensDeathMenuWithScoreAndBest()
	{
		Open(7);
		Slice river = Row(1);
		// Row 1 turned deadly drowns the player before the row 2 checkpoint, so no continue popup
		// is offered.
		for (int i = 0; i < river.death.Length; i++) river.death[i] = true;
		Run("click PlayButton", "wait 6");
		Assert.False(Active("ContinuePopup"));
		Assert.True(Active("DeathMenu"));
		Assert.Equal("1", TextOf("DeathScoreText"));
		Assert.Equal("BEST SCORE: 7", TextOf("DeathBestScoreText"));
		// Escape must not close the death menu.
		Run("key Escape");
		Assert.True(Active("DeathMenu"));
	}

	[Fact]
	public void ContinueRevivesAtCheckpointAndPlayGoesOn()
	{
		Play();
		Vector3 checkpoint = MainPlayer.Instance.transform.position;
		// Read before the death zooms the camera.
		float size = GameObject.Find("BackgroundCamera").GetComponent<Camera>().orthographicSize;
		Die();
		Run("click ContinueButton");
		Assert.False(Active("ContinuePopup"));
		Assert.False(MainPlayer.Instance.IsDead());
		Assert.Equal(GameState.PLAYING, GameData.gameState);
		// Compared to 3 decimal places.
		Assert.Equal(checkpoint.x, MainPlayer.Instance.transform.position.x, 3);
		Assert.Equal(checkpoint.z, MainPlayer.Instance.transform.position.z, 3);
		Run("pad up", "wait 1");
		// The score survives the revive: 2 plus one hop makes 3.
		Assert.Equal(3, GameData.GetScore());
		Assert.True(Active("GameplayUI"));
		// Both cameras are back at the size they started at, the background one no longer zoomed in for the death.
		Assert.Equal(size, GameObject.Find("MainCamera").GetComponent<Camera>().orthographicSize, 3);
		Assert.Equal(size, GameObject.Find("BackgroundCamera").GetComponent<Camera>().orthographicSize, 3);
	}

	[Fact]
	public void SkipShowsInterstitialAndSkipOrTimeoutReloadsPlayBehindStartMenu()
	{
		// Interstitials wait out the first 60 s.
		Launch();
		// Play starts after the 60 s mark so an interstitial can show.
		Run("wait 61", "click PlayButton", "wait 3");
		MainPlayer first = MainPlayer.Instance;
		AdManager.TestMakeReady("video", true);
		Die();
		Run("click SkipButton", "frames 2");
		// The ready video is used up by skipping.
		Assert.False(AdManager.IsVideoReady("video"));
		// The old player being destroyed shows the play scene was reloaded.
		Assert.True(first == null);
		Assert.True(Active("StartMenu"));
		Assert.False(Active("ContinuePopup"));
		Assert.False(MainPlayer.Instance.IsDead());

		Run("wait 2", "click PlayButton", "wait 3");
		MainPlayer second = MainPlayer.Instance;
		Die();
		Assert.True(Active("ContinuePopup"));
		// Left alone, the continue popup times out after about 5 s and reloads the same way as
		// Skip.
		Run("wait 5", "frames 2");
		Assert.True(second == null);
		Assert.True(Active("StartMenu"));
		Assert.False(Active("ContinuePopup"));
	}

	[Fact]
	public void PauseStopsPlayAndUnpauseCountsDownThenResumes()
	{
		Play();
		Run("key Escape");
		// Escape during play does not pause.
		Assert.Equal(GameState.PLAYING, GameData.gameState);
		Run("click PauseButton", "pad up", "wait 1");
		Assert.Equal(GameState.PAUSED, GameData.gameState);
		// A hop pressed while paused is ignored, so the score stays 2.
		Assert.Equal(2, GameData.GetScore());
		Run("click UnpauseButton");
		// The countdown starts at 3. At 2 s it is still paused, and by about 3.1 s play has
		// resumed.
		Assert.Equal("3", TextOf("CountDown"));
		Run("wait 2");
		Assert.Equal(GameState.PAUSED, GameData.gameState);
		Run("wait 1.1");
		Assert.Equal(GameState.PLAYING, GameData.gameState);
		Assert.False(Active("CountDown"));
		Assert.True(Active("PauseButton"));
		Run("pad up", "wait 1");
		Assert.Equal(3, GameData.GetScore());
	}

	[Fact]
	public void FirstReviveIsFreeAndOnlyOnce()
	{
		Play();
		Die();
		Assert.False(Active("ContinueVidIcon") || Active("ContinueCoinIcon"));
		Run("click ContinueButton");
		Assert.Equal(150, GameData.GetNumCoins());
		// The free revive is recorded in prefs, so it is never offered again.
		Assert.Equal(1, PlayerPrefs.GetInt("doneContinue"));
		AdManager.TestMakeReady("rewarded", true);
		Die();
		// A second death in the same run gets no popup even with a rewarded video ready.
		Assert.False(Active("ContinuePopup"));
		Assert.True(Active("DeathMenu"));

		Run("click HomeButton", "wait 2", "click PlayButton", "wait 3");
		Die();
		// The next run offers a video revive, since the free one is spent.
		Assert.True(Active("ContinueVidIcon"));
	}

	[Fact]
	public void LaterReviveNeedsAWatchedVideoOrMembersPayCoins()
	{
		Play();
		PlayerPrefs.SetInt("doneContinue", 1);
		Die();
		Assert.False(Active("ContinuePopup"));
		Assert.True(Active("DeathMenu"));

		Run("click HomeButton", "wait 2", "click PlayButton", "wait 3");
		// With the second argument false, clicking continue does not revive.
		AdManager.TestMakeReady("rewarded", false);
		Die();
		Assert.True(Active("ContinueVidIcon"));
		Run("click ContinueButton", "frames 1");
		Assert.True(MainPlayer.Instance.IsDead());
		Run("click SkipButton", "frames 2", "wait 2", "click PlayButton", "wait 3");

		AdManager.TestMakeReady("rewarded", true);
		Die();
		Run("click ContinueButton", "frames 1");
		Assert.False(Active("ContinuePopup"));
		Assert.False(MainPlayer.Instance.IsDead());
		Die();

		// Once the membership is bought, a revive costs 100 coins instead of a video.
		StoreTestHooks.ApprovePurchase("jh2_diamond_membership");
		Run("click HomeButton", "wait 2", "click PlayButton", "wait 3");
		int coins = GameData.GetNumCoins();
		Die();
		Assert.Equal("REVIVE FOR 100", TextOf("ContinueButtonText"));
		Run("click ContinueButton");
		Assert.False(MainPlayer.Instance.IsDead());
		Assert.Equal(coins - 100, GameData.GetNumCoins());
	}

	[Fact]
	public void EqualScoreIsNotANewBestButHigherIs()
	{
		Open(2);
		Run("click PlayButton", "wait 3");
		// PostTopScore is only seen in console output. Stdout is captured here and restored in
		// finally, so later tests write to the real console.
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			Die();
			// A score of 2 only equals the best of 2, so nothing is posted.
			Assert.DoesNotContain("PostTopScore", log.ToString());
			Run("click ContinueButton", "pad up", "wait 1");
			Die();
			// One hop after the continue makes 3, which beats the best.
			Assert.Contains("GSM: PostTopScore: 3", log.ToString());
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.Equal("BEST SCORE: 3", TextOf("DeathBestScoreText"));
		Assert.Equal(3, PlayerPrefs.GetInt("topScore"));
	}

	[Fact]
	public void HazardHitWithShieldUpTakesTheShieldInstead()
	{
		Play();
		GameObject shield = PrefabFactory.Instance.CreatePickup((int)PickupType.Shield);
		shield.transform.position = MainPlayer.Instance.transform.position;
		Run("frames 2");
		// The shield shows 10 s when picked up.
		Assert.Equal("10", TextOf("ShieldTimeText"));
		int health = GameData.playerHealth;
		CarHit();
		Assert.False(MainPlayer.Instance.IsDead());
		Assert.Equal(health, GameData.playerHealth);
		// The shield takes the hit and is destroyed, so the second hit kills.
		Assert.True(shield == null);
		Assert.False(Active("ShieldTimeText"));
		CarHit();
		Assert.True(MainPlayer.Instance.IsDead());
	}
}
