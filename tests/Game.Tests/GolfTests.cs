using UnityEngine;
using Xunit;
using static TestGame;

// Golf hole: golfers aim with the stick, pick a club with the bumpers, swing on Fire1 and
// hit their ball over flat ground (gravity pulls down onto y = 0); a ball that reaches the hole is
// holed, and once every joined player is in, the level stores the strokes and loads the card.
// The test stands in for the physics engine's ground: a ball at or under y = 0 that is not rising
// is put back on the ground, stopped there (a dead, soft green) and told OnCollisionStay.
public class GolfTests
{
	internal const string CardScene = "Course1Card";
	const float Iron = 25f;

	// One hole as its scene holds it. Shot: stick (0.6, 0.8) with the iron, which flies about Reach.
	internal class Hole
	{
		public GolfLogic logic;
		public LevelLogic level;
		public GolfBall[] balls;
		public TextMesh club, player;
		public LineRenderer guide;
		public SoundEffects sounds;
		public Cloth flag;
		public Camera camera;
		Collider ground;

		public Hole(Vector3 holePos, int players = 1)
		{
			ground = Make<BoxCollider>("Ground");
			GravityCentre grav = ground.gameObject.AddComponent<GravityCentre>();
			grav.mode = GravityCentre.GravMode.Plane;
			grav.pointList = new[] { Child("L", ground.transform, new Vector3(-1000, 0, 0)).transform, Child("R", ground.transform, new Vector3(1000, 0, 0)).transform };

			sounds = Sounds();

			level = Logic(GameLevelType.eLevelGolf);
			level.GolfMode = true;

			logic = Make<GolfLogic>("GolfLogic");
			logic.ClubNames = new string[3];
			logic.ClubPowers = new[] { 40f, Iron, 10f };
			guide = Make<LineRenderer>("Guide");
			guide.positionCount = 10;
			GolfGuide golfGuide = guide.gameObject.AddComponent<GolfGuide>();

			balls = new GolfBall[players];
			logic._Balls = balls;
			logic._Players = new GolfController[players];
			for (int i = 0; i < players; ++i)
			{
				GameObject b = Child("Ball" + i, null);
				b.layer = LayerMask.NameToLayer("GolfBall");
				b.AddComponent<Rigidbody>().useGravity = false;
				b.AddComponent<SphereCollider>();
				b.AddComponent<TrailRenderer>();
				b.AddComponent<ParticleSystem>();
				balls[i] = b.AddComponent<GolfBall>();
				balls[i].playerID = i;

				GameObject g = Child("Golfer" + i, null);
				g.AddComponent<Rigidbody>().useGravity = false;
				g.AddComponent<CapsuleCollider>();
				CharacterAnimationController anim = g.AddComponent<CharacterAnimationController>();
				anim.AnimSystem = Child("Model", g.transform).AddComponent<Animation>();
				anim.LFoot = Child("LFoot", g.transform).transform;
				anim.RFoot = Child("RFoot", g.transform).transform;
				CharacterController2D body = g.AddComponent<CharacterController2D>();
				body.GolfMode = true;
				body.PlayerID = i;
				body.animController = anim;
				body.ragdollRoot = Child("Ragdoll", g.transform);
				GolfController golfer = g.AddComponent<GolfController>();
				golfer.PlayerID = i;
				golfer.animController = anim;
				golfer._golfGuide = golfGuide;
				logic._Players[i] = golfer;
			}

			GolfHole h = Make<GolfHole>("Hole", holePos);
			flag = Make<Cloth>("Flag", Vector3.up * 3, h.transform);
			flag.gameObject.AddComponent<FlagWind>();
			club = Make<TextMesh>("ClubDisplay");
			club.gameObject.AddComponent<ClubDisplay>();
			player = Make<TextMesh>("PlayerDisplay");
			player.gameObject.AddComponent<PlayerDisplay>();

			camera = Make<Camera>("Camera", new Vector3(0, 0, -50));
			FollowCam2D follow = camera.gameObject.AddComponent<FollowCam2D>();
			follow.mode = FollowCam2D.CameraTrackMode.Golf;
			follow.introMode = FollowCam2D.CameraIntroMode.None;
		}

		// Steps frames, putting every ball that comes down on the ground back on it, stopped.
		public void Frames(int n)
		{
			for (int f = 0; f < n; ++f)
			{
				foreach (GolfBall b in balls)
				{
					Rigidbody body = b.GetComponent<Rigidbody>();
					if (!b.gameObject.activeInHierarchy || b.transform.position.y > 0.001f || body.velocity.y > 0) continue;
					b.transform.position = new Vector3(b.transform.position.x, 0, 0);
					body.velocity = Vector3.zero;
					Driver.Send(b.gameObject, "OnCollisionStay", new Collision(ground));
				}
				Driver.Step();
			}
		}

		public void Press(string button)
		{
			Driver.SetButton(button, true);
			Frames(1);
			Driver.SetButton(button, false);
			Frames(1);
		}

		// Fire1 with an empty stick skips the intro (and, inside the dead zone, swings nothing).
		public void SkipIntro()
		{
			Frames(1);
			Press("Fire1");
		}

		// Aims (0.6, 0.8), swings with Fire1 and waits until the ball is at rest or holed again.
		public void Shoot(string prefix = "")
		{
			Driver.SetAxis(prefix + "Horizontal", 0.6f);
			Driver.SetAxis(prefix + "Vertical", 0.8f);
			Frames(1);
			Press(prefix + "Fire1");
			Driver.SetAxis(prefix + "Horizontal", 0);
			Driver.SetAxis(prefix + "Vertical", 0);
			Frames(150);
		}
	}

	// Where an iron shot from the tee comes to rest (found by the first test below).
	internal const float Reach = 10f;

	public GolfTests()
	{
		Fresh();
	}

	internal static void StartFromCard()
	{
		Driver.SetScene(CardScene, () => Make<GolfScoringSystem>("Scoring"));
		Application.LoadLevel(CardScene);
		Driver.Step();
	}

	[Fact]
	public void OnePlayerHolesOutInTwoAndTheCardGetsTheStrokes()
	{
		StartFromCard();
		int holeID = GolfScoringSystem.GetHoleID();
		Hole hole = new Hole(new Vector3(2 * Reach, 0, 0));
		GolfBall ball = hole.balls[0];
		hole.SkipIntro();
		hole.Frames(60);
		Assert.Equal(Vector3.zero, ball.transform.position); // the skip press swung nothing
		Assert.Equal("Wood", hole.club.text);
		Assert.Equal("Player 1", hole.player.text);

		// The right bumper steps back round to the putter, the left one forward past the wood.
		hole.Press("RBumber");
		Assert.Equal("Putter", hole.club.text);
		hole.Press("LBumber");
		hole.Press("LBumber");
		Assert.Equal("Iron", hole.club.text);

		// While aiming, the guide draws the path up and to the right from the ball.
		Driver.SetAxis("Horizontal", 0.6f);
		Driver.SetAxis("Vertical", 0.8f);
		hole.Frames(1);
		Assert.Equal(Vector3.zero, hole.guide.GetPosition(0));
		Assert.True(hole.guide.GetPosition(1).x > 0 && hole.guide.GetPosition(1).y > 0);

		hole.Shoot();
		Assert.True(ball.AtRest);
		Assert.Equal(Reach, ball.transform.position.x, 0);
		Assert.Equal(1, hole.logic.GetStrokesSoFar(0));
		Assert.True(hole.sounds.GolfHitSound.isPlaying);
		Assert.False(hole.level.IsGolfFinished());

		hole.Shoot();
		Assert.True(ball.InHole);
		Assert.Equal(new Vector3(2 * Reach, 0, 0), ball.transform.position);
		Assert.True(hole.level.IsGolfFinished());
		Assert.True(hole.sounds.ClapSound.isPlaying);
		hole.Frames(240);
		Assert.Equal(2, GolfScoringSystem.GetScoreForHole(0, holeID));
		Assert.Equal(holeID + 1, GolfScoringSystem.GetHoleID());
		Assert.Equal(new[] { CardScene, CardScene }, Driver.LoadedScenes);
	}

	[Fact]
	public void ABallOnADeathSurfaceGoesBackToWhereItLastRested()
	{
		Hole hole = new Hole(new Vector3(100, 0, 0));
		Make<Water>("Water");
		GameObject lake = new GameObject("Lake");
		lake.layer = LayerMask.NameToLayer("DeathSurface");
		Collider water = lake.AddComponent<BoxCollider>();
		GolfBall ball = hole.balls[0];
		hole.SkipIntro();
		hole.Shoot();
		Vector3 rest = ball.transform.position;

		Driver.SetAxis("Horizontal", 0.6f);
		Driver.SetAxis("Vertical", 0.8f);
		hole.Frames(1);
		hole.Press("Fire1");
		hole.Frames(80);
		Assert.False(ball.AtRest);
		Driver.Send(ball.gameObject, "OnCollisionEnter", new Collision(water));
		Assert.Equal(rest, ball.transform.position);
		Assert.Equal(0f, ball.GetComponent<TrailRenderer>().time);
		Assert.True(hole.sounds.SploshSound.isPlaying);
		hole.Frames(20);
		Assert.Equal(rest, ball.transform.position);
		Assert.Equal(2, hole.logic.GetStrokesSoFar(0));
	}

	[Fact]
	public void TheTurnGoesToTheBallFarthestFromTheHoleAndTheHoleEndsWhenAllAreIn()
	{
		MultiPlayerStaticData.PlayersJoined = new[] { true, true, false, false };
		Hole hole = new Hole(new Vector3(2 * Reach, 0, 0), 2);
		hole.SkipIntro();
		hole.Press("LBumber"); // the iron, for both: the club is the hole's, not the player's

		hole.Shoot();
		Assert.Equal(1, hole.logic.GetCurrentPlayer());
		Assert.False(hole.balls[0].gameObject.activeSelf);
		hole.Frames(1);
		Assert.Equal("Player 2", hole.player.text);

		hole.Shoot("P2");
		// Level with each other: the lower ID plays.
		Assert.Equal(0, hole.logic.GetCurrentPlayer());
		hole.Shoot();
		Assert.True(hole.balls[0].InHole);
		Assert.Equal(1, hole.logic.GetCurrentPlayer());
		Assert.False(hole.level.IsGolfFinished());

		hole.Shoot("P2");
		Assert.True(hole.level.IsGolfFinished());
		Assert.Equal(2, hole.logic.GetStrokesSoFar(0));
		Assert.Equal(2, hole.logic.GetStrokesSoFar(1));
	}

	[Fact]
	public void TheFlagHintPointsAtAnOffScreenHoleAndTheFlagBlows()
	{
		Hole hole = new Hole(new Vector3(200, 0, 0));
		GameObject hintGo = new GameObject("Hint");
		MeshRenderer arrow = hintGo.AddComponent<MeshRenderer>();
		GolfFlagHint hint = hintGo.AddComponent<GolfFlagHint>();
		hint._golfCamera = hole.camera;
		hole.Frames(1);

		Vector3 cam = hole.camera.transform.position;
		Assert.True(arrow.enabled);
		Assert.Equal(5f, (hint.transform.position - cam).magnitude, 3);
		Vector3 onScreen = hole.camera.WorldToViewportPoint(hint.transform.position);
		Assert.Equal(0.95f, onScreen.x, 2);
		Assert.True(Vector3.Dot(hint.transform.up, Vector3.right) > 0.9f);

		// Gravity's pull at 10 plus a gust of 1 to 51 along the flag's right.
		Assert.Equal(-10f, hole.flag.externalAcceleration.y, 3);
		Assert.InRange(hole.flag.externalAcceleration.x, 1f, 51f);

		Object.FindObjectOfType<GolfHole>().transform.position = new Vector3(5, 0, 0);
		hole.Frames(1);
		Assert.False(arrow.enabled);
	}
}
