/*
 * Runs a single-player level through a stepped driver. StartLevel resets the game, sets the music
 * volume and the current level, registers BuildLevel as the scene's builder and loads the scene.
 * Every later load of that scene, reloads included, therefore rebuilds the objects and reassigns
 * the static fields. Tests feed input through Driver and physics messages through Touch, step
 * frames, and check LevelLogic's states, the timer, sounds, music, Time.timeScale and the scenes
 * loaded.
 */
using UnityEngine;
using Xunit;
using static TestGame;

// Level flow: a single-player level as its scene holds it (LevelLogic and its texts and fade plane,
// the HUD tokens, the GameTimer, a GameCharacter, two pickups, the sound effects, the music and the pause
// menu with its buttons); the intro, the pickups collected through the trigger the physics engine would send,
// completion and the post-game load, death and reload, pause, resume, quit and restart.
public class LevelFlowTests
{
	const string LevelScene = "Level1";
	const int IntroFrames = 480; // 4s + 4s * IntroExtraDelay, at MenuTime's 1/60 s per frame

	/// <summary>
	/// These fields are shared by the helpers and tests, and BuildLevel reassigns them on each
	/// load, so after a reload they name the new scene's objects; a test that needs the old
	/// LevelLogic keeps its own reference.
	/// </summary>
	static LevelLogic logic;
	static GameCharacter player;
	static PickUp[] pickups;
	static SoundEffects sounds;
	static MusicSource music;
	static GameTimer gameTimer;
	static GameObject pauseBG;
	/// <summary>
	/// The two token materials; tests compare each token's sharedMaterial to them by reference.
	/// </summary>
	static Material uncollected, collected;

	static void BuildLevel(GameLevelType type)
	{
		player = Make<GameCharacter>("Player");
		player.gameObject.AddComponent<CapsuleCollider>();

		sounds = Sounds();

		music = Music(0.8f);

		gameTimer = Make<TextMesh>("Timer").gameObject.AddComponent<GameTimer>();

		logic = Logic(type);
		logic.DieText = Make<TextMesh>("DieText").gameObject;
		// Hidden at build so the completion test can see LevelLogic show it.
		logic.EndText.SetActive(false);
		uncollected = new Material(Shader.Find("Token")) { name = "Empty" };
		collected = new Material(Shader.Find("Token")) { name = "Full" };
		logic.Tokens = new HUDToken[2];
		pickups = new PickUp[2];
		// Token i and pickup i are made in pairs; with two pickups, collecting both ends the
		// level.
		for (int i = 0; i < 2; i++)
		{
			logic.Tokens[i] = Make<MeshRenderer>("Token" + i).gameObject.AddComponent<HUDToken>();
			logic.Tokens[i].unCollectMat = uncollected;
			logic.Tokens[i].collectMat = collected;
			pickups[i] = Make<SphereCollider>("Diamond" + i).gameObject.AddComponent<PickUp>();
		}

		// The pause menu: its background holds the highlight (the menu selecter) and three buttons, top to bottom.
		PauseMenu pause = Make<PauseMenu>();
		pauseBG = new GameObject("MenuBG");
		pause.MenuBG = pauseBG.transform;
		MenuSelecter selecter = Make<MenuSelecter>("MenuSelecter", Vector3.zero, pauseBG.transform);
		// PressPauseButton counts downs from the top, so index 0 is Resume, 1 is Restart and 2 is
		// Quit.
		selecter._Buttons = new BaseButton[] { Button<ResumeButton>(1f), Button<RestartButton>(0f), Button<QuitButton>(-1f) };
		pauseBG.SetActive(false);
	}

	static BaseButton Button<T>(float y) where T : BaseButton
	{
		return Make<T>(typeof(T).Name, new Vector3(0f, y, 0f), pauseBG.transform);
	}

	// Loads level 0 as the level select would, and plays its first frame.
	static void StartLevel(GameLevelType type = GameLevelType.eLevelMan, float musicVol = 1f)
	{
		Fresh();
		// Set before the load so the music takes it at start: 0.5 gives 0.5 × 0.8 = 0.4 in the
		// music test.
		GameOptions.MusicVol = musicVol;
		LevelUnlockLogic.SetCurrentLevel(0, type);
		Driver.SetScene(LevelScene, () => BuildLevel(type));
		Application.LoadLevel(LevelScene);
		Driver.Step(2);
	}

	static void SkipIntro() { Driver.Press("Fire1"); }

	static void Touch(PickUp pickup, Component other) { Driver.Send(pickup.gameObject, "OnTriggerEnter", other.GetComponent<Collider>()); }

	/// <summary>
	/// Alpha of the fade plane's colour; halfway through the death fade it reads 0.5.
	/// </summary>
	static float FadeAlpha() { return logic.FadePlane.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_LightColour0").a; }

	// Opens the pause menu, moves the highlight down `downs` buttons and presses Fire1 on it.
	static void PressPauseButton(int downs)
	{
		Driver.Press("Menu");
		// One frame lets the menu open before the highlight moves.
		Driver.Step();
		for (int i = 0; i < downs; i++)
		{
			// Each push releases the axis for a frame, so it counts as a new push rather than a
			// held one.
			Driver.SetAxis("Vertical", -1f); Driver.Step();
			Driver.SetAxis("Vertical", 0f); Driver.Step();
		}
		Driver.Press("Fire1");
	}

	[Fact]
	public void TheIntroLocksInputUntilItEndsByItselfAfterEightSeconds()
	{
		StartLevel();
		Assert.True(logic.IsInputLocked());
		Assert.True(logic.StartText.activeSelf);
		Assert.True(logic.FadePlane.activeSelf);
		Assert.True(logic.StartText.transform.localScale.x < 0.1f);
		Assert.Equal("Time: 0", gameTimer.GetComponent<TextMesh>().text);

		// StartLevel's two frames plus IntroFrames - 2 reach frame 480 with the intro still on;
		// the next frame ends it and unlocks input.
		Driver.Step(IntroFrames - 2);
		Assert.True(logic.IsIntroActive());
		Assert.Equal(0f, logic.StartText.transform.localScale.x);
		Assert.Equal(0f, gameTimer.timer);
		Driver.Step();
		Assert.False(logic.IsInputLocked());
		Assert.False(logic.StartText.activeSelf);
		Assert.False(logic.FadePlane.activeSelf);
		// 61 frames at 1/60 s is just over a second, so the timer, held at 0 through the intro,
		// reads 1.
		Driver.Step(61);
		Assert.Equal(1f, gameTimer.timer, 1);
		Assert.Equal("Time: 1", gameTimer.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void Fire1SkipsTheIntro()
	{
		StartLevel();
		SkipIntro();
		Assert.False(logic.IsInputLocked());
		Assert.True(logic.IsIntroSkipped());
	}

	[Theory]
	[InlineData(GameLevelType.eLevelMan, "PostGame")]
	[InlineData(GameLevelType.eLevelLegs, "PostGameLegs")]
	[InlineData(GameLevelType.eLevelRocket, "PostGameThrust")]
	public void CollectingEveryPickupRecordsTheTimeAndLoadsThePostGame(GameLevelType type, string postGame)
	{
		StartLevel(type);
		SkipIntro();
		// 120 frames give two seconds of play, hence a recorded time between 2 and 2.1.
		Driver.Step(120);

		Touch(pickups[0], player);
		Assert.True(pickups[0].collected);
		Assert.False(pickups[0].gameObject.activeSelf);
		Assert.True(sounds.CollectSound.isPlaying);
		// The token's material changes on the next frame, not on the touch.
		Driver.Step();
		Assert.Same(collected, logic.Tokens[0].GetComponent<MeshRenderer>().sharedMaterial);
		Assert.Same(uncollected, logic.Tokens[1].GetComponent<MeshRenderer>().sharedMaterial);
		Assert.False(logic.IsLevelEnd());

		Touch(pickups[1], player);
		Driver.Step();
		Assert.True(logic.IsLevelEnd());
		Assert.True(sounds.EndFanfairSound.isPlaying);
		float time = gameTimer.timer;
		Assert.InRange(time, 2f, 2.1f);
		// The finish time is stored as the last time and, in this fresh state, as the best.
		Assert.Equal(time, LevelUnlockLogic.lastLevelTime);
		Assert.Equal(time, LevelUnlockLogic.GetBestLevelTime(0, type));

		Driver.Step();
		// One frame after the end the game is frozen; the timer stays put while the end fades the
		// music.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(logic.EndText.activeSelf);
		Driver.Step(200);
		Assert.Equal(time, gameTimer.timer);
		Assert.True(music.music.volume < 0.1f);
		Assert.Equal(LevelScene, Application.loadedLevelName);
		// Within ten more frames the type's post-game scene loads and the time scale is back to 1.
		Driver.Step(10);
		Assert.Equal(postGame, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void OnlyTheLivingPlayerOrAnIgnoreRaycastObjectCollects()
	{
		StartLevel();
		SkipIntro();
		// A plain collider on the default layer does not collect; the same collider on Ignore
		// Raycast does.
		BoxCollider rock = Make<BoxCollider>("Rock");
		Touch(pickups[0], rock);
		Assert.False(pickups[0].collected);

		rock.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		Touch(pickups[0], rock);
		Assert.True(pickups[0].collected);

		// Once the player is killed, its touch no longer collects.
		player.Kill();
		Touch(pickups[1], player);
		Assert.False(pickups[1].collected);
	}

	[Fact]
	public void ADeadPlayerFadesOutAndTheLevelReloads()
	{
		StartLevel();
		SkipIntro();
		player.Kill();
		// 60 frames into the fade: alpha 0.5 and the music at 0.4, half of its 0.8.
		Driver.Step(60);
		Assert.True(logic.FadePlane.activeSelf);
		Assert.Equal(0.5f, FadeAlpha(), 2);
		Assert.Equal(0.4f, music.music.volume, 2);
		Assert.True(logic.IsInputLocked());

		// Kept because the reload replaces logic; a destroyed Unity object compares false.
		LevelLogic dying = logic;
		Driver.Step(61);
		Assert.False(dying);
		// LoadedScenes records each load: the first start, then the reload.
		Assert.Equal(new[] { LevelScene, LevelScene }, Driver.LoadedScenes);
		Driver.Step();
		Assert.True(logic.IsIntroActive());
		Assert.True(player.alive);
	}

	[Fact]
	public void AClickSkipsTheDeathFade()
	{
		StartLevel();
		SkipIntro();
		player.Kill();
		Driver.Step(10);
		Assert.Single(Driver.LoadedScenes);
		Driver.SetMouseButton(0, true);
		Driver.Step();
		Assert.Equal(new[] { LevelScene, LevelScene }, Driver.LoadedScenes);
	}

	[Fact]
	public void MenuPausesAndResumesPlayButNotTheIntro()
	{
		StartLevel();
		sounds.ThrustSound = null; // a level without the rocket's thrust
		Driver.Step();
		Assert.False(logic.CanPause());
		SkipIntro();
		// Starts the collect sound so that pause and resume can be seen on it.
		Touch(pickups[0], player);
		Driver.Step(30);

		Driver.Press("Menu");
		Assert.True(logic.IsPaused());
		Assert.True(pauseBG.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		float played = gameTimer.timer;
		// Over 30 paused frames the timer stays fixed, and the music and collect sound are
		// stopped.
		Driver.Step(30);
		Assert.Equal(played, gameTimer.timer);
		Assert.False(music.music.isPlaying);
		Assert.False(sounds.CollectSound.isPlaying);

		Driver.Press("Menu");
		Assert.False(logic.IsPaused());
		Assert.False(pauseBG.activeSelf);
		Driver.Step();
		Assert.True(music.music.isPlaying);
		Assert.True(sounds.CollectSound.isPlaying);
		Assert.True(gameTimer.timer > played);
	}

	[Fact]
	public void ResumeButtonClosesThePauseMenu()
	{
		StartLevel();
		SkipIntro();
		PressPauseButton(0);
		Assert.False(logic.IsPaused());
		Assert.False(pauseBG.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void QuitButtonFadesBackToTheLevelSelectWithoutRecordingATime()
	{
		StartLevel(GameLevelType.eLevelLegs);
		SkipIntro();
		PressPauseButton(2);
		Assert.False(logic.IsLevelEnd());
		// After 210 frames of fade the end text stays hidden, as quitting is not a completion.
		Driver.Step(210);
		Assert.False(logic.EndText.activeSelf);
		Driver.Step();
		Assert.Equal("alienlevelsel", Application.loadedLevelName);
		Assert.Equal(9999f, LevelUnlockLogic.GetBestLevelTime(0, GameLevelType.eLevelLegs));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RestartButtonReloadsTheLevelUnpaused()
	{
		StartLevel();
		SkipIntro();
		Touch(pickups[0], player);
		PressPauseButton(1);
		// Restart loads the scene on the press itself, before any step.
		Assert.Equal(new[] { LevelScene, LevelScene }, Driver.LoadedScenes);
		Driver.Step();
		Assert.Equal(1f, Time.timeScale);
		// The pickups field now holds the rebuilt pickup, so it is uncollected.
		Assert.False(pickups[0].collected);
		Assert.True(logic.IsIntroActive());
	}

	[Fact]
	public void MusicFollowsTheMusicVolumeAndCanWaitOutTheIntro()
	{
		StartLevel(GameLevelType.eLevelMan, 0.5f);
		Assert.Equal(0.4f, music.music.volume, 3);
		// With realTimeVolumeUpdate the volume follows a later change: 0.25 × 0.8 = 0.2 after one
		// frame.
		music.realTimeVolumeUpdate = true;
		// PauseOnInto holds the music through the intro; skipping the intro starts play.
		music.PauseOnInto = true;
		GameOptions.MusicVol = 0.25f;
		Driver.Step();
		Assert.Equal(0.2f, music.music.volume, 3);
		Assert.False(music.music.isPlaying);
		SkipIntro();
		Driver.Step();
		Assert.True(music.music.isPlaying);
	}
}
