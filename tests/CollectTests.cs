using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

public class CollectTests : GameTest
{
	static void B()
	{
		MainPlayer p = MainPlayer.Instance;
		int px = Mathf.RoundToInt(p.transform.position.x), pz = Mathf.RoundToInt(p.transform.position.z);
		var pk = new Dictionary<(int,int), char>();
		foreach (Pickup q in UnityEngine.Object.FindObjectsOfType<Pickup>()) if (q.GetComponent<Collider>().enabled) pk[(Mathf.RoundToInt(q.transform.position.x), Mathf.RoundToInt(q.transform.position.z))] = q.pickupType.ToString()[0];
		List<Slice> rows = new List<Slice>(UnityEngine.Object.FindObjectsOfType<Slice>());
		rows.RemoveAll(s => s.Index() < pz - 2 || s.Index() > pz + 25);
		rows.Sort((u, v) => v.Index().CompareTo(u.Index()));
		foreach (Slice s in rows)
		{
			StringBuilder marks = new StringBuilder();
			for (int x = 0; x < s.walkability.Length; x++)
				marks.Append(s.Index() == pz && x == px ? 'P' : pk.ContainsKey((x, s.Index())) ? pk[(x, s.Index())] : s.DeathAt(x) ? '~' : s.WalkableAt(x) ? '.' : '#');
			Console.WriteLine(s.Index().ToString().PadLeft(3) + " " + s.name.Replace("(Clone)", "").PadRight(14) + marks);
		}
		Console.WriteLine("coins " + GameObject.Find("IngameCoinsText").GetComponent<UnityEngine.UI.Text>().text + " " + GameData.GetNumCoins());
	}

	[Fact]
	public void Explore()
	{
		Launch();
		Run("wait 2", "click VipCloseButton");
		if (Environment.GetEnvironmentVariable("SKIPTUT") != null) GameData.SetTutorialDone();
		Run("click PlayButton", "wait 3");
		B();
		foreach (string m in Environment.GetEnvironmentVariable("MOVES").Split(','))
		{
			Run("pad " + m, "wait 0.4");
			Console.WriteLine("-- " + m);
			B();
		}
	}
}
