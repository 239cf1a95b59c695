// The start: does the engine's part for the game's first scene. It creates what that scene holds (Initialise,
// and the persistent SteamManager, LeaderBoards and Achievements), steps frames on the engine stand-in, and
// prints the progress the game loaded and where it saved. An argument names the data folder to use.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
		Directory.CreateDirectory(data);
		Driver.Reset(data);

		var steam = new GameObject("SteamManager");
		steam.AddComponent<SteamManager>();
		var boot = new GameObject("Init");
		boot.AddComponent<Initialise>();
		boot.AddComponent<LeaderBoards>();
		boot.AddComponent<Achievements>();
		Driver.Step(60);

		foreach (GameLevelType mode in new[] { GameLevelType.eLevelMan, GameLevelType.eLevelLegs, GameLevelType.eLevelRocket })
			Console.WriteLine(mode + ": " + LevelUnlockLogic.NumDiamondsSoFar(mode) + " diamonds");
		foreach (string file in Directory.GetFiles(data))
			Console.WriteLine("saved: " + file + " (" + new FileInfo(file).Length + " bytes)");
	}
}
