/*
 * Checks achievements and leaderboards against SteamStandIn: each test resets state with Fresh,
 * seeds scores or unlocked levels, builds the boot objects with Boot, then a results screen, a
 * score post or a board display, and steps frames so their scripts act. Stored achievements are
 * read back by name through Stored, posted times through SteamStandIn.GetScore. In these tests
 * Boot comes before ResultsScreen, Post and Display.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;
using static TestGame;

public class SteamTests
{
	static readonly string[] AllAchievements = { "MOONLIFE_COMPLETE", "PERFECTMOON_COMPLETE", "STARLIGHT_COMPLETE",
		"ALL_STAR", "PLANET_DAMMIT", "ROCKETEER", "LIFE_UNIVERSE_EVERYTHING" };

	// The boot scene's persistent objects.
	static LeaderBoards Boot()
	{
		// With no name given, each object is named after its type.
		Make<SteamManager>();
		Make<Achievements>();
		return Make<LeaderBoards>();
	}

	static void ResultsScreen()
	{
		// Its time text and three diamond objects are filled as soon as it is made; five stepped
		// frames then let its scripts act.
		var done = Make<LevelCompletionLogic>();
		done.completionTimeText = new GameObject("Time").AddComponent<TextMesh>();
		done.DiamondA = new GameObject("A"); done.DiamondB = new GameObject("B"); done.DiamondC = new GameObject("C");
		Driver.Step(5);
	}

	static string[] Stored()
	{
		// Keeps the order of AllAchievements, so tests compare ordered arrays.
		return AllAchievements.Where(SteamStandIn.IsAchievementStored).ToArray();
	}

	static void Post(GameLevelType mode, int currentLevel, float time)
	{
		// ScorePoster takes the level and run time from these statics, then five frames let the
		// post finish.
		LevelUnlockLogic.SetCurrentLevel(currentLevel, mode);
		LevelUnlockLogic.lastLevelTime = time;
		Make<ScorePoster>()._Mode = mode;
		Driver.Step(5);
	}

	static LeaderBoardDisplay Display()
	{
		var d = Make<LeaderBoardDisplay>();
		// Every public TextMesh field gets an object named after the field, so Rows can read each
		// back by name.
		foreach (var f in typeof(LeaderBoardDisplay).GetFields().Where(f => f.FieldType == typeof(TextMesh)))
			f.SetValue(d, new GameObject(f.Name).AddComponent<TextMesh>());
		d.HintTrans1 = new GameObject("Hint1");
		d.HintTrans2 = new GameObject("Hint2");
		d._Type = GameLevelType.eLevelMan;
		// All 27 names are left null.
		d._LevelNames = new string[27];
		return d;
	}

	static string[] Rows(LeaderBoardDisplay d)
	{
		// Each row joins Rank, Time and Name with spaces, for rows 1 to 5, e.g. "5 4.500 Player".
		string Text(string field) => ((TextMesh)typeof(LeaderBoardDisplay).GetField(field).GetValue(d)).text;
		return Enumerable.Range(1, 5).Select(n => Text("Rank" + n) + " " + Text("Time" + n) + " " + Text("Name" + n)).ToArray();
	}

	[Fact]
	public void CompletingTheMoonCampaignWithAllDiamondsStoresItsTwoAchievements()
	{
		Fresh();
		Boot();
		Driver.Step(5);
		for (int i = 0; i < LevelUnlockLogic.maxLevels; i++)
			LevelUnlockLogic.UnlockLevel(i, 1f, GameLevelType.eLevelMan);
		LevelUnlockLogic.gameCompleted = 1;

		ResultsScreen();
		Assert.Equal(new[] { "PERFECTMOON_COMPLETE", "ALL_STAR" }, Stored());
	}

	[Fact]
	public void ProgressMadeBeforeTheStatsArriveIsStoredOnceTheyDo_AllThreeDiamondSetsEarnTheLastOne()
	{
		Fresh();
		LevelUnlockLogic.UnlockAllLevels();
		Boot();
		ResultsScreen();
		Assert.Equal(AllAchievements, Stored());
	}

	[Fact]
	public void WithoutSteamTheResultsScreenAndTheScorePostRunAndNothingIsStored()
	{
		Fresh();
		SteamStandIn.ClientRunning = false;
		LevelUnlockLogic.UnlockAllLevels();
		Boot();
		ResultsScreen();
		Post(GameLevelType.eLevelMan, 1, 10f);
		Assert.Empty(Stored());
		Assert.Null(SteamStandIn.GetScore("LB_PM_1", SteamStandIn.LocalUser));
	}

	[Fact]
	public void ScorePosterPostsTheRunInMillisecondsToTheLevelsBoardKeepingTheBest()
	{
		Fresh();
		Boot();
		Post(GameLevelType.eLevelLegs, 3, 12.3456f);
		// 12.3456 s is posted as 12345 ms: truncated, not rounded. A worse 20 s leaves it, and a
		// better 11 s replaces it.
		Assert.Equal(12345, SteamStandIn.GetScore("LB_ML_3", SteamStandIn.LocalUser));
		Post(GameLevelType.eLevelLegs, 3, 20f);
		Assert.Equal(12345, SteamStandIn.GetScore("LB_ML_3", SteamStandIn.LocalUser));
		Post(GameLevelType.eLevelLegs, 3, 11f);
		Assert.Equal(11000, SteamStandIn.GetScore("LB_ML_3", SteamStandIn.LocalUser));
	}

	[Fact]
	public void APostOutsideTheBoardsIsRefused_AFailedPostLeavesTheHelperReadyForTheNext()
	{
		Fresh();
		LeaderBoards lb = Boot();
		Assert.False(lb.PushScoreData(GameLevelType.eLevelMan, -1, 5000));
		Assert.False(lb.PushScoreData(GameLevelType.eLevelRocket, 20, 5000));

		// With IOFailure set the post fails, yet the helper still reports ready, and the same post
		// lands once it clears.
		SteamStandIn.IOFailure = true;
		Post(GameLevelType.eLevelRocket, 20, 30f);
		Assert.True(lb.IsDataReady());
		SteamStandIn.IOFailure = false;
		Post(GameLevelType.eLevelRocket, 20, 30f);
		Assert.Equal(30000, SteamStandIn.GetScore("LB_SL_20", SteamStandIn.LocalUser));
	}

	[Fact]
	public void TheBoardShowsTheRanksAroundThePlayer_LevelsWrapAndTheOffsetScrolls()
	{
		Fresh();
		for (int i = 1; i <= 8; i++)
			SteamStandIn.SetScore("LB_PM_1", SteamStandIn.AddUser("U" + i, false), i * 1000);
		SteamStandIn.SetScore("LB_PM_1", SteamStandIn.LocalUser, 4500);
		Boot();
		LeaderBoardDisplay d = Display();
		Driver.Step(180);
		Assert.Equal("First Moon", d.LevelName.text);
		// The board centres on the player: 4500 ms ranks fifth, between U4 and U5, with two rows
		// on each side. U i scored i × 1000 ms, shown as i.000.
		Assert.Equal(new[] { "3 3.000 U3", "4 4.000 U4", "5 4.500 Player", "6 5.000 U5", "7 6.000 U6" }, Rows(d));

		// Down scrolls the window by one row; rank 1 shows ".." until the 180 frames refresh it.
		Push("Vertical", -1f, 0);
		Assert.Equal("..", d.Rank1.text);
		Driver.Step(180);
		Assert.Equal(new[] { "4 4.000 U4", "5 4.500 Player", "6 5.000 U5", "7 6.000 U6", "8 7.000 U7" }, Rows(d));

		// Left from the first level wraps to the last, where the player has no time: blank rows.
		Push("Horizontal", -1f, 0);
		Driver.Step(180);
		Assert.Equal("Space Station of Doom", d.LevelName.text);
		Assert.All(Rows(d), r => Assert.Equal(".. .. ..", r));
	}

	[Fact]
	public void Fire3ShowsTheFriendsAroundThePlayerFromTheFirstRow()
	{
		Fresh();
		SteamStandIn.SetScore("LB_PM_1", SteamStandIn.AddUser("Stranger", false), 8200);
		for (int i = 1; i <= 12; i++)
			SteamStandIn.SetScore("LB_PM_1", SteamStandIn.AddUser("F" + i, true), i * 1000);
		SteamStandIn.SetScore("LB_PM_1", SteamStandIn.LocalUser, 8500);
		Boot();
		LeaderBoardDisplay d = Display();
		Driver.Step(180);
		Driver.Press("Fire3");
		Driver.Step(180);
		Assert.True(d.HintTrans1.activeSelf);
		// Friends only: the stranger is left out, but their 8200 still ranks above the player, so
		// the player is 10th, not 9th.
		Assert.Equal(new[] { "7 7.000 F7", "8 8.000 F8", "10 8.500 Player", "11 9.000 F9", "12 10.000 F10" }, Rows(d));

		Driver.Press("Fire3");
		Driver.Step(180);
		// A second Fire3 shows the global rows, where the stranger takes 9th.
		Assert.True(d.HintTrans2.activeSelf);
		Assert.Equal("9 8.200 Stranger", Rows(d)[1]);
	}
}
