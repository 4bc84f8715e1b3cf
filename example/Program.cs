using System;
using UnityEngine;

/// <summary>
/// Starts the game in the stand-in engine and reads the player's commands, one a line.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Player.Start(args.Length > 0 ? args[0] : "userdata");
		Console.WriteLine("scene: " + Application.loadedLevelName + " (commands: click NAME, tap COL ROW, drag NAME COL ROW, key NAME, wait SECONDS, show)");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			if (!Player.Command(line)) {
				Console.WriteLine("cannot: " + line.Trim());
			}
		}
		Console.WriteLine(Engine.QuitRequested ? "quit" : "end of input");
		return 0;
	}
}
