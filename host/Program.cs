using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The program's start: builds the scene and runs the engine stand-in's loop with the device on
/// standard input. Settings: --prefs FILE (where the game's prefs are kept), --speed N (game time
/// runs N times real time).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = "player.prefs";
		double speed = 1;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs") { prefs = args[i + 1]; }
			else if (args[i] == "--speed") { speed = double.Parse(args[i + 1], CultureInfo.InvariantCulture); }
		}
		World world = new World(prefs);
		new Scene();
		new Device(world).Run(Console.In, speed);
	}
}
