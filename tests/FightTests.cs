using System;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
	[Fact]
	public void Explore()
	{
		Launch();
		GameData.hasDoneTutorial = 1;
		Run("wait 2", "click VipCloseButton", "click PlayButton", "wait 3", "pad up", "wait 1", "board");
		MainPlayer p = MainPlayer.Instance;
		Console.WriteLine("player " + p.transform.position + " slice " + p.SliceIndex() + " health " + GameData.playerHealth);
		Slice row = MapGenerator.Instance.SliceAt(p.transform.position.z + 2);
		Melee m = Melee.CreateRed(row, 4);
		Run("frames 1", "board");
		for (int i = 0; i < 10 && m != null; i++) { Run("pad action1", "wait 0.3", "board"); Console.WriteLine("health " + (m == null ? -1 : m.Health())); }
		Console.WriteLine("dead " + (m == null) + " hp " + GameData.playerHealth);
	}
}
