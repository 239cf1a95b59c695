/*
 * Drives each piece of platform-level furniture through the test driver and checks where it ends
 * up. Each test but the last builds its pieces inside the builder that Level hands to
 * PlatformLevel.Load, steps frames with Driver.Step, then reads transforms, deltas, sounds,
 * materials or particle counts. Tests that pass skipIntro false first watch the pieces held by the
 * intro, then call PlatformLevel.SkipIntro to release them. Solid gives moving pieces a box
 * collider and turns the body their script requires kinematic, so only the script moves them.
 */
using UnityEngine;
using Xunit;
using static TestGame;

// The level furniture: each piece moves or reacts as its code says, in a platform level
// (gravity pulling down, the level logic and its intro, the character).
public class FurnitureTests
{
	/// <summary>A solid moving piece: its collider, the script and the kinematic body the scene gives
	/// it (the body the script requires is otherwise a falling one).</summary>
	static T Solid<T>(string name, Vector3 pos) where T : Component
	{
		// The GetComponent on the next line relies on T bringing the Rigidbody it requires; the
		// box collider alone brings none.
		T piece = Make<BoxCollider>(name, pos).gameObject.AddComponent<T>();
		piece.GetComponent<Rigidbody>().isKinematic = true;
		return piece;
	}

	/// <summary>Loads a platform level holding the furniture the builder adds; the intro is
	/// skipped unless asked to run.</summary>
	static void Level(System.Action furniture, bool skipIntro = true)
	{
		// Fresh runs before the load, and SkipIntro only after it, because the intro belongs to
		// the level that Load builds.
		Fresh();
		PlatformLevel.Load("Man1", furniture);
		if (skipIntro) PlatformLevel.SkipIntro();
	}

	[Fact]
	public void MovingObjectsWaitForTheIntroThenGoBackAndForthBetweenTheirEnds()
	{
		// Left null here and filled in by the builder, which runs during Load.
		MovingObject mover = null;
		MovingPlatform platform = null;
		Level(() =>
		{
			mover = Solid<MovingObject>("Mover", Vector3.zero);
			mover.fromTrans = Child("From", null).transform;
			mover.toTrans = Child("To", null, new Vector3(0, 12, 0)).transform;
			mover.stagger = 0.5f;
			platform = Make<MovingPlatform>("Platform");
			platform.to = new Vector3(6, 0, 0);
		}, skipIntro: false);
		Driver.Step(30);
		// Stagger 0.5 on the 0 to 12 path puts it at 6 before the intro ends, and it stays there.
		Assert.Equal(6f, mover.transform.position.y, 1); // halfway, where its stagger puts it

		PlatformLevel.SkipIntro();
		Driver.Step(30);
		Assert.InRange(mover.transform.position.y, 0f, 0.6f);
		Assert.Equal(6f, platform.transform.position.x, 0);
		// The mover reaches the top at 12; the next 30 frames bring it down 6, which is 0.2 a
		// frame, the delta checked below; the platform's 0.1 a frame is 6 units over 60 frames.
		Driver.Step(60);
		Assert.Equal(12f, mover.transform.position.y, 0);
		Assert.InRange(platform.transform.position.x, 0f, 0.2f);
		Driver.Step(30);
		Assert.Equal(6f, mover.transform.position.y, 0);
		Assert.Equal(-0.2f, mover.delta.y, 2);
		Assert.Equal(0.1f, platform.delta.x, 2);
	}

	[Fact]
	public void ACharacterStandingOnAMovingBaseIsCarriedRoundAsItTurns()
	{
		MovingBase wheel = null;
		Level(() =>
		{
			// Kinematic, so the man does not fall and only the base's carrying moves him.
			PlatformLevel.Man.GetComponent<Rigidbody>().isKinematic = true;
			wheel = Solid<MovingBase>("Wheel", new Vector3(-5, 0, 0));
		});
		// Sets the character's footing directly instead of waiting for a physics contact.
		PlatformLevel.StandOn(wheel.GetComponent<Collider>());
		for (int i = 1; i <= 90; i++)
		{
			wheel.transform.rotation = Quaternion.AngleAxis(i, Vector3.forward); // as its animation turns it
			Driver.Step();
		}
		Vector3 man = PlatformLevel.Man.transform.position;
		// A point 5 right and 3 above the pivot at (-5, 0), turned a quarter anticlockwise, lands
		// 3 left and 5 above it: (-8, 5).
		Assert.Equal(-8f, man.x, 0);
		Assert.Equal(5f, man.y, 0);
	}

	[Fact]
	public void AMovingBaseFixedReportsTheStepOfAPointRidingIt()
	{
		MovingBaseFixed fixedBase = null;
		Level(() => fixedBase = Solid<MovingBaseFixed>("Lift", Vector3.zero));
		fixedBase.transform.position = new Vector3(0, 1, 0);
		fixedBase.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		Driver.Step();
		// (1, 0, 0) is 1 right of the old pivot; a quarter turn takes it to 1 above the pivot, and
		// the pivot rose to (0, 1), so it ends at (0, 2): a step of (-1, 2).
		Vector3 d = fixedBase.getDelta(new Vector3(1, 0, 0)); // one unit out along x, turned a quarter
		Assert.Equal(-1f, d.x, 3);
		Assert.Equal(2f, d.y, 3);

		// With autoDelta off the poked (3, 0, 0) is reported even though the lift then jumps 5
		// units up.
		fixedBase.autoDelta = false;
		fixedBase.PokeDelta(new Vector3(3, 0, 0));
		fixedBase.transform.position = new Vector3(0, 5, 0);
		Driver.Step();
		Assert.Equal(new Vector3(3, 0, 0), fixedBase.getDelta(Vector3.zero));
	}

	[Fact]
	public void AWobblerWobblesAroundItsPathAndRingsAsItLeavesTheTop()
	{
		wobbler wobble = null;
		Level(() =>
		{
			wobble = Make<wobbler>("Cloud", new Vector3(0, 10, 0));
			// The path starts at the cloud's own transform, (0, 10), and ends at the top child,
			// (0, 20).
			wobble.from = wobble.transform;
			wobble.to = Child("Top", null, new Vector3(0, 20, 0)).transform;
			wobble.curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
			wobble.sound = wobble.gameObject.AddComponent<AudioSource>();
		}, skipIntro: false);
		Driver.Step(10);
		Assert.Equal(new Vector3(0, 10, 0), wobble.transform.position);

		PlatformLevel.SkipIntro();
		Driver.Step(57);
		Vector3 last = wobble.transform.position;
		Driver.Step();
		Assert.Equal(0f, wobble.transform.position.z);
		Assert.InRange(wobble.transform.position.x, -2f, 2f);
		Assert.InRange(wobble.transform.position.y, 18f, 22f);
		// The reported delta is exactly the move made over the last frame.
		Assert.Equal(0f, (wobble.transform.position - last - wobble.delta).magnitude, 4);
		Assert.False(wobble.sound.isPlaying);
		Driver.Step(15);
		Assert.True(wobble.sound.isPlaying);
		Assert.True(wobble.transform.up.y > 0.9999f); // turned upright to the floor
	}

	[Fact]
	public void ACirculatorSwingsAroundTheGravityCentreByItsAngle()
	{
		Circulator arm = null;
		Level(() =>
		{
			arm = Make<Circulator>("Arm", new Vector3(0, -99990, 0)); // ten above the centre
			arm.wobbleMag = 0f;
			arm.reOrient = false;
			arm.deltaAngle = 90f;
			arm.speed = 10f;
			arm.curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
		});
		// A quarter turn anticlockwise about the centre takes the arm from 10 above it to 10 to
		// its left, turned 90 degrees.
		Driver.Step(60);
		Assert.Equal(-10f, arm.transform.position.x, 0);
		Assert.Equal(-100000f, arm.transform.position.y, 0);
		Assert.Equal(90f, arm.transform.rotation.eulerAngles.z, 0);
		Driver.Step(60);
		// Only x is checked, and it is 0 both straight above and straight below the centre.
		Assert.Equal(0f, arm.transform.position.x, 0);
	}

	/// <summary>
	/// Maps eulerAngles z, which lies in [0, 360), to (-180, 180], so 345 reads as -15 and swings
	/// below zero compare as negatives.
	/// </summary>
	static float Turn(Transform t) { float z = t.localRotation.eulerAngles.z; return z > 180f ? z - 360f : z; }

	[Fact]
	public void APingPongRotatorSwingsBetweenItsAnglesAndASafetyTriggerTurnsItAway()
	{
		PingPongRotator gate = null, arm = null;
		Level(() =>
		{
			gate = Make<PingPongRotator>("Gate");
			gate.speed = 60f; // degrees a second
			arm = Make<PingPongRotator>("Arm");
			arm.SafteyPingPong = true; // a second a radian, up to 45 degrees
			arm.gameObject.AddComponent<SafetyTrigger>();
		}, skipIntro: false);
		Driver.Step(5);
		Assert.Equal(0f, Turn(gate.transform));

		PlatformLevel.SkipIntro();
		Driver.Step(44);
		Assert.Equal(45f, Turn(gate.transform), 0);
		// About 60 degrees back from its 45-degree end, near -15.
		Driver.Step(60);
		Assert.InRange(Turn(gate.transform), -16f, -13f);

		float swing = Turn(arm.transform);
		Assert.Equal(1, arm.state); // past its top, swinging back
		Collider passer = Make<SphereCollider>("Passer", new Vector3(5, -3, 0)); // below it, to its right
		// The passer sits on the Default layer, so the arm keeps swinging back and its angle keeps
		// falling.
		Driver.Send(arm.gameObject, "OnCollisionEnter", new Collision(passer)); // on the Default layer: no effect
		Driver.Step();
		Assert.True(Turn(arm.transform) < swing);
		// On Ignore Raycast the touch counts: the arm flips to state 0 and its angle starts
		// rising.
		passer.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		Driver.Send(arm.gameObject, "OnCollisionStay", new Collision(passer));
		swing = Turn(arm.transform);
		Driver.Step(5);
		Assert.Equal(0, arm.state);
		Assert.True(Turn(arm.transform) > swing);
	}

	[Fact]
	public void AGuillotineBladeCreepsOutFastensBackAndStopsWhilePaused()
	{
		GuillotineBlade blade = null;
		Level(() => { blade = Make<GuillotineBlade>("Blade"); blade.top = 1f; });
		// Read after the load because the blade has already moved by then.
		float start = blade.transform.position.z; // it has crept since the level started
		Driver.Step(10);
		// 0.5 over 10 frames, 0.05 a frame.
		Assert.Equal(start + 0.5f, blade.transform.position.z, 2);
		Driver.Step(8);
		Assert.InRange(blade.transform.position.z, 1f, 1.06f);
		Driver.Step(3);
		// Three frames after reaching its top of 1 it is already back under 0.5.
		Assert.InRange(blade.transform.position.z, 0.1f, 0.5f);

		// While the level logic is paused the blade stays where it was.
		PlatformLevel.Logic.Pause();
		float z = blade.transform.position.z;
		Driver.Step(10);
		Assert.Equal(z, blade.transform.position.z);
	}

	[Fact]
	public void APianoNoteTiltsAndSoundsOnceWhileTouchedThenFallsSilent()
	{
		PianoNote note = null;
		Level(() =>
		{
			note = Solid<PianoNote>("Note", Vector3.zero);
			note.gameObject.AddComponent<AudioSource>();
			note.OctaveShift = 2f;
		});
		AudioSource sound = note.GetComponent<AudioSource>();
		// The pitch takes OctaveShift as the level starts, before any touch.
		Assert.Equal(2f, sound.pitch);
		Collision touch = new Collision(PlatformLevel.Man.GetComponent<Collider>());
		Driver.Step(10);
		Driver.Send(note.gameObject, "OnCollisionEnter", touch);
		Driver.Step(5);
		Assert.True(sound.isPlaying);
		Assert.Equal(1f, sound.volume);
		// A tilt of 2 to 4 degrees about x while the note is pressed.
		Assert.InRange(note.transform.localRotation.eulerAngles.x, 2f, 4f);
		Driver.Step(20);
		// Twenty frames on, the note is silent and the tilt is back under half a degree.
		Assert.Equal(0f, sound.volume);
		Assert.True(note.transform.localRotation.eulerAngles.x < 0.5f);

		Driver.Send(note.gameObject, "OnCollisionStay", touch); // still resting on it: no new note
		Driver.Step();
		// Neither the stay nor a fresh enter after it plays the note again.
		Driver.Send(note.gameObject, "OnCollisionEnter", touch);
		Driver.Step();
		Assert.Equal(0f, sound.volume);
	}

	[Fact]
	public void PiecesTurnUprightToTheFloorAndACopyFollowsItsParent()
	{
		RightWayUp sign = null;
		CopyParent copy = null;
		PointInGravDir arrow = null;
		Level(() =>
		{
			Vector3 side = new Vector3(100000, -100000, 0); // where the floor's up is +x
			sign = Make<RightWayUp>("Sign", side);
			copy = Make<CopyParent>("Copy");
			copy.parent = sign.transform;
			SpaceShip ship = Make<SpaceShip>("Ship", side);
			arrow = Make<PointInGravDir>("Arrow", side);
			// Parented to the ship so that the ship's alive flag, cleared below, can switch the
			// arrow off.
			arrow.transform.parent = ship.transform;
		}, skipIntro: false);
		Driver.Step(10);
		Assert.Equal(1f, sign.transform.up.x, 3);
		Assert.Equal(sign.transform.position, copy.transform.position);
		Assert.Equal(1f, Vector3.Dot(sign.transform.up, copy.transform.up), 3);
		// The arrow points along the floor's up there, +x, like the sign.
		Assert.Equal(1f, arrow.transform.up.x, 3);

		sign.transform.position = Vector3.zero;
		Driver.Step();
		Assert.Equal(Vector3.zero, copy.transform.position);
		// Back at the origin, the copy's up follows the sign to +y.
		Assert.Equal(1f, copy.transform.up.y, 3);
		arrow.GetComponentInParent<SpaceShip>().alive = false;
		Driver.Step();
		Assert.False(arrow.gameObject.activeSelf);
	}

	[Fact]
	public void AnInteractiveCloudTellsItsOwnMaterialWhereTheCharacterIs()
	{
		MeshRenderer cloud = null;
		Material shared = new Material(Shader.Find("Cloud"));
		Level(() =>
		{
			cloud = Make<MeshRenderer>("Cloud");
			cloud.sharedMaterial = shared;
			cloud.gameObject.AddComponent<InteractiveCloud>();
		});
		Driver.Step(3);
		Vector4 seen = cloud.sharedMaterial.GetVector("_CharacterPos");
		Assert.Equal((Vector4)PlatformLevel.Man.transform.position, seen);
		// The renderer now holds a copy that gets the position, and the shared material keeps its
		// zero vector.
		Assert.NotSame(shared, cloud.sharedMaterial);
		Assert.Equal(Vector4.zero, shared.GetVector("_CharacterPos"));
	}

	[Fact]
	public void AFlashBlinksEverySecondAndFireworksBurstEverySecond()
	{
		Flash sign = null;
		FireWorks show = null;
		Level(() =>
		{
			sign = Make<Flash>("Sign");
			show = Make<ParticleSystem>("Show", new Vector3(0, 50, 0)).gameObject.AddComponent<FireWorks>();
		});
		ParticleSystem particles = show.GetComponent<ParticleSystem>();
		Driver.Step(50);
		// The flash sits at z 100 at frame 50, comes to 1 by frame 62 and is back at 100 by frame
		// 122.
		Assert.Equal(100f, sign.transform.position.z);
		Assert.Equal(0, particles.EmittedCount);
		Driver.Step(12);
		Assert.Equal(1f, sign.transform.position.z);
		Assert.Equal(100, particles.EmittedCount);
		foreach (ParticleSystem.EmitRecord p in particles.Emitted)
		{
			// Each burst is 100 particles placed within 100 of the show's y of 50, at speeds from
			// 10 to 150.
			Assert.InRange(p.position.y, -50f, 150f);
			Assert.InRange(p.velocity.magnitude, 10f, 150f);
		}
		Driver.Step(60);
		Assert.Equal(100f, sign.transform.position.z);
		Assert.Equal(200, particles.EmittedCount);
	}

	[Fact]
	public void ACollectedCollectableShrinksAwayAndResetBringsItBack()
	{
		Collectable gem = null;
		Level(() => gem = Make<Collectable>("Gem"));
		Assert.Equal(Vector3.one * 10f, gem.transform.localScale);
		gem.Collect();
		Driver.Step(2);
		// Two frames after Collect the scale has shrunk from 10 to 2.5, and within five more the
		// gem is switched off.
		Assert.Equal(Vector3.one * 2.5f, gem.transform.localScale);
		Driver.Step(5);
		Assert.False(gem.gameObject.activeSelf);
		// Reset brings back both the active flag and the full scale of 10.
		gem.Reset();
		Assert.True(gem.gameObject.activeSelf);
		Assert.Equal(Vector3.one * 10f, gem.transform.localScale);
	}

	[Fact]
	public void PiecesJustStartedReportOnlyTheirFirstStep()
	{
		Level(() => { });
		// Made after the level has loaded, so the first step below is the pieces' own first one.
		MovingBase wheel = Solid<MovingBase>("Wheel", new Vector3(0, 10, 0));
		MovingBaseFixed lift = Solid<MovingBaseFixed>("Lift", new Vector3(0, 20, 0));
		Circulator arm = Make<Circulator>("Arm", new Vector3(0, -99990, 0));
		arm.wobbleMag = 0f;
		arm.reOrient = false;
		arm.deltaAngle = 90f;
		arm.speed = 10f;
		arm.curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
		Driver.Step();
		Assert.Equal(Vector3.zero, wheel.getDelta(Vector3.zero)); // both stand still
		Assert.Equal(Vector3.zero, lift.getDelta(Vector3.zero));
		// Asked at the centre it swings round, the arm's step is near zero.
		Assert.Equal(0f, arm.getDelta(new Vector3(0, -100000, 0)).magnitude, 1); // its pivot stays put
	}
}
