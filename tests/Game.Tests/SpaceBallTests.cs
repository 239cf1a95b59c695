using UnityEngine;
using Xunit;
using static TestGame;

// Space ball: joined players get ships of their own and the AI flies the rest, a ball in
// a goal scores for the other side and starts a new round, the clock runs down to the results.
public class SpaceBallTests
{
	const string Arena = "RB Arena";

	// An arena with one ship per entry of teams, each team's goal defended by that team's ships;
	// gravity pulls down onto a flat floor.
	static void BuildArena(params int[] teams)
	{
		GravityCentre floor = Make<GravityCentre>("Floor");
		floor.mode = GravityCentre.GravMode.Plane;
		floor.pointList = new[] { Child("A", null, new Vector3(-200, -40, 0)).transform, Child("B", null, new Vector3(200, -40, 0)).transform };

		Sounds();
		FollowCam2D cam = Make<FollowCam2D>("Main Camera", new Vector3(0, 0, -80));
		cam.mode = FollowCam2D.CameraTrackMode.SpaceBall;
		cam.introMode = FollowCam2D.CameraIntroMode.None;

		LevelLogic logic = Logic(GameLevelType.eSpaceBall, LevelLogic.MPGameType.eSpaceBall);

		SpaceShip[] ships = new SpaceShip[teams.Length];
		SpaceBallGoal[] goals = new SpaceBallGoal[3];
		for (int t = 0; t < goals.Length; t++)
		{
			goals[t] = Make<BoxCollider>("Goal" + t, new Vector3(-60 + 60 * t, 30, 0)).gameObject.AddComponent<SpaceBallGoal>();
			goals[t].TeamID = t;
			goals[t].Players = new SpaceShip[0];
		}
		for (int i = 0; i < ships.Length; i++)
		{
			Rigidbody body = Make<Rigidbody>("Ship" + i, new Vector3(-45 + 30 * i, 0, 0));
			body.useGravity = false;
			body.gameObject.AddComponent<MeshRenderer>();
			body.gameObject.AddComponent<ParticleSystem>();
			ships[i] = body.gameObject.AddComponent<SpaceShip>();
			ships[i].TeamID = teams[i];
			ships[i].PlayerID = i;
			ships[i]._AIController = body.gameObject.AddComponent<SpaceBallShipAI>();
			goals[teams[i]].Players = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(goals[teams[i]].Players, ships[i]));
		}
		Rigidbody ball = Make<Rigidbody>("Ball", new Vector3(0, 10, 0));
		ball.useGravity = false;
		ball.gameObject.AddComponent<SphereCollider>();
		ball.gameObject.AddComponent<SpaceBall>();
		cam.followTarget = ball.transform;

		SpaceBallManager manager = Make<SpaceBallManager>("SpaceBallManager");
		manager.Players = ships;
		manager.Goals = System.Array.FindAll(goals, g => g.Players.Length > 0);
		manager.SpaceBall = ball.transform;

		for (int t = 0; t < manager.Goals.Length; t++)
			Make<TextMesh>("Score" + t).gameObject.AddComponent<SpaceBallScore>().PlayerID = t;
		Make<TextMesh>("Clock").gameObject.AddComponent<SpaceBallTimer>();
		// The fade plane carries the round-end score, refreshed each time the plane comes on; it finds the
		// manager when it wakes, so comes after it.
		TextMesh roundEnd = Make<TextMesh>("RoundEnd", Vector3.zero, logic.FadePlane.transform);
		roundEnd.gameObject.AddComponent<RocketBallRoundEnd>().ThreePlayers = teams.Length == 3;
	}

	static void StartMatch(params int[] teams)
	{
		Driver.SetScene(Arena, () => BuildArena(teams));
		Application.LoadLevel(Arena);
		Driver.Step(482); // the versus intro cannot be skipped: 8 seconds
	}

	static void ResultsScreen()
	{
		Driver.SetScene("SpaceBallPostGame", () =>
			Make<TextMesh>("Winner").gameObject.AddComponent<ShowWinningPlayer>()._gameType = ShowWinningPlayer.GameType.eSpaceBall);
	}

	static SpaceShip ShipOf(int playerID)
	{
		foreach (SpaceShip s in Object.FindObjectsOfType<SpaceShip>()) if (s.PlayerID == playerID) return s;
		return null;
	}

	static string Text<T>(System.Predicate<T> which = null) where T : Component
	{
		foreach (T c in Object.FindObjectsOfType<T>()) if (which == null || which(c)) return c.GetComponent<TextMesh>().text;
		return null;
	}

	static void Goal(int team, string message)
	{
		foreach (SpaceBallGoal g in Object.FindObjectsOfType<SpaceBallGoal>())
		{
			Collider ball = Object.FindObjectOfType<SpaceBall>().GetComponent<Collider>();
			if (g.TeamID == team) Driver.Send(g.gameObject, message, message == "OnTriggerEnter" ? (object)ball : new Collision(ball));
		}
	}

	[Theory]
	[InlineData(new[] { 0, 1 })]
	[InlineData(new[] { 0, 1, 2 })]
	[InlineData(new[] { 0, 0, 1, 1 })]
	public void JoinedPadsFlyShipsOfTheirOwnAndTheAIFliesTheRest(int[] teams)
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, false, true, false }; // pads 1 and 3
		StartMatch(teams);
		SpaceShip[] ships = Object.FindObjectsOfType<SpaceShip>();
		Assert.NotNull(ShipOf(0));
		Assert.NotNull(ShipOf(2));
		Assert.Equal(ships.Length, System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(System.Array.ConvertAll(ships, s => s.PlayerID))));

		Driver.SetButton("P3Fire1", true); // pad 3 thrusts
		Driver.Step(90);
		foreach (SpaceShip s in ships)
			Assert.Equal(s.PlayerID != 0, s.GetComponent<ParticleSystem>().EmittedCount > 0);
	}

	[Fact]
	public void AGoalScoresForTheOtherSideAndTheClockEndsTheMatch()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, true, false, false };
		MultiPlayerStaticData.MatchTime = 30;
		ResultsScreen();
		StartMatch(0, 1);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Time) + "29", Text<SpaceBallTimer>()); // the intro kept the clock
		Assert.Same(ShipOf(1), System.Array.Find(Object.FindObjectsOfType<SpaceShip>(), s => s.TeamID == 1));

		Goal(0, "OnTriggerEnter");
		Goal(0, "OnCollisionStay"); // the same ball still touching: counted once
		Driver.Step();
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Team) + "2: 1", Text<SpaceBallScore>(s => s.PlayerID == 1));
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Team) + "1: 0", Text<SpaceBallScore>(s => s.PlayerID == 0));
		Assert.Equal("0 : 1", Text<RocketBallRoundEnd>());

		Driver.Step(121); // the round fade, then the arena reloads for a new round
		Assert.Equal(new[] { Arena, Arena }, Driver.LoadedScenes);
		Driver.Step(482 + 60 * 20); // the next intro, then 20 s of play
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Time) + "9", Text<SpaceBallTimer>());
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Team) + "2: 1", Text<SpaceBallScore>(s => s.PlayerID == 1));

		Driver.Step(60 * 10 + 125); // time up, then the results fade
		Assert.Equal("SpaceBallPostGame", Application.loadedLevelName);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Team) + " 2 " + Loc(LocalisationManager.KeyIndexes.Wins), Text<ShowWinningPlayer>());
	}

	// Pads 1 and 3 in the 1 on 1 arena: pad 3 takes the team 1 ship as ID 2, and IDs 1 and 3 fly nothing.
	[Fact]
	public void WithPadsOneAndThreeTheResultsNameTheTeamThatScoredMore()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, false, true, false };
		MultiPlayerStaticData.MatchTime = 1;
		ResultsScreen();
		StartMatch(0, 1);
		Assert.Equal(1, ShipOf(2).TeamID);
		Goal(1, "OnTriggerEnter"); // pad 1 scores
		Driver.Step(121 + 482);
		Goal(0, "OnTriggerEnter"); // pad 3 scores twice
		Driver.Step(121 + 482);
		Goal(0, "OnTriggerEnter");
		Driver.Step(121 + 482 + 60 + 121);
		Driver.Step();
		Assert.Equal("SpaceBallPostGame", Application.loadedLevelName);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Team) + " 2 " + Loc(LocalisationManager.KeyIndexes.Wins), Text<ShowWinningPlayer>());

		// The next match, pads 1 and 2, starts afresh and ends one all: a draw, whatever the first
		// match seated.
		MultiPlayerStaticData.PlayersJoined = new[] { true, true, false, false };
		StartMatch(0, 1);
		Goal(1, "OnTriggerEnter");
		Driver.Step(121 + 482);
		Goal(0, "OnTriggerEnter");
		Driver.Step(121 + 482 + 60 + 121);
		Driver.Step();
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Draw), Text<ShowWinningPlayer>());
	}

	[Fact]
	public void LevelScoresAreADrawAndTheTopScorersTeamWinsOtherwise()
	{
		Fresh();
		MultiPlayerStaticData.MatchTime = 1;
		ResultsScreen();

		StartMatch(0, 1, 2);
		Driver.Step(60 + 121);
		Driver.Step();
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Draw), Text<ShowWinningPlayer>());

		SpaceBallManager.Reset();
		StartMatch(0, 0, 1, 1);
		Goal(1, "OnCollisionEnter"); // both of team 0's players score
		Driver.Step(121 + 482 + 60 + 121); // the round fade, the next intro, the last second, the results fade
		Driver.Step();
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Team) + " 1 " + Loc(LocalisationManager.KeyIndexes.Wins), Text<ShowWinningPlayer>());
	}
}
