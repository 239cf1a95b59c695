using UnityEngine;
using Xunit;
using static TestGame;

// Space volley: a character serves, the ball comes down on one side of x = 0 and the team
// across the net scores; the round reloads the arena, the match ends at NumPointsToWin and the
// post-game screen names the winning team.
public class SpaceVolleyTests
{
	const string ArenaScene = "SV 1on1";
	const float RingRadius = 38f;

	public SpaceVolleyTests()
	{
		Fresh();
	}

	static CharacterController2D MakeCharacter(int playerID, int team, Vector3 pos)
	{
		Rigidbody body = Make<Rigidbody>("Character" + playerID, pos);
		body.transform.rotation = Quaternion.LookRotation(Vector3.right, -pos.normalized); // upright on the ring
		body.useGravity = false; // the gravity centre pulls instead
		body.gameObject.AddComponent<CapsuleCollider>();
		CharacterController2D c = body.gameObject.AddComponent<CharacterController2D>();
		c.PlayerID = playerID;
		c.TeamID = team;
		c.EnableTennis = true;
		c.animController = c.gameObject.AddComponent<CharacterAnimationController>();
		GameObject model = Child("Model", c.transform);
		c.animController.AnimSystem = model.AddComponent<Animation>();
		c.animController.LFoot = Child("LFoot", model.transform).transform;
		c.animController.RFoot = Child("RFoot", model.transform).transform;
		c.ragdollRoot = Child("Ragdoll", c.transform);
		c.ThrowGuide = Child("ThrowGuide", c.transform).transform;
		return c;
	}

	// The 1 on 1 arena: a ring (gravity pushes out from the centre), team 0 on the left half and
	// team 1 on the right, each 12 from the net at x = 0, the ball, the arena collider, the manager
	// and the level logic.
	static void BuildArena()
	{
		Make<GravityCentre>("Ring").mode = GravityCentre.GravMode.PointRepel;

		LevelLogic logic = Logic(GameLevelType.eVolleyBall, LevelLogic.MPGameType.eVolleyBall);

		MakeCharacter(0, 0, new Vector3(-12, -36, 0)); // on the ring, 38 from its centre
		MakeCharacter(1, 1, new Vector3(12, -36, 0));

		Rigidbody ball = Make<Rigidbody>("Ball");
		ball.useGravity = false;
		ball.gameObject.AddComponent<SphereCollider>();
		ball.gameObject.AddComponent<SpaceVolleyBall>();
		Make<MeshCollider>("Arena").gameObject.AddComponent<SpaceVolleyArena>();
		Make<SpaceVolleyManager>("SpaceVolleyManager");
	}

	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Driver.Step();
	}

	static SpaceVolleyManager Manager { get { return Object.FindObjectOfType<SpaceVolleyManager>(); } }
	static GameObject Ball { get { return Object.FindObjectOfType<SpaceVolleyBall>().gameObject; } }
	static string IntroText { get { return Object.FindObjectOfType<LevelLogic>().StartText.GetComponent<TextMesh>().text; } }

	// What the physics engine sends on each frame the ball rests on the arena.
	static void Touch(string message)
	{
		Driver.Send(Object.FindObjectOfType<SpaceVolleyArena>().gameObject, message, new Collision(Ball.GetComponent<Collider>()));
	}

	// The server aims with the right stick and swings; the ball flies until it comes down on the
	// ring. Returns whether it crossed the net on the way.
	static bool Serve(string prefix, float aimX, float aimY)
	{
		Driver.SetAxis(prefix + "Horizontal2", aimX);
		Driver.SetAxis(prefix + "Vertical2", aimY);
		Driver.SetButton(prefix + "RBumber", true);
		float side = Ball.transform.position.x;
		bool crossed = false;
		for (int i = 0; i < 600 && Ball.transform.position.magnitude < RingRadius; i++)
		{
			Driver.Step();
			crossed |= Ball.transform.position.x * side < 0;
		}
		Driver.SetButton(prefix + "RBumber", false);
		Driver.SetAxis(prefix + "Horizontal2", 0f);
		Driver.SetAxis(prefix + "Vertical2", 0f);
		return crossed;
	}

	[Fact]
	public void ServesComeDownAndTheTeamAcrossScoresUntilTheTarget()
	{
		MultiPlayerStaticData.NumPointsToWin = 2;
		Driver.SetScene(ArenaScene, BuildArena);
		Driver.SetScene("SpaceVolleyPostGame", () =>
		{
			Make<TextMesh>("Winner").gameObject.AddComponent<ShowWinningPlayer>()._gameType = ShowWinningPlayer.GameType.eSpaceVolley;
		});
		Load(ArenaScene);
		Driver.Step();
		Assert.Equal("0 - 0", IntroText);
		Driver.Press("Fire1"); // skips the intro

		// Team 0 serves first, flat over the net; the receiver, stick held back over it, returns
		// the ball, which comes down on team 0's half: a point to team 1.
		Driver.SetAxis("P2Horizontal2", -1f);
		Driver.SetAxis("P2Vertical2", 0.2f);
		Assert.True(Serve("", 1f, 0f));
		Assert.True(Ball.transform.position.x < 0);
		Touch("OnCollisionEnter");
		Driver.Step();
		Assert.True(Manager.RoundOver());
		Assert.False(Manager.MatchOver());

		Driver.Step(130); // the round-over fade, then the arena reloads
		Assert.Equal(new[] { ArenaScene, ArenaScene }, Driver.LoadedScenes);
		Driver.Step();
		Assert.Equal("0 - 1", IntroText);
		Driver.Press("Fire1");

		// Team 1 won the point and serves, over the net onto team 0's side: the second point.
		Assert.True(Serve("P2", -0.7f, 0.7f));
		Assert.True(Ball.transform.position.x < 0);
		Touch("OnCollisionStay");
		Driver.Step();
		Assert.True(Manager.MatchOver());

		Driver.Step(130); // the results fade
		Assert.Equal("SpaceVolleyPostGame", Driver.LoadedScenes[Driver.LoadedScenes.Count - 1]);
		Driver.Step();
		string expected = Loc(LocalisationManager.KeyIndexes.Team) + " 2 " + Loc(LocalisationManager.KeyIndexes.Wins);
		Assert.Equal(expected, Object.FindObjectOfType<ShowWinningPlayer>().GetComponent<TextMesh>().text);
	}

	[Fact]
	public void OneTouchScoresOnceAndAHeldBallNotAtAll()
	{
		Driver.SetScene(ArenaScene, BuildArena);
		Load(ArenaScene);
		Driver.Press("Fire1");

		Touch("OnCollisionStay"); // the ball is still held for the serve
		Driver.Step();
		Assert.False(Manager.RoundOver());

		Serve("", 1f, 0f); // unanswered, it comes down on team 1's half
		Touch("OnCollisionEnter");
		Touch("OnCollisionStay");
		Touch("OnCollisionStay");
		Driver.Step();
		Assert.Equal("1 - 0", Manager.GetIntroText());
	}

	[Fact]
	public void OnlyTheServerCanHitTheHeldBallAndOnlyWithinReach()
	{
		Driver.SetScene(ArenaScene, BuildArena);
		Load(ArenaScene);
		Driver.Step();
		CharacterController2D server = null, other = null;
		foreach (CharacterController2D c in Object.FindObjectsOfType<CharacterController2D>())
		{
			if (c.PlayerID == 0) server = c; else other = c;
		}
		Vector3 ball = Manager.GetBallPos();

		Assert.True(server.IsServing());
		Assert.True(Manager.CanHit(ball + Vector3.right * 3f, Vector3.up, server));
		Assert.False(Manager.CanHit(ball + Vector3.right * 6f, Vector3.up, server));
		Assert.False(Manager.CanHit(ball, Vector3.up, other));
	}

	[Fact]
	public void ASecondServeAimsWithTheStickUntilItsOwnSwing()
	{
		Driver.SetScene(ArenaScene, BuildArena);
		Load(ArenaScene);
		Driver.Press("Fire1");
		Serve("", 1f, 0f);
		Driver.Step(60);
		CharacterController2D server = System.Array.Find(Object.FindObjectsOfType<CharacterController2D>(), c => c.PlayerID == 0);
		Assert.False(server.IsServing());

		server.SetServing();
		Driver.SetAxis("Vertical2", 1f);
		Driver.Step(10);
		Assert.Equal(1f, server.GetThrowDir().y);
		Driver.Step(60);
		Assert.True(server.IsServing()); // no swing yet, so the toss waits
	}
}
