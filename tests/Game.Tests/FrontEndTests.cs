/*
 * Builds front-end scenes from bare GameObjects in code and checks their behaviour through the
 * TestGame Driver, which steps frames, sets axes, keys and buttons, and records loaded scenes and
 * quit requests. The helpers at the top make buttons, a MenuSelecter over them, menu sounds and a
 * fade plane. BuildLevelSelect wires a whole level-select screen whose parts the tests read back
 * through LevelSelectScene. Each test begins with Fresh(), and the badge test hands the old
 * DataPath to Fresh so saved data outlives a simulated restart. Frame counts in the tests work out
 * at 60 steps a second, as the SceneLoader and credits timings show.
 */
using System;
using UnityEngine;
using Xunit;
using static TestGame;

// The front end: menus driven by MenuSelecter, the level select of each mode,
// the faded screen loads, the credits, new-mode badges, the hidden cheat and localised labels.
public class FrontEndTests
{
	// A menu button placed as the scene places it, at scale (2, 1, 1).
	internal static T Button<T>(float x, float y) where T : BaseButton
	{
		// The object takes the button type's name. Position matters because the selecter moves
		// between buttons by where they lie: in the menu test, DPadX right from (0,0) reaches the
		// quit button at (3,0).
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = new Vector3(x, y, 0f);
		go.transform.localScale = new Vector3(2f, 1f, 1f);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The order of the buttons sets their indices. GetCurrentButtonIndex returns 0 for the first,
	/// and the first is selected after one step.
	/// </summary>
	internal static MenuSelecter Menu(params BaseButton[] buttons)
	{
		MenuSelecter menu = Make<MenuSelecter>();
		menu._Buttons = buttons;
		return menu;
	}

	/// <summary>
	/// Both sources are read back through isPlaying: Navigate after a move, Select after Fire1.
	/// </summary>
	internal static MenuSoundEffects MenuSounds()
	{
		MenuSoundEffects s = Make<MenuSoundEffects>();
		s.Navigate = new GameObject("Nav").AddComponent<AudioSource>();
		s.Select = new GameObject("Select").AddComponent<AudioSource>();
		return s;
	}

	/// <summary>
	/// Fades are read from the plane's shared material, so it needs a MeshRenderer with a material
	/// before AutoFadePlane is added.
	/// </summary>
	internal static AutoFadePlane FadePlane()
	{
		GameObject go = new GameObject("FadePlane");
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Lit"));
		return go.AddComponent<AutoFadePlane>();
	}

	/// <summary>
	/// Alpha of the "_LightColour0" colour: 0 when the plane is clear, near 0.5 halfway through a
	/// fade.
	/// </summary>
	internal static float Alpha(AutoFadePlane plane)
	{
		return plane.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_LightColour0").a;
	}

	// ---- Menus ----

	[Fact]
	public void TheSelecterMovesAndPulsesTheHighlightAndFire1PressesIt()
	{
		Fresh();
		MenuSoundEffects sounds = MenuSounds();
		MenuScreenLoader play = Button<MenuScreenLoader>(0f, 1f);
		OptionsButton options = Button<OptionsButton>(0f, 0f);
		QuitAppButton quit = Button<QuitAppButton>(3f, 0f);
		MenuSelecter menu = Menu(play, options, quit);
		// One info object per button, in button order; SelectionInfo shows only the one matching
		// the current index.
		GameObject[] info = { new GameObject("PlayInfo"), new GameObject("OptionsInfo"), new GameObject("QuitInfo") };
		SelectionInfo selection = Make<SelectionInfo>();
		selection._Selector = menu;
		selection.InfoObjects = info;
		// One step lets the selecter pick its first button and SelectionInfo show its info.
		Driver.Step();
		Assert.True(play.Selected);
		Assert.True(info[0].activeSelf);

		// Up from the top button finds nothing: the selection stays, silently.
		Push("Vertical", 1f);
		Assert.Equal(0, menu.GetCurrentButtonIndex());
		Assert.False(sounds.Navigate.isPlaying);

		// A held stick moves one button only.
		Driver.SetAxis("Vertical", -1f);
		Driver.Step(5);
		Driver.SetAxis("Vertical", 0f);
		Driver.Step();
		Assert.Equal(1, menu.GetCurrentButtonIndex());
		Assert.True(options.Selected && !play.Selected);
		Assert.True(sounds.Navigate.isPlaying);
		Assert.False(info[0].activeSelf);
		Assert.True(info[1].activeSelf);
		// The deselected button returns to exactly its placed scale. The selected one pulses above
		// its OriginalScale: the ratio must lie in 1.0 to 1.2 and not equal 1.
		Assert.Equal(new Vector3(2f, 1f, 1f), play.transform.localScale);
		float s = options.transform.localScale.x / options.OriginalScale.x;
		Assert.InRange(s, 1.0f, 1.2f);
		Assert.NotEqual(1.0f, s);

		Push("DPadX", 1f);
		Assert.True(quit.Selected);
		Push("DPadX", -1f);
		Assert.True(options.Selected);

		// There is no ScreenLoader here, so OptionsScreen loads within the press.
		Driver.Press("Fire1");
		Assert.True(sounds.Select.isPlaying);
		Assert.Equal("OptionsScreen", Application.loadedLevelName);
	}

	/// <summary>
	/// Builds a one-button menu in a fresh world and lets setUp fill the button's fields before the
	/// menu exists and before the first step. It then presses Fire1 and returns the name of
	/// whatever scene is loaded.
	/// </summary>
	static string PressAlone<T>(System.Action<T> setUp = null) where T : BaseButton
	{
		Fresh();
		T button = Button<T>(0f, 0f);
		if (setUp != null) setUp(button);
		Menu(button);
		Driver.Step();
		Driver.Press("Fire1");
		return Application.loadedLevelName;
	}

	[Fact]
	public void EachMenuButtonDoesItsAction()
	{
		Assert.Equal("FrontEnd", PressAlone<FrontEndButton>());
		Assert.Equal("Credits", PressAlone<InfoButtonLink>(b => b.PrevScreen = "Credits"));
		// Without a ScreenLoader in the scene the screen loads at once.
		Assert.Equal("LevelSelect", PressAlone<MenuScreenLoader>(b => b.MenuScreenName = "LevelSelect"));

		// MainMenuButton also stores GameOptions.MusicVol under the "Music" pref before going to
		// Init, which the next line reads back.
		Assert.Equal("Init", PressAlone<MainMenuButton>(b => GameOptions.MusicVol = 0.25f));
		Assert.Equal(0.25f, PreviewLabs.PlayerPrefs.GetFloat("Music"));

		PressAlone<QuitAppButton>();
		Assert.True(Driver.QuitRequested);
	}

	[Fact]
	public void BackKeysWorkWithoutTheButtonSelected()
	{
		// No MenuSelecter is made here: the back buttons answer Escape and Fire3 on their own.
		Fresh();
		Button<InfoButtonLink>(0f, 0f);
		// Holding Escape loads nothing yet; the load comes on the step after it is released. With
		// PrevScreen unset, the link goes to Init.
		Driver.SetKey(KeyCode.Escape, true);
		Driver.Step();
		Assert.Empty(Driver.LoadedScenes);
		Driver.SetKey(KeyCode.Escape, false);
		Driver.Step();
		Assert.Equal("Init", Application.loadedLevelName);

		Button<InfoButtonLink>(0f, 0f).PrevScreen = "Options";
		Driver.Press("Fire3");
		Assert.Equal("Options", Application.loadedLevelName);

		// QuitAppButton answers the same release of Escape by asking to quit.
		Button<QuitAppButton>(0f, 0f);
		Driver.SetKey(KeyCode.Escape, true);
		Driver.Step();
		Driver.SetKey(KeyCode.Escape, false);
		Driver.Step();
		Assert.True(Driver.QuitRequested);
	}

	// ---- Level select ----

	class LevelSelectScene
	{
		/// <summary>
		/// Handles to the parts of one level-select screen that the tests drive or read back.
		/// </summary>
		public FrontEndLogic logic;
		public LevelSelecter selecter;
		public LevelLock padLock;
		public AutoFadePlane plane;
		public TextMesh diamonds, required, goldTime;
		public RequireTimeDisplay times;
		public Texture2D[] pictures;
		public MeshRenderer picture;
	}

	/// <summary>
	/// Adds a TextMesh and then the displayer T on the same object, returning the TextMesh so a
	/// test can read what T writes into it.
	/// </summary>
	static TextMesh Text<T>() where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		TextMesh text = go.AddComponent<TextMesh>();
		go.AddComponent<T>();
		return text;
	}

	static LevelSelectScene BuildLevelSelect(GameLevelType type, int count)
	{
		var scene = new LevelSelectScene();
		MenuSounds();
		scene.plane = FadePlane();
		// With a ScreenLoader present, a chosen level fades the plane before loading instead of
		// loading at once.
		Make<ScreenLoader>();
		scene.logic = Make<FrontEndLogic>();
		scene.logic._type = type;
		scene.logic.DiamondA = new GameObject("Bronze");
		scene.logic.DiamondB = new GameObject("Silver");
		scene.logic.DiamondC = new GameObject("Gold");
		scene.padLock = Make<LevelLock>();

		GameObject go = new GameObject("LevelName");
		go.AddComponent<TextMesh>();
		scene.selecter = go.AddComponent<LevelSelecter>();
		scene.selecter._type = type;
		scene.selecter.logic = scene.logic;
		// levels stays all null, yet the names the tests expect still appear. levelFiles[i] is
		// "Level" + i, so starting level 1 loads "Level1".
		scene.selecter.levels = new string[count];
		scene.selecter.levelFiles = new string[count];
		for (int i = 0; i < count; i++) scene.selecter.levelFiles[i] = "Level" + i;
		LevelChangeButton next = Button<LevelChangeButton>(2f, 0f);
		next.levelSelect = scene.selecter;
		LevelChangeButton prev = Button<LevelChangeButton>(-2f, 0f);
		prev.levelSelect = scene.selecter;
		// type 1 marks the previous-level button; the next button keeps the default type.
		prev.type = 1;

		scene.diamonds = Text<DiamondDisplayer>();
		scene.diamonds.GetComponent<DiamondDisplayer>()._type = type;
		scene.required = Text<RequiredDiamondDisplayer>();
		scene.required.GetComponent<RequiredDiamondDisplayer>()._type = type;
		scene.goldTime = Text<RequireTimeValueDisplay>();
		scene.goldTime.GetComponent<RequireTimeValueDisplay>()._levelType = type;
		scene.times = Make<RequireTimeDisplay>();
		scene.times.levelType = type;
		// A known start point, so a test can see the time display moved away on a locked level and
		// put back on an open one.
		scene.times.transform.position = new Vector3(1f, 2f, 0f);
		scene.pictures = new Texture2D[System.Math.Max(count, 8)]; // golf has 8 courses whatever the inspector holds
		for (int i = 0; i < scene.pictures.Length; i++) scene.pictures[i] = new Texture2D(4, 4);
		LevelBGDisplay bg = Make<LevelBGDisplay>();
		bg.LevelTextures = scene.pictures;
		scene.picture = bg.gameObject.AddComponent<MeshRenderer>();
		scene.picture.sharedMaterial = new Material(Shader.Find("Picture"));
		return scene;
	}

	[Fact]
	public void LevelSelectStepsShowsLocksAndMedalsAndFadesIntoAnUnlockedLevel()
	{
		Fresh();
		LevelUnlockLogic.UnlockLevel(0, 42.5f, GameLevelType.eLevelMan); // 3 diamonds: level 1 opens, level 2 needs 4
		LevelSelectScene scene = BuildLevelSelect(GameLevelType.eLevelMan, 29);
		TextMesh name = scene.selecter.GetComponent<TextMesh>();
		Driver.Step();
		Assert.Equal("Tutorial", name.text);
		Assert.False(scene.padLock.gameObject.activeSelf);
		Assert.True(scene.logic.DiamondA.activeSelf && scene.logic.DiamondB.activeSelf && scene.logic.DiamondC.activeSelf);
		// The stored 42.5 s run on the tutorial counts as 3 diamonds.
		Assert.Equal("3 x", scene.diamonds.text);
		Assert.Equal("--", scene.goldTime.text);
		Assert.Same(scene.pictures[0], scene.picture.sharedMaterial.mainTexture);

		Push("Horizontal", 1f);
		Assert.Equal("First Moon", name.text);
		Assert.False(scene.logic.DiamondC.activeSelf);
		// Level 1's gold time reads "25", while the tutorial shows "--".
		Assert.Equal("25", scene.goldTime.text);
		Assert.Equal("", scene.required.text);

		Push("DPadX", 1f);
		Assert.Equal("Desert Island", name.text);
		// Level 2 is locked: the padlock shows, the required text asks for 4 stars, and the time
		// display moves to z 1000.
		Assert.True(scene.padLock.gameObject.activeSelf);
		Assert.Equal("Win 4 Stars", scene.required.text);
		Assert.Equal(1000f, scene.times.transform.position.z);
		Assert.Same(scene.pictures[2], scene.picture.sharedMaterial.mainTexture);
		// A locked level does not start.
		Driver.Press("Fire1");
		// Ninety frames after Fire1, longer than the whole fade into an open level, still nothing
		// has loaded.
		Driver.Step(90);
		Assert.Empty(Driver.LoadedScenes);

		Push("Horizontal", -1f);
		Assert.Equal(new Vector3(1f, 2f, 0f), scene.times.transform.position);
		// Level 1 is open. At 30 frames the plane is near half opaque and nothing has loaded. By
		// 70 frames Level1 has loaded and the current level is stored as 1.
		Driver.Press("Fire1");
		Driver.Step(30);
		Assert.InRange(Alpha(scene.plane), 0.4f, 0.6f);
		Assert.Empty(Driver.LoadedScenes);
		Driver.Step(40);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(1, LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelMan));
	}

	[Fact]
	public void EachModeNamesItsLevelsAndWrapsFromFirstToLast()
	{
		(GameLevelType type, int count, string first, string last)[] modes = {
			(GameLevelType.eLevelMan, 29, "Tutorial", "The Finale"),
			(GameLevelType.eLevelLegs, 22, "Tutorial", "Finale"),
			(GameLevelType.eLevelRocket, 22, "Tutorial", "Finale"),
			(GameLevelType.eLevelGolf, 1, "Course 1", "Course 8"),
			(GameLevelType.eBalloonPop, 3, "Ring", "Square"),
			(GameLevelType.eLevelDodgeBall, 3, "Arena 1", "Arena 3"),
			(GameLevelType.eRocketRace, 4, "Track 1", "Track 4"),
			(GameLevelType.eSpaceBall, 3, "1 on 1", "2 on 2"),
			(GameLevelType.eVolleyBall, 2, "1 on 1", "2 on 2") };
		// Each mode runs in a fresh world: left from the first name wraps to the last, and right
		// wraps back. Golf gets a count of 1 yet names eight courses, which is why
		// BuildLevelSelect makes at least 8 pictures.
		foreach (var mode in modes)
		{
			Fresh();
			LevelSelectScene scene = BuildLevelSelect(mode.type, mode.count);
			TextMesh name = scene.selecter.GetComponent<TextMesh>();
			Driver.Step();
			Assert.Equal(mode.first, name.text);
			Push("Horizontal", -1f);
			Assert.Equal(mode.last, name.text);
			Push("Horizontal", 1f);
			Assert.Equal(mode.first, name.text);
		}
	}

	[Fact]
	public void AfterAGameTheMedalsAreJudgedOnTheLastTimeOnce()
	{
		Fresh();
		LevelUnlockLogic.SetCurrentLevel(1, GameLevelType.eLevelMan);
		LevelUnlockLogic.UnlockLevel(1, 40f, GameLevelType.eLevelMan); // stored: silver (under 50), not gold (25)
		LevelUnlockLogic.lastLevelTime = 20f; // this run: gold
		FrontEndLogic logic = Make<FrontEndLogic>();
		logic.PostGame = true;
		logic.DiamondA = new GameObject("Bronze");
		logic.DiamondB = new GameObject("Silver");
		logic.DiamondC = new GameObject("Gold");
		Driver.Step();
		// With the last run at 20, the gold shows even though the stored best earns only silver.
		Assert.True(logic.DiamondC.activeSelf);

		// Changing lastLevelTime after the first judgement leaves gold showing: later frames do
		// not judge the medals again.
		LevelUnlockLogic.lastLevelTime = 60f;
		Driver.Step();
		Assert.True(logic.DiamondC.activeSelf);
	}

	// ---- Transitions ----

	[Fact]
	public void ScreenLoaderFadesThePlaneInAndTheMusicOutThenLoads()
	{
		Fresh();
		AutoFadePlane plane = FadePlane();
		MusicSource music = Music(0.8f);
		Make<ScreenLoader>();
		MenuScreenLoader play = Button<MenuScreenLoader>(0f, 0f);
		play.MenuScreenName = "LevelSelect";
		Menu(play);
		// On load the plane fades out over about a second. It is near 0.5 at 30 frames and fully
		// clear and disabled at 61, yet its object stays active.
		Driver.Step(30);
		Assert.InRange(Alpha(plane), 0.45f, 0.55f);
		Driver.Step(31);
		Assert.Equal(0f, Alpha(plane));
		Assert.False(plane.enabled);
		Assert.True(plane.gameObject.activeSelf);

		// Fire1 fades the plane back in and the music down. At 29 frames the alpha is near 0.5 and
		// the volume near 0.4, half of 0.8; the scene loads by 62 frames.
		Driver.Press("Fire1");
		Driver.Step(29);
		Assert.InRange(Alpha(plane), 0.45f, 0.55f);
		Assert.InRange(music.music.volume, 0.36f, 0.44f);
		Assert.Empty(Driver.LoadedScenes);
		Driver.Step(33);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void TimedAndDelayedLoadersWaitThenLoad()
	{
		Fresh();
		AutoFadePlane plane = FadePlane();
		TimedScreenLoader splash = Make<TimedScreenLoader>();
		splash.NextScreen = "Init";
		// The splash stays clear for about two seconds: alpha is still 0 at 119 frames. The plane
		// is fading in by 169 frames, and Init has loaded by 184.
		Driver.Step(119);
		Assert.Equal(0f, Alpha(plane));
		Driver.Step(50);
		Assert.True(plane.gameObject.activeInHierarchy);
		Assert.InRange(Alpha(plane), 0.75f, 0.9f);
		Assert.Empty(Driver.LoadedScenes);
		Driver.Step(15);
		Assert.Equal("Init", Application.loadedLevelName);

		SceneLoader loader = Make<SceneLoader>();
		loader.sceneName = "FrontEnd";
		// A delay of 0.5 at 60 steps a second is 30 frames: not loaded at 29, loaded by 31.
		loader.delay = 0.5f;
		Driver.Step(29);
		Assert.Equal("Init", Application.loadedLevelName);
		Driver.Step(2);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	[Fact]
	public void LateMenuFadeHoldsTheBlendThenRaisesIt()
	{
		Fresh();
		GameObject cam = new GameObject("Camera");
		CustomEffect3 effect = cam.AddComponent<CustomEffect3>();
		cam.AddComponent<LateMenuFade>();
		// The blend holds at 0 for about half a second, is near 0.5 by 60 frames and reaches 1 by
		// 120.
		Driver.Step(29);
		Assert.Equal(0f, effect.BlendFactor);
		Driver.Step(31);
		Assert.InRange(effect.BlendFactor, 0.45f, 0.55f);
		Driver.Step(60);
		Assert.Equal(1f, effect.BlendFactor);
	}

	// ---- Credits, badges, cheat, labels ----

	[Fact]
	public void CreditsScrollUpThenReturnToInit()
	{
		Fresh();
		TextMesh text = Text<CreditScroller>();
		Driver.Step();
		Assert.Contains("Design, Art and Music", text.text);
		Driver.Step(600);
		Assert.InRange(text.transform.position.y, 1.9f, 2.1f); // 10 s at 0.7 from -5
		// At 54 seconds nothing has loaded; by 55 seconds Init has.
		Driver.Step(60 * 44);
		Assert.Empty(Driver.LoadedScenes);
		Driver.Step(60);
		Assert.Equal("Init", Application.loadedLevelName);
	}

	/// <summary>
	/// Makes a mode's new badge, or with marker set the marker placed on that mode's select screen;
	/// the object's name only labels it.
	/// </summary>
	static ShowIfNew Badge(ShowIfNew.eMenuGameMode mode, bool marker)
	{
		GameObject go = new GameObject(mode + (marker ? " marker" : " badge"));
		go.SetActive(false); // fields set before Awake, as the scene holds them
		ShowIfNew s = go.AddComponent<ShowIfNew>();
		s._mode = mode;
		s.Marker = marker;
		go.SetActive(true);
		return s;
	}

	[Fact]
	public void TryingAModeHidesItsBadgeAndTheSaveKeepsIt()
	{
		Fresh();
		string data = Driver.DataPath;
		Make<Initialise>();
		ShowIfNew golf = Badge(ShowIfNew.eMenuGameMode.MoonGolf, false);
		ShowIfNew dodge = Badge(ShowIfNew.eMenuGameMode.GravDodge, false);
		Driver.Step(10);
		Assert.True(golf.gameObject.activeSelf);
		Assert.NotEqual(Quaternion.identity, golf.transform.rotation); // the new badge wobbles

		// The golf select screen: its marker and level select (which saves).
		Badge(ShowIfNew.eMenuGameMode.MoonGolf, true);
		BuildLevelSelect(GameLevelType.eLevelGolf, 1);
		Driver.Step();

		// Fresh(data) keeps the old DataPath, so the new world reads what the first one saved.
		// Golf's badge stays hidden, while dodgeball's, never tried, still shows.
		Fresh(data);
		Make<Initialise>();
		golf = Badge(ShowIfNew.eMenuGameMode.MoonGolf, false);
		dodge = Badge(ShowIfNew.eMenuGameMode.GravDodge, false);
		Driver.Step();
		Assert.False(golf.gameObject.activeSelf);
		Assert.True(dodge.gameObject.activeSelf);
	}

	/// <summary>
	/// One Horizontal push per character: 'L' pushes left and any other character pushes right.
	/// </summary>
	static void Flicks(string sequence)
	{
		foreach (char c in sequence) Push("Horizontal", c == 'L' ? -1f : 1f);
	}

	[Fact]
	public void TheStickSequenceEndingLeftUnlocksEverything()
	{
		Fresh();
		Make<DebugOptions>();
		Driver.Step();
		// The unlock sequence is LRLLRRLLLRR followed by L. Eleven flicks leave level 28 of
		// eLevelMan locked. The twelfth unlocks it and level 21 of eLevelRocket, the last indices
		// of 29 and 22 levels.
		Flicks("LRLLRRLLLRR");
		Assert.False(LevelUnlockLogic.IsLevelUnlocked(28, GameLevelType.eLevelMan));
		Flicks("L");
		Driver.Step();
		Assert.True(DebugOptions.CheatModeActive);
		Assert.True(LevelUnlockLogic.IsLevelUnlocked(28, GameLevelType.eLevelMan));
		Assert.True(LevelUnlockLogic.IsLevelUnlocked(21, GameLevelType.eLevelRocket));
	}

	[Fact]
	public void AWrongFlickRestartsTheSequenceAndEndingRightWipesTheSaveAndQuits()
	{
		Fresh();
		LevelUnlockLogic.UnlockLevel(0, 42.5f, GameLevelType.eLevelLegs);
		// Mode 3 is marked as tried so the wipe can be seen clearing it.
		ShowIfNew.GameModeTried[3] = true;
		Make<DebugOptions>();
		Driver.Step();
		Flicks("LRLLRRLR"); // the 8th flick should be L: back to the start,
		Flicks("LLRRR");    // so finishing from there does nothing
		Assert.False(Driver.QuitRequested);

		// The same eleven flicks ending in R instead wipe the save: best times go back to 9999 in
		// memory and in the "LevelLegs0" pref, the tried flag clears and a quit is requested.
		// Cheat mode stays off.
		Flicks("LRLLRRLLLRRR");
		Assert.True(Driver.QuitRequested);
		Assert.False(DebugOptions.CheatModeActive);
		Assert.Equal(9999f, LevelUnlockLogic.GetBestLevelTime(0, GameLevelType.eLevelLegs));
		Assert.False(ShowIfNew.GameModeTried[3]);
		Assert.Equal(9999f, PreviewLabs.PlayerPrefs.GetFloat("LevelLegs0"));
	}

	[Fact]
	public void ALabelShowsItsKeysTextAndShrinksItsChildToFit()
	{
		Fresh();
		GameObject child = new GameObject("Box");
		child.transform.localScale = new Vector3(2f, 1f, 1f);
		LocScaleSystem box = child.AddComponent<LocScaleSystem>();
		// ReferenceLength 10 against the 21 characters of "Absurd Squashy Things": the child's x
		// scale goes from 2 to 2 × 10 / 21, about 0.952.
		box.ReferenceLength = 10;
		TextMesh text = new GameObject("Label").AddComponent<TextMesh>();
		SetLocText label = text.gameObject.AddComponent<SetLocText>();
		label._TextString = LocalisationManager.KeyIndexes.LEVELNAME_PM_Absurd_squashy_things;
		label.childToScale = box;
		// The short label has no child to scale and only gets its text.
		SetLocText shortLabel = new GameObject("Short").AddComponent<TextMesh>().gameObject.AddComponent<SetLocText>();
		shortLabel._TextString = LocalisationManager.KeyIndexes.Keyboard;
		Driver.Step();
		Assert.Equal("Absurd Squashy Things", text.text);
		Assert.Equal("Keyboard", shortLabel.GetComponent<TextMesh>().text);
		Assert.Equal(2f * 10f / 21f, child.transform.localScale.x, 4);
	}
}
