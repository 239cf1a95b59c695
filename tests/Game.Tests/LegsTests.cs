using UnityEngine;
using Xunit;
using static TestGame;

// Legs character: Mr Legs as a level holds him (body, eyes, hips, knees, two feet with
// LeggyPhysical), with the gravity centre, the camera, the level logic (a pickup still to get), the
// sounds and the death particles. Each physics step the sticks place the feet about the hip through
// the Verlet systems and the feet are written to their objects.
public class LegsTests
{
	internal static LevelLogic logic;
	internal static SoundEffects sounds;
	internal static ParticleSystem deathParticles;

	/// <summary>A single-player legs level: gravity down, the sounds, the death particles, the level
	/// logic with a pickup not yet collected (so play goes on), the legs and the camera on them.</summary>
	internal static MrLegController BuildLevel(Vector3 legsPos, FollowCam2D.CameraTrackMode camMode)
	{
		Make<GravityCentre>("Planet", new Vector3(0, -100000, 0));

		sounds = Sounds();
		deathParticles = Make<ParticleSystem>("DeathParticles");
		deathParticles.gameObject.AddComponent<ParticleEffect>();

		logic = Logic(GameLevelType.eLevelLegs);
		Make<SphereCollider>("Leaf", new Vector3(0, 500, 0)).gameObject.AddComponent<PickUp>();

		MrLegController legs = LegRig(0, null, legsPos);

		FollowCam2D cam = Make<Camera>("Camera", legsPos + new Vector3(0, 5, -60)).gameObject.AddComponent<FollowCam2D>();
		cam.mode = camMode;
		cam.introMode = FollowCam2D.CameraIntroMode.None;
		cam.DoFixAspect = false;
		cam.followTarget = legs.body.transform;
		return legs;
	}

	static MrLegController StartLevel()
	{
		Fresh();
		MrLegController legs = BuildLevel(new Vector3(0, 10, 0), FollowCam2D.CameraTrackMode.Normal);
		Driver.Step();
		Driver.Press("Fire1"); // skips the intro
		Assert.False(logic.IsInputLocked());
		return legs;
	}

	static Vector3 RFoot(MrLegController legs) { return legs.rFoot.transform.position - legs.body.transform.position; }
	static Vector3 LFoot(MrLegController legs) { return legs.lFoot.transform.position - legs.body.transform.position; }

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.05f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void TheSticksPlaceEachFootAboutTheHip()
	{
		MrLegController legs = StartLevel();
		Driver.Step(30);
		AssertNear(new Vector3(-1.5f, -2.4f, 0), RFoot(legs));
		AssertNear(new Vector3(1.5f, -2.4f, 0), LFoot(legs));

		Driver.SetAxis("Horizontal", -1f); // right stick out to the left
		Driver.SetAxis("Vertical2", -1f);  // left stick down
		Driver.Step(30);
		// The right foot reaches as far as the 5-unit leg allows, the left one drops to the down cap.
		AssertNear(new Vector3(-5.23f, -2.39f, 0), RFoot(legs));
		AssertNear(new Vector3(1.5f, -4.38f, 0), LFoot(legs));
	}

	[Fact]
	public void TheBumperLetsAFootRiseAboveTheHipUntilTheStickIsLetGo()
	{
		MrLegController legs = StartLevel();
		Driver.SetAxis("Vertical", 1f);
		Driver.Step(30);
		AssertNear(new Vector3(-1.5f, -1.15f, 0), RFoot(legs)); // without it the foot stays below the hip

		Driver.SetButton("LBumber", true); // the left bumper works the right foot
		Driver.Step(30);
		AssertNear(new Vector3(-1.5f, 5f, 0), RFoot(legs));
		Driver.SetButton("LBumber", false);
		Driver.Step(30);
		AssertNear(new Vector3(-1.5f, 5f, 0), RFoot(legs)); // held up while the stick points up

		Driver.SetAxis("Vertical", 0f);
		Driver.Step(30);
		AssertNear(new Vector3(-1.5f, -2.4f, 0), RFoot(legs));
	}

	[Fact]
	public void TheFeetRestWhileInputIsLockedOrHeldApart()
	{
		Fresh();
		MrLegController legs = BuildLevel(Vector3.zero, FollowCam2D.CameraTrackMode.Normal);
		Driver.SetAxis("Horizontal", -1f);
		Driver.Step(30); // the intro locks the sticks
		AssertNear(new Vector3(-1.5f, -2.4f, 0), RFoot(legs));

		// Held apart (as on the fly board), the sideways sticks and the bumpers do nothing.
		legs._LockFootX = true;
		Driver.Press("Fire1");
		Driver.SetAxis("Vertical", 1f);
		Driver.SetButton("LBumber", true);
		Driver.Step(30);
		AssertNear(new Vector3(-2.25f, -1.15f, 0), RFoot(legs));
		AssertNear(new Vector3(2.25f, -2.4f, 0), LFoot(legs));
	}

	[Fact]
	public void TheFeetBodiesCarryTheVelocityOfTheirMoves()
	{
		MrLegController legs = StartLevel();
		Driver.Step(60); // falling: nothing holds him up
		Vector3 before = legs.rFoot.transform.position;
		Driver.Step();
		Vector3 moved = legs.rFoot.transform.position - before;
		Assert.True(moved.y < -0.3f);
		// LeggyPhysical works its velocity as the move since the last frame, at 30 frames a second.
		AssertNear(moved * 30f, legs.rFoot.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void ASphereIsPushedOutOfEachKindOfCollider()
	{
		Fresh();
		Vector3 axis;
		float depth;
		SphereCollider ball = Make<SphereCollider>();
		ball.radius = 2f;
		Assert.True(CollisionUtils.SphereColDetect(ball, new Vector3(2.5f, 0, 0), 1f, out axis, out depth));
		AssertNear(Vector3.right, axis);
		Assert.Equal(0.5f, depth, 4);

		BoxCollider box = Make<BoxCollider>();
		box.transform.localScale = new Vector3(4, 2, 2); // half sizes 2, 1, 1
		Assert.True(CollisionUtils.SphereColDetect(box, new Vector3(0, 1.25f, 0), 0.5f, out axis, out depth));
		AssertNear(Vector3.up, axis);
		Assert.Equal(0.25f, depth, 4);
		// A centre inside the box goes out through the nearest face, clear of it by the radius.
		Assert.True(CollisionUtils.SphereColDetect(box, new Vector3(1.75f, 0, 0), 0.5f, out axis, out depth));
		AssertNear(Vector3.right, axis);
		Assert.Equal(0.75f, depth, 4);
		Assert.False(CollisionUtils.SphereColDetect(box, new Vector3(0, 1.6f, 0), 0.5f, out axis, out depth));

		// Inside a hollow sphere the push is back toward its centre.
		MeshCollider shell = Make<MeshCollider>();
		shell.gameObject.AddComponent<InverseSphereCollision>().Radius = 10f;
		Assert.True(CollisionUtils.SphereColDetect(shell, new Vector3(0, -9.8f, 0), 0.5f, out axis, out depth));
		AssertNear(Vector3.up, axis);
		Assert.Equal(0.3f, depth, 4);
		Assert.False(CollisionUtils.SphereColDetect(shell, new Vector3(0, -9f, 0), 0.5f, out axis, out depth));
	}

	[Fact]
	public void AKneeCapsuleIsPushedAwayFromBoxesAndSpheres()
	{
		Fresh();
		Vector3 axis;
		float depth;
		BoxCollider box = Make<BoxCollider>();
		box.transform.localScale = Vector3.one * 2f;
		Assert.True(CollisionUtils.CapsuleColDetectBox(box, new Vector3(-0.5f, 1.1f, 0), new Vector3(0.5f, 1.1f, 0), 0.25f, out axis, out depth));
		AssertNear(Vector3.up, axis);
		Assert.Equal(0.15f, depth, 4);
		// Turned a quarter about z with its centre offset along its own long side: it spans y 0 to 4.
		box.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
		box.transform.localScale = new Vector3(4, 2, 2);
		box.center = new Vector3(0.5f, 0, 0);
		Assert.True(CollisionUtils.CapsuleColDetectBox(box, new Vector3(-0.5f, 4.1f, 0), new Vector3(0.5f, 4.1f, 0), 0.25f, out axis, out depth));
		AssertNear(Vector3.up, axis);
		Assert.Equal(0.15f, depth, 4);

		// Lying across the top of a ball, with an end dipping into its side, and only its skin touching:
		// out, away from the ball, by how far the capsule (segment and radius) lies inside it.
		SphereCollider ball = Make<SphereCollider>();
		ball.radius = 1f;
		Assert.True(CollisionUtils.CapsuleColDetectSphere(ball, new Vector3(-2, 0.5f, 0), new Vector3(2, 0.5f, 0), 0.25f, out axis, out depth));
		AssertNear(Vector3.up, axis);
		Assert.Equal(0.75f, depth, 4);
		Assert.True(CollisionUtils.CapsuleColDetectSphere(ball, new Vector3(0.9f, 0, 0), new Vector3(4, 0, 0), 0.25f, out axis, out depth));
		AssertNear(Vector3.right, axis);
		Assert.Equal(0.35f, depth, 4);
		Assert.True(CollisionUtils.CapsuleColDetectSphere(ball, new Vector3(-2, 1.1f, 0), new Vector3(2, 1.1f, 0), 0.25f, out axis, out depth));
		AssertNear(Vector3.up, axis);
		Assert.Equal(0.15f, depth, 4);
		Assert.False(CollisionUtils.CapsuleColDetectSphere(ball, new Vector3(-2, 1.3f, 0), new Vector3(2, 1.3f, 0), 0.25f, out axis, out depth));
	}
}
