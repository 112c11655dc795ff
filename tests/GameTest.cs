using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the game as the start does, in a fresh save folder, and drives it with the start's commands.
public abstract class GameTest
{
	protected readonly string dir = Directory.CreateTempSubdirectory("game").FullName;

	protected void Launch()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("AD_CONFIG_URL", new Uri(Path.Combine(dir, "adConfig.txt")).AbsoluteUri);
		UnityEngine.Random.InitState(1);
		GameScenes.Launch();
	}

	protected static void Run(params string[] lines)
	{
		foreach (string line in lines) Commands.Run(line);
	}

	protected static string TextOf(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}
}
