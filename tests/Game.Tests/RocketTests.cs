using UnityEngine;
using Xunit;
using static TestGame;

// Rocket ship: a rocket level as its scene holds it (LevelLogic with its texts, fade plane and one
// diamond, the planet's GravityCentre, the ship with its body, mesh, exhaust and gravity arrow, the follow
// camera, the sound effects, the explosion effect, the ship's reflection in the water); input through the
// driver, collisions delivered as the physics engine would.
public class RocketTests
{
	static LevelLogic logic;
	static GravityCentre planet;
	static SpaceShip ship;
	static Rigidbody body;
	static PointInGravDir arrow;
	static SoundEffects sounds;
	static ParticleSystem explosion;
	static ReflectedSpaceShip reflection;

	// Builds the level, plays its first frame and skips the intro, so the next frame is the first of play.
	static void StartLevel(Vector3? shipAt = null, bool skipIntro = true)
	{
		Fresh();
		planet = Make<GravityCentre>("Planet");

		ship = Make<SpaceShip>("Ship", shipAt ?? new Vector3(0f, 10f, 0f));
		body = ship.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		ship.gameObject.AddComponent<MeshRenderer>();
		ship.gameObject.AddComponent<ParticleSystem>();
		ship.gameObject.AddComponent<BoxCollider>();
		arrow = Make<PointInGravDir>("Arrow", Vector3.zero, ship.transform);

		FollowCam2D cam = Make<FollowCam2D>("Camera", new Vector3(0f, 10f, -50f));
		cam.followTarget = ship.transform;
		cam.introMode = FollowCam2D.CameraIntroMode.None;

		sounds = Sounds();
		sounds.ThrustSound.volume = 0f;
		explosion = Make<ParticleEffect>("Explosion").gameObject.AddComponent<ParticleSystem>();

		reflection = Make<ReflectedSpaceShip>("Reflection");
		reflection._source = ship;
		reflection.waterHeight = -4f;

		Make<SphereCollider>("Diamond", new Vector3(0f, 40f, 0f)).gameObject.AddComponent<PickUp>();
		Make<TextMesh>("Timer").gameObject.AddComponent<GameTimer>();
		logic = Logic(GameLevelType.eLevelRocket);
		logic.DieText = Make<TextMesh>("DieText").gameObject;

		Driver.Step();
		if (skipIntro) Driver.Press("Fire1");
	}

	static void Hit(Collider with, string message = "OnCollisionEnter")
	{
		Driver.Send(ship.gameObject, message, new Collision(with));
	}

	static void Near(Vector3 expected, Vector3 actual, int digits = 3)
	{
		Assert.Equal(expected.x, actual.x, digits);
		Assert.Equal(expected.y, actual.y, digits);
		Assert.Equal(expected.z, actual.z, digits);
	}

	[Fact]
	public void TheStickAndDPadTurnTheShipOnlyOnceTheIntroIsOver()
	{
		StartLevel(skipIntro: false);
		Driver.SetAxis("Horizontal", 0.5f);
		Driver.Step(30);
		Near(Vector3.up, ship.transform.up);
		Assert.Equal(Vector3.zero, body.velocity);

		Driver.SetAxis("Horizontal", 0f);
		Driver.Press("Fire1");
		// Half a stick is a full turn: 200 degrees a second, clockwise for right.
		Driver.SetAxis("Horizontal", 0.5f);
		Driver.Step(27);
		Near(Vector3.right, ship.transform.up);
		Assert.Equal(0f, ship.transform.position.z);

		// The d-pad adds to the stick: together they cancel.
		Driver.SetAxis("DPadP1X", -0.5f);
		Driver.Step(10);
		Near(Vector3.right, ship.transform.up);
		Driver.SetAxis("Horizontal", 0f);
		Driver.Step(27);
		Near(Vector3.up, ship.transform.up);
	}

	[Fact]
	public void Fire1ThrustsTheShipAlongItsUpWithExhaustAndTheThrustSound()
	{
		StartLevel(new Vector3(0f, 1000f, 0f));
		Driver.SetAxis("Horizontal", 0.5f);
		Driver.Step(27);
		Driver.SetAxis("Horizontal", 0f);
		body.velocity = Vector3.zero;
		Driver.SetButton("Fire1", true);
		Driver.Step(30);
		// 50 along its up against the planet's 10 down, for half a second.
		Assert.InRange(body.velocity.x, 24.9f, 25f);
		Assert.InRange(body.velocity.y, -5.01f, -4.99f);
		ParticleSystem exhaust = ship.GetComponent<ParticleSystem>();
		Assert.Equal(150, exhaust.EmittedCount);
		Assert.True(exhaust.Emitted[0].velocity.x < -9f);
		Assert.True(sounds.ThrustSound.volume > 0.99f);

		Driver.SetButton("Fire1", false);
		Driver.Step(30);
		Assert.Equal(150, exhaust.EmittedCount);
		Assert.True(sounds.ThrustSound.volume < 0.01f);

		// The left bumper thrusts as well.
		Driver.SetButton("LBumber", true);
		Driver.Step();
		Assert.Equal(155, exhaust.EmittedCount);
	}

	[Fact]
	public void ThePlanetPullsTheShipAndTheArrowPointsAlongItsGravityUntilThereIsNone()
	{
		StartLevel(new Vector3(100f, 0f, 0f));
		Driver.Step(60);
		Assert.InRange(body.velocity.x, -10f, -9.95f);
		Assert.Equal(0f, body.velocity.y, 4);
		Near(Vector3.right, arrow.transform.up);

		planet.GavityMultiplier = 2f;
		Driver.Step(60);
		Assert.InRange(body.velocity.x, -30f, -29.8f);

		planet.GavityMultiplier = 0f;
		Driver.Step();
		Assert.False(arrow.gameObject.activeSelf);
	}

	[Fact]
	public void SpeedIsDampedCappedAtOneHundredAndSideResistanceTakesThreePercentOfSidewaysSpeed()
	{
		StartLevel(new Vector3(0f, 0f, 0f));
		planet.GavityMultiplier = 0f;
		body.velocity = new Vector3(10f, 0f, 0f);
		Driver.Step();
		Assert.Equal(9.999f, body.velocity.x, 4);

		body.velocity = new Vector3(0f, 300f, 0f);
		Driver.Step();
		Assert.Equal(100f, body.velocity.y, 3);

		MultiPlayerStaticData.AddSideResistance = true;
		body.velocity = new Vector3(10f, 0f, 0f);
		Driver.Step();
		Assert.Equal(9.999f * 0.97f, body.velocity.x, 4);
		// At most one unit a step, however fast it slides.
		body.velocity = new Vector3(60f, 0f, 0f);
		Driver.Step();
		Assert.Equal(60f * 0.9999f - 1f, body.velocity.x, 3);
		Assert.Equal(0f, body.velocity.y, 4);
	}

	[Fact]
	public void ADeathSurfaceBlowsTheShipUpOnceAndAnyOtherBumpIsAFootstep()
	{
		StartLevel();
		Hit(Make<BoxCollider>("Rock"));
		Assert.True(ship.alive);
		Assert.True(sounds.FootStepSound.isPlaying);
		Assert.False(sounds.ExplodeSound.isPlaying);

		BoxCollider lava = Make<BoxCollider>("Lava");
		lava.gameObject.layer = LayerMask.NameToLayer("DeathSurface");
		Hit(lava, "OnCollisionStay");
		Assert.False(ship.alive);
		Assert.False(ship.GetComponent<MeshRenderer>().enabled);
		Assert.True(sounds.ExplodeSound.isPlaying);
		Assert.Equal(20, explosion.EmittedCount);
		Assert.Equal(ship.transform.position, explosion.Emitted[0].position);

		Hit(lava);
		Assert.Equal(20, explosion.EmittedCount);
		Driver.Step();
		Assert.False(arrow.gameObject.activeSelf);
		Assert.True(logic.IsInputLocked());
	}

	[Fact]
	public void TheReflectionMirrorsTheShipAboutTheWaterAndTurnsUpsideDown()
	{
		StartLevel();
		Driver.SetAxis("Horizontal", 1f);
		Driver.Step(9);
		Driver.SetAxis("Horizontal", 0f);
		Driver.Step();
		Vector3 p = ship.transform.position;
		Near(new Vector3(p.x, -4f - p.y, 0f), reflection.transform.position);
		Near(-ship.transform.up, reflection.transform.up);
		Near(ship.transform.forward, reflection.transform.forward);
	}

	// The planet at the origin; its point list: P0 (-10,0) stretched 2 wide, P1 (10,0), P2 (20,-10) and P3 (20,10)
	// 8 high.
	[Theory]
	[InlineData(GravityCentre.GravMode.Point, 3f, 4f, 0.6f, 0.8f)]
	[InlineData(GravityCentre.GravMode.PointRepel, 3f, 4f, -0.6f, -0.8f)]
	[InlineData(GravityCentre.GravMode.MultiPoint, 12f, 4f, -0.8f, -0.6f)]       // P3's surface is nearer than P1's
	[InlineData(GravityCentre.GravMode.Plane, 3f, 5f, 0f, 1f)]                   // off the middle of P0-P1
	[InlineData(GravityCentre.GravMode.Plane, 13f, 4f, 0.6f, 0.8f)]              // round the end at P1
	[InlineData(GravityCentre.GravMode.Magnetic, 3f, -5f, 0f, -1f)]              // under edge P0-P1 of the outline
	[InlineData(GravityCentre.GravMode.Scaled, -8f, 1f, 0.4472f, 0.8944f)]       // the ellipse about P0
	[InlineData(GravityCentre.GravMode.MultiPlane, 18f, 3f, -1f, 0f)]            // the nearer pair is P2-P3
	public void EachGravModeGivesItsDirection(GravityCentre.GravMode mode, float x, float y, float ex, float ey)
	{
		Fresh();
		GravityCentre centre = Make<GravityCentre>();
		centre.mode = mode;
		Vector3[] at = { new Vector3(-10f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(20f, -10f, 0f), new Vector3(20f, 10f, 0f) };
		centre.pointList = new Transform[at.Length];
		for (int i = 0; i < at.Length; i++) centre.pointList[i] = Child("P" + i, null, at[i]).transform;
		centre.pointList[0].localScale = new Vector3(2f, 1f, 1f);
		centre.pointList[3].localScale = new Vector3(1f, 8f, 1f);
		Near(new Vector3(ex, ey, 0f), centre.GravDir(new Vector3(x, y, 0f)));
	}
}
