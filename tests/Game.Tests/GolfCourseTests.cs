using UnityEngine;
using Xunit;
using static TestGame;

// Golf course: the golf level select resets the card, the course's card scene keeps the
// scores across its holes (GolfScoringSystem), shows them, and its continue button loads the next
// hole; after the last hole the course's end scene fades in and gives medals against par.
public class GolfCourseTests
{
	const string Select = "golflevelsel", Card = GolfTests.CardScene, End = "Course1End";

	public GolfCourseTests()
	{
		Fresh();
	}

	static TextMesh Label<T>(string name, System.Action<T> set) where T : Component
	{
		TextMesh text = Make<TextMesh>(name);
		set(text.gameObject.AddComponent<T>());
		return text;
	}

	// A menu whose only button is the given one, as MenuSelecter drives it.
	static T Menu<T>() where T : BaseButton
	{
		T button = Make<T>(typeof(T).Name);
		Make<MenuSelecter>("Selecter")._Buttons = new BaseButton[] { button };
		return button;
	}

	static void LevelSelect()
	{
		Make<GolfScoringSystem>("Scoring").ForceReset = true;
		Menu<GolfTutorialLoader>().MenuScreenName = "TutorialCard";
	}

	static TextMesh[] holeScores, total;

	// The course's card: two holes, par 6, and the continue button with a fading screen loader.
	static void CardScene()
	{
		Make<GolfScoringSystem>("Scoring");
		holeScores = new TextMesh[2];
		for (int i = 0; i < 2; ++i)
		{
			int hole = i;
			holeScores[i] = Label<ShowHoleScore>("Hole" + i, s => s.HoleID = hole);
		}
		total = new[] { Label<ShowCourseTotal>("Total", s => s.ToHoleID = 2), Label<ShowParTotal>("Par", s => s.ParTotal = 6) };
		Menu<ContinueToNextHole>().HoleLevelNames = new[] { "Hole1", "Hole2", End };
		Loader();
	}

	// The screen loader that fades a card out, with its fade plane.
	static void Loader()
	{
		Make<ScreenLoader>("Loader");
		MeshRenderer fade = Make<MeshRenderer>("Fade");
		fade.sharedMaterial = new Material(Shader.Find("Fade"));
		fade.gameObject.AddComponent<AutoFadePlane>();
	}

	static PostGolfCourseLogic end;
	static TextMesh finalStroke;
	static Material endFade;

	static void EndScene()
	{
		end = Make<PostGolfCourseLogic>("PostCourse");
		end.fadePlane = new GameObject("Fade");
		endFade = end.fadePlane.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Fade"));
		end.DiamondA = new GameObject("A");
		end.DiamondB = new GameObject("B");
		end.DiamondC = new GameObject("C");
		finalStroke = Label<ShowFinalStroke>("Final", s => { });
	}

	// Loads a scene as the front end would and runs its first frame.
	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Driver.Step(2);
	}

	// Plays the loaded hole with the iron: shots until holed, then the level's fade back to the card.
	static void PlayHole(GolfTests.Hole hole, int shots)
	{
		hole.SkipIntro();
		hole.Press("LBumber");
		for (int i = 0; i < shots; ++i) hole.Shoot();
		hole.Frames(250);
	}

	[Fact]
	public void ACourseKeepsItsCardAcrossTheHolesAndEndsWithMedals()
	{
		GolfTests.Hole hole = null;
		Driver.SetScene(Select, LevelSelect);
		Driver.SetScene(Card, CardScene);
		Driver.SetScene("Hole1", () => hole = new GolfTests.Hole(new Vector3(GolfTests.Reach, 0, 0)));
		Driver.SetScene("Hole2", () => hole = new GolfTests.Hole(new Vector3(2 * GolfTests.Reach, 0, 0)));
		Driver.SetScene(End, EndScene);
		// A card left over from an earlier course.
		GolfScoringSystem.SetHoleID(2);
		GolfScoringSystem.SetScore(0, 7, 0);

		Load(Select);
		Assert.Equal(0, GolfScoringSystem.GetHoleID());
		Load(Card);
		Assert.Equal("0", holeScores[0].text);

		Driver.Press("Fire1");
		Driver.Step(70);
		Assert.Equal("Hole1", Application.loadedLevelName);
		PlayHole(hole, 1);
		Assert.Equal(Card, Application.loadedLevelName);
		Driver.Step();
		Assert.Equal("1", holeScores[0].text);

		Driver.Press("Fire1");
		Driver.Step(70);
		Assert.Equal("Hole2", Application.loadedLevelName);
		PlayHole(hole, 2);
		Driver.Step();
		Assert.Equal(new[] { "1", "2" }, new[] { holeScores[0].text, holeScores[1].text });
		Assert.Equal(new[] { "3", "6" }, new[] { total[0].text, total[1].text });

		Driver.Press("Fire1");
		Driver.Step(70);
		Assert.Equal(End, Application.loadedLevelName);
		Driver.Step();
		Assert.Equal("Strokes: 3 (Par: 6)", finalStroke.text);
		Assert.True(end.fadePlane.activeSelf);
		Assert.True(endFade.GetColor("_LightColour0").a > 0.9f);
		Driver.Step(120);
		Assert.False(end.fadePlane.activeSelf);
		Assert.Equal(PostGolfCourseLogic.FrontEndState.eFrontendRun, end.state);
		Assert.True(end.DiamondA.activeSelf && end.DiamondB.activeSelf && end.DiamondC.activeSelf);
	}

	// Medals against par 4: A under par + 2, B at par or under, C under par (the course test has all three).
	[Theory]
	[InlineData(6, false, false, false)]
	[InlineData(5, true, false, false)]
	[InlineData(4, true, true, false)]
	public void TheMedalsGoByTheFinalStrokesAgainstPar(int strokes, bool a, bool b, bool c)
	{
		EndScene();
		GolfScoringSystem.FinalStrokeCount = strokes;
		GolfScoringSystem.FinalParCount = 4;
		Driver.Step();
		Assert.Equal(new[] { a, b, c }, new[] { end.DiamondA.activeSelf, end.DiamondB.activeSelf, end.DiamondC.activeSelf });
	}

	[Fact]
	public void ACardOfALaterCourseStartsAtItsFirstHoleWithAClearCard()
	{
		GolfScoringSystem.SetHoleID(3);
		GolfScoringSystem.SetScore(0, 5, 3);
		Driver.SetScene("Course2Card", () => Make<GolfScoringSystem>("Scoring").MinHoleStart = 9);
		Load("Course2Card");
		Assert.Equal(9, GolfScoringSystem.GetHoleID());
		Assert.Equal(0, GolfScoringSystem.GetScoreForHole(0, 3));
		Assert.Equal("Course2Card", GolfScoringSystem.GetCardName());
	}

	[Fact]
	public void TheTutorialButtonStartsTheTutorialHole()
	{
		Driver.SetScene(Select, LevelSelect);
		Driver.SetScene("TutorialCard", () =>
		{
			Make<GolfScoringSystem>("Scoring").MinHoleStart = 18;
			ContinueToNextHole next = Menu<ContinueToNextHole>();
			next.HoleLevelNames = new[] { "Tutorial" };
			next.courseStartOffset = 18;
			Loader();
		});
		Load(Select);
		GolfScoringSystem.SetScore(0, 4, 18);

		Driver.Press("Fire1");
		Assert.Equal(18, GolfScoringSystem.GetHoleID());
		Assert.Equal(0, GolfScoringSystem.GetScoreForHole(0, 18));
		Assert.Equal("TutorialCard", Application.loadedLevelName);
		Driver.Step();
		Driver.Press("Fire1");
		Driver.Step(70);
		Assert.Equal(new[] { Select, "TutorialCard", "Tutorial" }, Driver.LoadedScenes);
	}
}
