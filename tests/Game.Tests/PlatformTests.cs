using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>A platform level as its scene holds it: gravity pulling down, the level logic with its
/// texts, fade plane, timer and one far pickup, the sound effects, the game camera and the character
/// with its animation controller and ragdoll. Shared by the platform, camera and finale tests.</summary>
static class PlatformLevel
{
	public static LevelLogic Logic;
	public static CharacterController2D Man;
	public static FollowCam2D Cam;
	public static SoundEffects Sound;
	public static PickUp Diamond;

	/// <summary>Loads the level through Application.LoadLevel, as the level select does.</summary>
	public static void Load(string scene = "Man1", System.Action extra = null)
	{
		Driver.SetScene(scene, () => { Build(); if (extra != null) extra(); });
		Application.LoadLevel(scene);
		Driver.Step(2); // loaded, then started
	}

	static void Build()
	{
		Make<GravityCentre>("Planet", new Vector3(0, -100000, 0));

		Sound = Sounds();

		Logic = TestGame.Logic(GameLevelType.eLevelMan);
		Logic.Tokens = new[] { Make<HUDToken>("Token") };
		Logic.Tokens[0].gameObject.AddComponent<MeshRenderer>();
		Make<GameTimer>("Timer");
		Diamond = Make<PickUp>("Diamond", new Vector3(500, 500, 0));
		Diamond.gameObject.AddComponent<SphereCollider>().isTrigger = true;

		GameObject man = Child("Man", null, new Vector3(0, 3, 0));
		man.transform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
		man.AddComponent<Rigidbody>().useGravity = false;
		man.AddComponent<CapsuleCollider>();
		Man = man.AddComponent<CharacterController2D>();
		Man.animController = man.AddComponent<CharacterAnimationController>();
		GameObject model = Child("Model", man.transform);
		Animation anim = model.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { length = 0.5f }, "FlyLand");
		Man.animController.AnimSystem = anim;
		Man.animController.LFoot = Child("LFoot", model.transform).transform;
		Man.animController.RFoot = Child("RFoot", model.transform).transform;
		Man.ragdollRoot = Child("Ragdoll", man.transform);
		GameObject hips = Child("Hips", Man.ragdollRoot.transform);
		hips.AddComponent<Rigidbody>();
		hips.AddComponent<BoxCollider>();

		Camera cam = Make<Camera>("Camera", new Vector3(0, 8, -40));
		cam.gameObject.tag = "MainCamera";
		Cam = cam.gameObject.AddComponent<FollowCam2D>();
	}

	/// <summary>Fire1 skips the intro; the level is then played.</summary>
	public static void SkipIntro()
	{
		Driver.Press("Fire1");
		Driver.Step();
	}

	/// <summary>The character stands on that collider from now on, while the contact is enabled.</summary>
	public static FloorContact StandOn(Collider floor)
	{
		return floor.gameObject.AddComponent<FloorContact>();
	}
}

/// <summary>Stands in for the physics engine's contact report: after each fixed step (this object
/// steps after the character's) it tells the character that it touches this collider from above,
/// as Unity's OnCollisionStay comes between the physics step and Update.</summary>
class FloorContact : MonoBehaviour
{
	void FixedUpdate()
	{
		GameObject man = PlatformLevel.Man.gameObject;
		Driver.Send(man, "OnCollisionStay", new Collision(GetComponent<Collider>(),
			new[] { new ContactPoint(Vector3.up) }));
	}
}

// The platform character runs, jumps from the ground, flies, swings on hooks, rides
// platforms and dies into its ragdoll on spikes; its animation follows. Ground contact is the
// report the physics engine would give (FloorContact); the stand-in has no collision response,
// so the character sinks slowly where a floor would hold it.
public class PlatformTests
{
	static Collider Ground()
	{
		return Make<BoxCollider>("Ground");
	}

	[Fact]
	public void TheCharacterRunsAndJumpsFromTheGroundWithItsAnimation()
	{
		Fresh();
		PlatformLevel.Load();
		PlatformLevel.SkipIntro();
		CharacterController2D man = PlatformLevel.Man;
		Animation anim = man.animController.AnimSystem;
		FloorContact ground = PlatformLevel.StandOn(Ground());

		Driver.SetAxis("Horizontal", 0.5f); // half a stick is full speed
		Driver.Step(30);
		Assert.InRange(man.GetComponent<Rigidbody>().velocity.x, 19f, 20f);
		Assert.True(man.transform.position.x > 7f);
		Assert.True(anim.IsPlaying("Run"));
		Assert.True(anim["Run"].speed > 1f);

		Driver.SetAxis("Horizontal", 0f);
		ground.enabled = false; // no contact once it has jumped
		Driver.Press("Fire1");
		Assert.True(PlatformLevel.Sound.JumpSound.isPlaying);
		Assert.InRange(man.GetComponent<Rigidbody>().velocity.y, 15f, 17f);
		Driver.Step(10);
		Assert.True(anim.IsPlaying("Jump2"));
		Assert.True(man.GetComponent<Rigidbody>().velocity.y > 8f);
	}

	[Fact]
	public void Fire2TakesOffIntoFlightAndTheLandingEndsWithTheFlyLandClip()
	{
		Fresh();
		PlatformLevel.Load();
		PlatformLevel.SkipIntro();
		CharacterController2D man = PlatformLevel.Man;
		Animation anim = man.animController.AnimSystem;
		Collider ground = Ground();

		FloorContact takeOff = PlatformLevel.StandOn(ground);
		Driver.Step();
		takeOff.enabled = false;
		Driver.Press("Fire2");
		Driver.Step(5);
		Assert.True(man.IsFlying());
		Assert.True(anim.IsPlaying("Fly"));
		Assert.True(man.GetComponent<Rigidbody>().velocity.y > 15f);

		takeOff.enabled = true;
		Driver.Step(3);
		Assert.False(man.IsFlying());
		Assert.True(anim.IsPlaying("FlyLand"));
		Driver.Step(27); // the scene's FlyLand clip is half a second long
		Assert.True(anim.IsPlaying("FlyLand"));
		Driver.Step(5);
		Assert.False(anim.IsPlaying("FlyLand"));
		Assert.True(anim.IsPlaying("Idle"));
	}

	[Fact]
	public void TheCharacterGrabsAHookInReachSwingsAndLetsGoWithFire1()
	{
		Fresh();
		GrabSwing hook = null;
		PlatformLevel.Load("Man1", () =>
		{
			hook = Make<GrabSwing>("Hook", new Vector3(0, 8, 0));
		});
		PlatformLevel.SkipIntro();
		CharacterController2D man = PlatformLevel.Man;
		Animation anim = man.animController.AnimSystem;

		Driver.Step(20); // falling, the hook is in reach
		Assert.Same(hook, man.availableGrabSwing);
		Assert.True(anim.IsPlaying("GrabSwing"));
		Assert.Equal(4f, man.transform.position.y, 1);
		float pose = anim["GrabSwing"].normalizedTime;
		Driver.SetAxis("Horizontal", 1f);
		Driver.Step(10);
		Assert.True(anim["GrabSwing"].normalizedTime < pose);
		Assert.True(man.GetComponent<Rigidbody>().velocity.x > 2f);

		Driver.Press("Fire1");
		Assert.Null(man.availableGrabSwing);
		Assert.True(man.GetComponent<Rigidbody>().velocity.y < -15f);
		Driver.Step(5);
		Assert.Null(man.availableGrabSwing); // not taken again before it has left the hook
		Assert.True(anim.IsPlaying("Jump2"));
	}

	[Fact]
	public void TheCharacterRidesAMovingPlatform()
	{
		Fresh();
		MovingPlatform lift = null;
		PlatformLevel.Load("Man1", () =>
		{
			lift = Make<MovingPlatform>("Lift");
			lift.to = new Vector3(10, 0, 0);
			lift.speed = 0.5f;
		});
		PlatformLevel.SkipIntro();
		CharacterController2D man = PlatformLevel.Man;

		PlatformLevel.StandOn(lift.gameObject.AddComponent<BoxCollider>());
		Driver.Step(60);
		Assert.InRange(lift.transform.position.x, 4.5f, 5.5f);
		Assert.InRange(man.transform.position.x, lift.transform.position.x - 0.3f, lift.transform.position.x + 0.3f);
		Assert.InRange(man.GetComponent<Rigidbody>().velocity.x, -0.5f, 0.5f);
	}

	[Fact]
	public void SpikesTurnTheCharacterIntoItsRagdollAndTheLevelReloads()
	{
		Fresh();
		PlatformLevel.Load();
		PlatformLevel.SkipIntro();
		CharacterController2D man = PlatformLevel.Man;
		Collider spikes = Ground();
		spikes.gameObject.AddComponent<DeathSpikes>();
		Rigidbody bone = man.ragdollRoot.GetComponentInChildren<Rigidbody>();
		Assert.True(bone.isKinematic);

		Driver.Send(man.gameObject, "OnCollisionEnter", new Collision(spikes));
		Driver.Step();
		Assert.False(man.alive);
		Assert.True(PlatformLevel.Sound.DieSound.isPlaying);
		Assert.False(bone.isKinematic);
		Assert.True(bone.GetComponent<Collider>().enabled);
		Assert.False(man.GetComponent<CapsuleCollider>().enabled);
		Assert.False(man.animController.AnimSystem.enabled);

		Driver.Step(125); // the two second death fade
		Assert.Equal(new[] { "Man1", "Man1" }, Driver.LoadedScenes);
		Assert.True(PlatformLevel.Man.alive);
	}

	[Fact]
	public void InputAndSpikesWaitForTheIntroAndTheSkippingPressDoesNotJump()
	{
		Fresh();
		PlatformLevel.Load();
		CharacterController2D man = PlatformLevel.Man;
		PlatformLevel.StandOn(Ground());
		Collider spikes = Ground();
		spikes.gameObject.AddComponent<DeathSpikes>();

		Driver.SetAxis("Horizontal", 1f);
		Driver.Step(10);
		Driver.Send(man.gameObject, "OnCollisionEnter", new Collision(spikes));
		Driver.Step();
		Assert.InRange(man.transform.position.x, -0.5f, 0.5f);
		Assert.True(man.alive);
		Assert.True(man.animController.AnimSystem.enabled);

		Driver.SetAxis("Horizontal", 0f);
		Driver.SetButton("Fire1", true); // skips the intro and stays held
		Driver.Step(10);
		Assert.False(PlatformLevel.Logic.IsInputLocked());
		Assert.False(PlatformLevel.Sound.JumpSound.isPlaying);
		Driver.SetButton("Fire1", false);
		Driver.Step(2);
		Driver.SetButton("Fire1", true);
		Driver.Step();
		Assert.True(PlatformLevel.Sound.JumpSound.isPlaying);
	}

	[Fact]
	public void OnATrainASideHitKillsTheStandingCharacter()
	{
		Fresh();
		PlatformLevel.Load();
		PlatformLevel.SkipIntro();
		CharacterController2D man = PlatformLevel.Man;
		Collider train = Ground();
		train.gameObject.AddComponent<MovingBase>().GetComponent<Rigidbody>().isKinematic = true;
		PlatformLevel.StandOn(train);
		Collision tunnelWall = new Collision(Ground(), new[] { new ContactPoint(Vector3.left) });
		Driver.Step(5);
		Driver.Send(man.gameObject, "OnCollisionStay", tunnelWall);
		Assert.True(man.alive); // only on the levels that ask for it

		man.SpecialTrainKill = true;
		Driver.Send(man.gameObject, "OnCollisionStay", tunnelWall);
		Driver.Step();
		Assert.False(man.alive);
	}

	[Fact]
	public void APickupGoesToTheLivingCharacterOnly()
	{
		Fresh();
		PlatformLevel.Load();
		PlatformLevel.SkipIntro();
		PickUp diamond = PlatformLevel.Diamond;
		Collider man = PlatformLevel.Man.GetComponent<Collider>();
		PlatformLevel.Man.alive = false;
		Driver.Send(diamond.gameObject, "OnTriggerEnter", man);
		Assert.False(diamond.collected);

		PlatformLevel.Man.alive = true;
		Driver.Send(diamond.gameObject, "OnTriggerEnter", man);
		Assert.True(diamond.collected);
		Assert.False(diamond.gameObject.activeSelf);
		Assert.True(PlatformLevel.Sound.CollectSound.isPlaying);
	}

	[Fact]
	public void SpikesKillAlsoInASceneWithoutLevelLogicOrSounds()
	{
		Fresh();
		PlatformLevel.Load("Man1", () =>
		{
			foreach (Component c in new Component[] { PlatformLevel.Logic, PlatformLevel.Sound, Object.FindObjectOfType<GameTimer>() })
				c.gameObject.SetActive(false);
			PlatformLevel.Cam.ForceEndlessSpin = true; // as a title scene's camera circles its character
		});
		CharacterController2D man = PlatformLevel.Man;
		Collider spikes = Ground();
		spikes.gameObject.AddComponent<DeathSpikes>();
		Driver.Send(man.gameObject, "OnCollisionEnter", new Collision(spikes));
		Driver.Send(man.gameObject, "OnCollisionStay", new Collision(spikes));
		Driver.Step();
		Assert.False(man.alive);
		Assert.False(man.ragdollRoot.GetComponentInChildren<Rigidbody>().isKinematic);
	}
}
