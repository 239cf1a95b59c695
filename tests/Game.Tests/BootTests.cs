/*
 * Boots the game twice over one data folder, with Fresh(data) resetting the game but keeping that
 * folder so the second boot reads what the first wrote. A saved best time must come back, and a
 * time edited in the save without its check must be wiped.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	static void Boot()
	{
		TestGame.Make<Initialise>();
		// One step lets the new Initialise run its start-up.
		Driver.Step();
	}

	[Fact]
	public void BootWritesTheSaveAndLoadsItBackOnTheNextBoot()
	{
		TestGame.Fresh();
		string data = Driver.DataPath;
		Boot();
		Assert.NotEmpty(Directory.GetFiles(data));
		Assert.Equal(9999f, LevelUnlockLogic.GetBestLevelTime(0, GameLevelType.eLevelMan));

		LevelUnlockLogic.UnlockLevel(0, 42.5f, GameLevelType.eLevelMan);
		LevelUnlockLogic.Save();

		TestGame.Fresh(data);
		Boot();
		Assert.Equal(42.5f, LevelUnlockLogic.GetBestLevelTime(0, GameLevelType.eLevelMan));
		// Finishing level 0 unlocks level 1, and that unlock also survives the restart.
		Assert.True(LevelUnlockLogic.IsLevelUnlocked(1, GameLevelType.eLevelMan));
	}

	[Fact]
	public void ATamperedSaveIsWipedBackTo9999()
	{
		TestGame.Fresh();
		string data = Driver.DataPath;
		Boot();
		LevelUnlockLogic.UnlockLevel(0, 42.5f, GameLevelType.eLevelMan);
		GameOptions.MusicVol = 0.5f;
		LevelUnlockLogic.Save();
		// A time edited in the save without its TimeCheck.
		PreviewLabs.PlayerPrefs.SetFloat("Level0", 10f);
		PreviewLabs.PlayerPrefs.Flush();

		TestGame.Fresh(data);
		Boot();
		Assert.Equal(9999f, LevelUnlockLogic.GetBestLevelTime(0, GameLevelType.eLevelMan));
		// The wipe also drops the saved music volume of 0.5 back to 1.
		Assert.Equal(1f, GameOptions.MusicVol);
	}
}
