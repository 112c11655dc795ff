/*
 * Checks combat inside a started run: shooting an enemy to death, an enemy's strike, direct damage
 * calls, breaking obstacles, a barrel blast, enemy spit, a piercing beam, a grenade, a paused
 * flower and a sand worm. Each test calls StartRun first and then places enemies or props relative
 * to the player through Row and Lane. Most tests wait with loops of commands that have a cap, and
 * they stop early once an object compares equal to null (Unity's check for a destroyed object) or
 * the player's health changes.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FightTests : GameTest
{
	// A run from the beach (the tutorial already done), the player one hop in.
	void StartRun()
	{
		// The tutorial flag is set after Launch and before Play is clicked, so this run starts
		// from the beach rather than the tutorial course.
		Launch();
		GameData.hasDoneTutorial = 1;
		// Closes the VIP window, starts play and makes one hop forward, so Row(n) counts rows from
		// the cell the player stands on.
		Run("wait 2", "click VipCloseButton", "click PlayButton", "wait 3", "pad up", "wait 1");
	}

	static Slice Row(int ahead)
	{
		// Looks up the row by the player's z plus the offset, so Row(2) is two rows ahead of the
		// player.
		return MapGenerator.Instance.SliceAt(MainPlayer.Instance.transform.position.z + ahead);
	}

	static int Lane()
	{
		// Rounds the player's x to whole lanes, so a mid-hop x of 4.6 gives lane 5.
		return Mathf.RoundToInt(MainPlayer.Instance.transform.position.x);
	}

	[Fact]
	public void EnemyShotUntilItDiesIsGoneAndAnEnemyStrikeCostsAHeart()
	{
		StartRun();
		Melee target = Melee.CreateRed(Row(2), Lane());
		Transform aim = target.transform;
		// Fires at most 10 shots, 0.3 s apart, and stops as soon as the enemy is destroyed.
		for (int i = 0; i < 10 && target != null; i++) Run("pad action1", "wait 0.3");
		Assert.True(target == null);
		Assert.DoesNotContain(aim, MainPlayer.targets);
		// The gib must be detached from its parent and still gibbing after the enemy is gone.
		Assert.Contains(Object.FindObjectsOfType<Gibs>(), g => g.name == "Gib" && g.IsGibbing() && g.transform.parent == null);

		int health = GameData.playerHealth;
		Melee.CreateRed(Row(1), Lane());
		// Polls for up to 6 s (60 steps of 0.1 s) until the enemy standing one row ahead has
		// struck once.
		for (int i = 0; i < 60 && GameData.playerHealth == health; i++) Run("wait 0.1");
		Assert.Equal(health - 1, GameData.playerHealth);
		// The hearts update one frame later; they are named by count, so with 3 health Heart3 must
		// be gone and Heart2 must remain.
		Run("frames 1");
		Assert.Null(GameObject.Find("Heart" + health));
		Assert.NotNull(GameObject.Find("Heart" + (health - 1)));
	}

	[Fact]
	public void DamageBelowHealthOnlyLowersItAndOnlyTheKillingHitGibsAndFreesTheCell()
	{
		StartRun();
		Slice row = Row(2);
		int x = Lane();
		Melee m = Melee.CreateRed(row, x);
		m.MakeTutorialEnemy();
		Run("frames 1");
		Gibs gib = m.GetComponentInChildren<Gibs>();
		Vector3 push = Vector3.right * 600;

		// Damage returns false while the enemy survives. These asserts show it starts at 2 health,
		// so the first hit leaves 1.
		Assert.False(m.Damage(1, m.transform.position, push, DestructionEffect.None));
		Assert.Equal(1, m.Health());
		Assert.False(gib.IsGibbing());
		// Claim fails while the living enemy still holds its cell.
		Assert.False(row.Claim(x));

		Assert.True(m.Damage(1, m.transform.position, push, DestructionEffect.None));
		Assert.True(gib.IsGibbing());
		// A second hit on the dead enemy changes nothing: no more health lost, no second push on its gibs.
		Assert.True(m.Damage(1, m.transform.position, push, DestructionEffect.None));
		Assert.Equal(0, m.Health());
		// Destruction and the gib velocity show up only after a frame has run.
		Run("frames 1");
		Assert.Equal(10f, gib.GetComponent<Rigidbody>().velocity.x, 2);
		Assert.True(m == null);
		// Once the enemy is destroyed, its cell can be claimed again.
		Assert.True(row.Claim(x));
	}

	[Fact]
	public void UnbreakableObstacleStaysCrateBreaksAndABrokenBarrelExplodes()
	{
		StartRun();
		Obstacle[] obstacles = Object.FindObjectsOfType<Obstacle>();
		// Takes the first unbreakable obstacle and the first breakable crate with 2 health that
		// sit under a row, so each one has a cell to check.
		Obstacle rock = Array.Find(obstacles, o => !o.breakable && o.GetComponentInParent<Slice>() != null);
		Obstacle crate = Array.Find(obstacles, o => o.breakable && o.health == 2 && o.GetComponentInParent<Slice>() != null);
		int rockX = Mathf.RoundToInt(rock.transform.position.x), crateX = Mathf.RoundToInt(crate.transform.position.x);
		// Even a 100-point hit at full strength leaves the rock in place and its cell blocked.
		rock.Hit(100, ImpactStrength.All);
		crate.Hit(1, ImpactStrength.Medium);
		Run("frames 1");
		Assert.True(rock != null && crate != null);
		Assert.False(rock.GetComponentInParent<Slice>().WalkableAt(rockX));
		Slice crateRow = crate.GetComponentInParent<Slice>();
		Assert.False(crateRow.WalkableAt(crateX));
		// The second 1-point hit uses up the crate's 2 health, so the crate goes and its cell
		// opens.
		crate.Hit(1, ImpactStrength.Medium);
		Run("frames 1");
		Assert.True(crate == null);
		Assert.True(crateRow.WalkableAt(crateX));

		// A town row's barrel one row ahead, an enemy beside it and a TonTon behind.
		Slice town = Array.Find(PrefabFactory.Instance.slicePrefabs, s => s.name == "townBlank").GetComponent<Slice>();
		// The lane gives x, the row's surface gives y and the row index gives z.
		Vector3 ahead = new Vector3(Lane(), Row(1).SurfaceHeight(), Row(1).Index());
		// Copies the barrel from the town row prefab's obstacle list, placed directly ahead of the
		// player.
		ExplodingBarrel barrel = ((GameObject)Object.Instantiate(Array.Find(town.obstacles, o => o.GetComponent<ExplodingBarrel>() != null), ahead, Quaternion.identity)).GetComponent<ExplodingBarrel>();
		Melee m = Melee.CreateRed(Row(1), Lane() - 1);
		m.MakeTutorialEnemy();
		PrefabFactory.Instance.CreateTonTon().transform.position = ahead + new Vector3(1, 0, 1);
		int health = GameData.playerHealth;
		Run("frames 1");
		// One hit breaks the barrel. Within half a second, the test expects the adjacent enemy to
		// be destroyed, the smelledBad preference set and one heart lost.
		barrel.Hit(1, ImpactStrength.Medium);
		Run("wait 0.5");
		Assert.True(m == null);
		Assert.Equal(1, PlayerPrefs.GetInt("smelledBad"));
		Assert.Equal(health - 1, GameData.playerHealth);
	}

	[Fact]
	public void SpitKeepsItsShooterAndHurtsThePlayerOnce()
	{
		StartRun();
		Dilophosaurus d = Dilophosaurus.Create(Row(2), Lane());
		EnemyProjectile spit = null;
		// Waits up to 600 frames for the first projectile to appear.
		for (int i = 0; i < 600 && spit == null; i++)
		{
			Run("frames 1");
			spit = Object.FindObjectOfType<EnemyProjectile>();
		}
		Assert.Same(d, spit.shooter);
		int health = GameData.playerHealth;
		// Waits up to 120 more frames for the spit to vanish. Exactly one heart must be lost.
		for (int i = 0; i < 120 && spit != null; i++) Run("frames 1");
		Assert.True(spit == null);
		Assert.Equal(health - 1, GameData.playerHealth);
	}

	[Fact]
	public void FleshPiercingBeamHitsAnEnemyAndTheOneBehindIt()
	{
		StartRun();
		MainPlayer.Instance.GetComponentInChildren<BeamHero>().primaryAttackPiercing = Piercing.Flesh;
		Melee front = Melee.CreateHeavy(Row(2), Lane()), back = Melee.CreateHeavy(Row(3), Lane());
		front.MakeTutorialEnemy();
		back.MakeTutorialEnemy();
		Run("pad action1", "wait 0.3");
		// A single piercing shot must reduce both the front enemy and the one behind it below 4.
		Assert.True(front.Health() < 4);
		Assert.True(back.Health() < 4);
	}

	[Fact]
	public void GrenadeBlastsBeforeItsTtlEnds()
	{
		StartRun();
		Grenade grenade = Grenade.Create(new Vector3(Lane(), Row(3).SurfaceHeight() + 1, Row(3).Index()), Quaternion.identity);
		// Allows at most 1 s (20 steps of 0.05 s) for the blast.
		for (int i = 0; i < 20 && grenade != null; i++) Run("wait 0.05");
		Assert.True(grenade == null);
		Assert.NotNull(Object.FindObjectOfType<Explosion>());
	}

	[Fact]
	public void ShootyFlowerHoldsItsFireWhilePaused()
	{
		StartRun();
		Slice jungle = Array.Find(PrefabFactory.Instance.slicePrefabs, s => s.name == "jungle").GetComponent<Slice>();
		Object.Instantiate(Array.Find(jungle.specialObstacles, o => o.GetComponent<ShootyFlower>() != null), new Vector3(Lane(), Row(2).SurfaceHeight(), Row(2).Index()), Quaternion.identity);
		Run("click PauseButton");
		// Stays paused for 3 s, and no shot may appear in that time.
		for (int i = 0; i < 30 && Object.FindObjectOfType<EnemyProjectile>() == null; i++) Run("wait 0.1");
		Assert.Null(Object.FindObjectOfType<EnemyProjectile>());
		Run("click UnpauseButton");
		// After unpausing, a shot must appear within 6 s.
		for (int i = 0; i < 60 && Object.FindObjectOfType<EnemyProjectile>() == null; i++) Run("wait 0.1");
		Assert.NotNull(Object.FindObjectOfType<EnemyProjectile>());
	}

	[Fact]
	public void SandWormBitesAgainAfterAKill()
	{
		StartRun();
		// Two still enemies on the worm's row: after one bite it goes on and bites the other.
		Slice row = Row(3);
		SandWorm.Create(row);
		// Lanes 2 and 7 of the worm's row.
		Melee first = Melee.CreateRed(row, 2), second = Melee.CreateRed(row, 7);
		first.MakeTutorialEnemy();
		second.MakeTutorialEnemy();
		// Up to 60 s for the first kill, then up to 60 s more for the second.
		for (int i = 0; i < 600 && first != null && second != null; i++) Run("wait 0.1");
		Assert.True(first == null || second == null);
		for (int i = 0; i < 600 && (first != null || second != null); i++) Run("wait 0.1");
		Assert.True(first == null && second == null);
	}
}
