using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	static int X => Mathf.RoundToInt(MainPlayer.Instance.transform.position.x);
	static int Z => Mathf.RoundToInt(MainPlayer.Instance.transform.position.z);

	// Launch with Random seeded, then Play: the run starts with its two automatic hops.
	void Play(int seed = 1)
	{
		Launch();
		Random.InitState(seed);
		Run("wait 2", "click PlayButton", "wait 2");
	}

	static void Hop(string dir, int times = 1)
	{
		for (int i = 0; i < times; i++) Run("pad " + dir, "wait 0.4");
	}

	// One hop toward the nearest lane of the next row that is open, on its path and reachable along this row.
	static void Advance()
	{
		Slice cur = MapGenerator.Instance.SliceAt(Z), next = MapGenerator.Instance.SliceAt(Z + 1);
		for (int d = 0; d < 10; d++)
			foreach (int t in new[] { X - d, X + d })
				if (next.WalkableAt(t) && !next.DeathAt(t) && next.traversability[t] && Enumerable.Range(Mathf.Min(t, X), d + 1).All(cur.WalkableAt))
				{
					Hop(t == X ? "up" : t < X ? "left" : "right");
					return;
				}
	}

	[Fact]
	public void PlayHopsForwardAPointARowWithTheCameraFollowing()
	{
		Play();
		Assert.Equal(2, GameData.GetScore());
		Hop("up", 3);
		Run("wait 1");
		Assert.Equal(5, Z);
		Assert.Equal("5", TextOf("ScoreText"));
		Assert.Equal(Z + 3, GameObject.Find("CameraRig").transform.position.z, 1f);
	}

	[Fact]
	public void HopIntoBlockedCellLeavesPlayerAndScoreWhereTheyWere()
	{
		// The first run's tutorial course: lane 5 is open up to its first kink at row 11, where lane 4 and row 12 are fenced.
		Play();
		Hop("up", 9);
		Assert.Equal((5, 11, 11), (X, Z, GameData.GetScore()));
		Hop("up");
		Hop("left");
		Assert.Equal((5, 11, 11), (X, Z, GameData.GetScore()));
		// Back a row and forward again is no new row; sideways is one lane.
		Hop("down");
		Assert.Equal((5, 10, 11), (X, Z, GameData.GetScore()));
		Hop("up");
		Hop("right");
		Assert.Equal((6, 11, 11), (X, Z, GameData.GetScore()));
	}

	[Fact]
	public void RowsFarBehindLeaveTheWindowAsRowsAreMadeAhead()
	{
		Play(2);
		Slice first = MapGenerator.Instance.SliceAtIndex(0);
		Assert.Equal(new[] { 0, 29 }, new[] { first.Index(), MapGenerator.Instance.SliceAtIndex(29).Index() });
		for (int i = 0; i < 60 && Z < 22; i++) Advance();
		Run("wait 1");
		// Reaching row 20 and on keeps the newest row 10 ahead; the oldest goes as each new one comes.
		Assert.Equal(22, Z);
		Assert.True(first == null);
		Assert.Equal(new[] { 3, 32 }, new[] { MapGenerator.Instance.SliceAtIndex(0).Index(), MapGenerator.Instance.SliceAtIndex(29).Index() });
		Assert.Equal(30, Object.FindObjectsOfType<Slice>().Length);
		// The jungle's first row (16) carries the rain trigger when the zone is rainy: the sun and the rain follow it.
		Assert.True(Jungle.rainy_preCreate);
		Assert.True(Object.FindObjectOfType<Sun>().InStateType(SunStateType.Rainy));
		Assert.True(GameObject.Find("RainEffect").GetComponent<AudioSource>().volume > 0);
	}

	[Fact]
	public void TutorialRunsOnTheFirstRunOnly()
	{
		Play();
		Assert.Equal(5, X);
		Assert.NotEmpty(Object.FindObjectsOfType<TutorialJH>());
		// The first kink's trigger shows the hint to turn right; the hop right hides it.
		Hop("up", 9);
		Assert.Equal("TURNRIGHT", TextOf("TurnRightHint"));
		Hop("right");
		Assert.Null(GameObject.Find("TurnRightHint"));
		Host.Quit();

		Play();
		Assert.Equal(4, X);
		Assert.Empty(Object.FindObjectsOfType<TutorialJH>());
		Assert.Equal("beachFirst(Clone)", MapGenerator.Instance.SliceAtIndex(0).name);
	}

	[Fact]
	public void RowsMadeAheadKeepAPathAndTheirLanes()
	{
		Play();
		bool[] full = Enumerable.Repeat(true, 10).ToArray();
		// Lava platforms after a path reached only at the right edge flow left, so the path goes on; a flip or a coin toss must not send them right.
		bool[] rightEdge = Enumerable.Range(0, 10).Select(i => i == 9).ToArray();
		for (int i = 0; i < 5; i++)
		{
			Liquid lava = (Liquid)LavaFlyingPlatforms.Create(40 + i, true, rightEdge);
			Assert.True(lava.Speed() < 0);
			Assert.Contains(true, lava.Traversability());
		}
		// The gas station's row carries the path on through its open lanes.
		Town.PickGasStationSide();
		Town station = Town.CreateGasStation(45, full);
		Assert.Contains(true, station.Traversability());
		Assert.All(Enumerable.Range(0, 10).Where(x => station.traversability[x]), x => Assert.True(station.WalkableAt(x)));
		// A conveyor's target lane moves only by the belt's fraction of a lane.
		StarshipConveyor belt = (StarshipConveyor)StarshipConveyor.Create(46, full);
		Assert.Equal(3f, belt.OffsetTarget(new Vector3(3, 0, 46)).x, 3);
		Run("wait 0.7");
		Assert.InRange(belt.OffsetTarget(new Vector3(3, 0, 46)).x, 2.5f, 3.5f);
	}

	[Fact]
	public void TeslaCoilWithNoSpotFarEnoughToStrikeKeepsTheGameRunning()
	{
		Play();
		Slice row = MapGenerator.Instance.SliceAt(4);
		TeslaCoil coil = TeslaCoil.Create(0.4f, 1f, 2f, 1);
		coil.transform.position = new Vector3(2, row.SurfaceHeight(), 4);
		int frame = Time.frameCount;
		Run("frames 30");
		Assert.True(coil != null);
		Assert.True(Time.frameCount >= frame + 30);
	}
}
