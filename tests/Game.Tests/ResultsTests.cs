using UnityEngine;
using Xunit;

// Post-level results: the "PostGame" scene as it holds it after a finished level: the run's time
// (LevelCompletionLogic, ShowLastLevelTime), the medals of the last run (FrontEndLogic with PostGame), the
// next-level padlock and label (NextLevelLock) and the menu with NextLevelButton and RetryButton.
public class ResultsTests
{
	static readonly string[] LevelFiles = { "L00", "L01", "L02", "L03" };

	static TextMesh completionText, lastTimeText, nextLabel;
	static GameObject[] diamonds;
	static Transform padlock;

	// The level select leaves the level file names and the current level; the level leaves its time.
	static void FinishLevel(int level, float time)
	{
		LevelUnlockLogic.LevelNames = LevelFiles;
		LevelUnlockLogic.SetCurrentLevel(level, GameLevelType.eLevelMan);
		LevelUnlockLogic.UnlockLevel(level, time, GameLevelType.eLevelMan);
		Driver.SetScene("PostGame", BuildPostGame);
		Application.LoadLevel("PostGame");
		Driver.Step(2);
	}

	static void BuildPostGame()
	{
		diamonds = new GameObject[3];
		for (int i = 0; i < 3; i++) diamonds[i] = new GameObject("Diamond" + i);

		LevelCompletionLogic completion = TestGame.Make<LevelCompletionLogic>();
		completion.completionTimeText = completionText = TestGame.Make<TextMesh>("CompletionTime");
		completion.DiamondA = diamonds[0]; completion.DiamondB = diamonds[1]; completion.DiamondC = diamonds[2];

		FrontEndLogic medals = TestGame.Make<FrontEndLogic>();
		medals.PostGame = true;
		medals.DiamondA = diamonds[0]; medals.DiamondB = diamonds[1]; medals.DiamondC = diamonds[2];

		lastTimeText = TestGame.Make<TextMesh>("LastTime");
		lastTimeText.gameObject.AddComponent<ShowLastLevelTime>();

		padlock = TestGame.Make<NextLevelLock>("Padlock").transform;
		nextLabel = TestGame.Make<TextMesh>("NextLabel");
		nextLabel.gameObject.AddComponent<NextLevelLock>();

		NextLevelButton next = TestGame.Make<NextLevelButton>();
		next.transform.position = new Vector3(1f, 0f, 0f);
		RetryButton retry = TestGame.Make<RetryButton>();
		retry.transform.position = new Vector3(-1f, 0f, 0f);
		TestGame.Make<MenuSelecter>()._Buttons = new BaseButton[] { next, retry };
	}

	static bool[] Shown() { return new[] { diamonds[0].activeSelf, diamonds[1].activeSelf, diamonds[2].activeSelf }; }

	[Fact]
	public void TheResultsShowTheLastRunAndItsMedalsNotTheBestTime()
	{
		TestGame.Fresh();
		LevelUnlockLogic.UnlockLevel(1, 20f, GameLevelType.eLevelMan);   // an earlier gold run
		FinishLevel(1, 30.456f);

		Assert.Equal("Time: 30.45", completionText.text);
		Assert.Equal("Time: 30.456", lastTimeText.text);
		// Level 1: gold under 25, silver under 50, bronze under 999.
		Assert.Equal(new[] { true, true, false }, Shown());
		Assert.Equal(20f, LevelUnlockLogic.GetBestLevelTime(1, GameLevelType.eLevelMan));
	}

	[Fact]
	public void NextLevelSavesAndLoadsTheNextLevelOnceItIsUnlocked()
	{
		TestGame.Fresh();
		FinishLevel(0, 12f);   // level 0's gold gives the 3 diamonds that level 1 needs
		Assert.Equal(-100f, padlock.position.z);
		Assert.Equal(Color.white, nextLabel.color);

		Driver.Press("Fire1");
		Assert.Equal("L01", Application.loadedLevelName);
		Assert.Equal(1, LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelMan));
		Assert.Equal(12f, PreviewLabs.PlayerPrefs.GetFloat("Level0"));
	}

	[Theory]
	[InlineData(1, 1000f)]   // no medal: 3 diamonds, level 2 needs 4
	[InlineData(28, 10f)]    // the last level has no next one
	public void NextLevelIsLockedWhenThereIsNoOpenLevelAfterThisOne(int level, float time)
	{
		TestGame.Fresh();
		LevelUnlockLogic.UnlockLevel(0, 12f, GameLevelType.eLevelMan);
		FinishLevel(level, time);
		Assert.Equal(0f, padlock.position.z);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), nextLabel.color);

		Driver.Press("Fire1");
		Assert.Equal("PostGame", Application.loadedLevelName);
		Assert.Equal(level, LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelMan));
	}

	[Fact]
	public void RetryReplaysTheSameLevel()
	{
		TestGame.Fresh();
		FinishLevel(2, 30f);
		Driver.SetAxis("Horizontal", -1f);
		Driver.Step();
		Driver.SetAxis("Horizontal", 0f);
		Driver.Press("Fire1");
		Assert.Equal("L02", Application.loadedLevelName);
		Assert.Equal(2, LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelMan));
		Assert.True(PreviewLabs.PlayerPrefs.HasKey("Level2"));
	}
}
