using System;

// Boots the game and runs one typed command a line; the end of input quits.
public static class Program
{
	public static void Main()
	{
		GameScenes.Launch();
		string line;
		while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
		if (line == null) Commands.Run("quit");
		Environment.Exit(0);
	}
}
