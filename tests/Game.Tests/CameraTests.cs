/*
 * Each test starts a fresh game and loads the level Man1 with a callback that adjusts the
 * character and the FollowCam2D. It then advances the driver by whole frames and checks the camera
 * transform against positions worked out for that setup. PlatformLevel holds the shared character,
 * camera, level logic and diamond between these calls. Step counts stand for time: 240 steps are
 * half of an eight second pan, so the driver runs 60 steps a second.
 */
using UnityEngine;
using Xunit;

// The game camera: FollowCam2D's intros (Normal, Alternative, Pan through a CameraPanSystem,
// None), its track modes, the spin when the level ends and the debug free camera in cheat mode.
// The character stands still (its body kinematic, as if held by a floor) unless a test moves it.
public class CameraTests
{
	/// <summary>
	/// Returns the camera of the loaded level; the callback runs as part of the load, so its
	/// settings are in place for the level's first steps.
	/// </summary>
	static FollowCam2D Level(FollowCam2D.CameraIntroMode intro, System.Action extra = null)
	{
		TestGame.Fresh();
		PlatformLevel.Load("Man1", () =>
		{
			PlatformLevel.Man.GetComponent<Rigidbody>().isKinematic = true;
			PlatformLevel.Cam.introMode = intro;
			if (extra != null) extra();
		});
		return PlatformLevel.Cam;
	}

	static Vector3 Man { get { return PlatformLevel.Man.transform.position; } }

	static void AssertLooksAt(Transform cam, Vector3 point, float minDot = 0.99f)
	{
		// Passes when the camera's forward is within a small angle of the point: 0.99 allows about
		// 8 degrees, 0.999 about 2.6.
		Assert.True(Vector3.Dot(cam.forward, (point - cam.position).normalized) > minDot);
	}

	[Fact]
	public void TheNormalIntroCirclesTheCharacterOnceThenTheCameraFollowsIt()
	{
		Transform cam = Level(FollowCam2D.CameraIntroMode.Normal).transform;
		Driver.Step(90); // a quarter turn, one degree a step
		// Starting at (0, 8, -40), a quarter turn at radius 40 round the character brings the
		// camera to about x = -40, z = 0.
		Assert.True(cam.position.x < -39f);
		Assert.Equal(40f, new Vector2(cam.position.x, cam.position.z).magnitude, 1);
		Assert.Equal(8f, cam.position.y, 1);
		AssertLooksAt(cam, Man);

		// 90 + 280 = 370 steps, past the 360 of a full turn.
		Driver.Step(280); // the turn is done, the level's own intro still runs
		Assert.True(PlatformLevel.Logic.IsIntroActive());
		PlatformLevel.Man.transform.position = new Vector3(30, 3, 0);
		Driver.Step(60);
		// The camera has moved to the character's new x of 30 but kept its height of 8 and its
		// distance of 40. Precision 0 rounds both values to whole units.
		Assert.Equal(30f, cam.position.x, 0);
		Assert.Equal(8f, cam.position.y, 0);
		Assert.Equal(-40f, cam.position.z, 1);
	}

	[Fact]
	public void TheAlternativeIntroTurnsTheViewInPlaceForOneTurn()
	{
		Transform cam = Level(FollowCam2D.CameraIntroMode.Alternative).transform;
		Driver.Step(90);
		Assert.Equal(new Vector3(0, 8, -40), cam.position);
		// The expected view is the direction to the character turned 90 degrees about the z axis,
		// while the camera itself has not moved.
		Vector3 look = Quaternion.AngleAxis(90, Vector3.forward) * (Man - cam.position);
		AssertLooksAt(cam, cam.position + look, 0.999f);

		Driver.Step(280);
		PlatformLevel.Man.transform.position = new Vector3(30, 3, 0);
		Driver.Step(60);
		Assert.Equal(30f, cam.position.x, 0);
	}

	[Fact]
	public void ThePanIntroGlidesThroughThePanPointsUntilTheLevelStarts()
	{
		CameraPanSystem pan = null;
		Transform cam = Level(FollowCam2D.CameraIntroMode.Pan, () =>
		{
			pan = new GameObject("Pan").AddComponent<CameraPanSystem>();
			pan.PanPoints = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				pan.PanPoints[i] = new GameObject("PanPoint" + i).transform;
				// Points at (-50, 20, -60) turned -45 degrees about up and (50, 20, -60) turned
				// +45 degrees, so halfway lies at x = 0 facing straight along +z.
				pan.PanPoints[i].position = new Vector3(i * 100 - 50, 20, -60);
				pan.PanPoints[i].rotation = Quaternion.AngleAxis(i * 90 - 45, Vector3.up);
			}
			PlatformLevel.Cam._PanSystem = pan;
		}).transform;

		Driver.Step(240); // half of the eight second pan
		Assert.Equal(0f, cam.position.x, 0);
		Assert.Equal(-60f, cam.position.z, 1);
		Assert.True(Vector3.Dot(cam.forward, Vector3.forward) > 0.999f);
		Driver.Step(200);
		// At 440 of 480 steps the camera is near the second point's x of 50 but not yet there.
		Assert.InRange(cam.position.x, 40f, 43f);
		Assert.True(PlatformLevel.Logic.IsIntroActive());

		PlatformLevel.SkipIntro(); // a skip cuts straight to the character
		Driver.Step();
		Assert.Equal(new Vector3(0, 8, -40), cam.position);
	}

	[Fact]
	public void WithNoIntroTheCameraFollowsFromTheFirstStep()
	{
		Transform cam = Level(FollowCam2D.CameraIntroMode.None).transform;
		PlatformLevel.Man.transform.position = new Vector3(30, 3, 0);
		Driver.Step(2);
		// After two steps the camera has covered only part of the 30 units to the character, so it
		// follows smoothly rather than snapping.
		Assert.InRange(cam.position.x, 2f, 10f);
	}

	[Theory]
	[InlineData(FollowCam2D.CameraTrackMode.Normal, 30, 18, -40)]
	[InlineData(FollowCam2D.CameraTrackMode.Alternate, 30, 16, -40)]
	[InlineData(FollowCam2D.CameraTrackMode.Twist, 30, 23, -40)]
	[InlineData(FollowCam2D.CameraTrackMode.Locked, 0, 8, -40)]
	[InlineData(FollowCam2D.CameraTrackMode.Point, -11.791, 6.035, -55.722)]
	public void EachTrackModeHoldsTheCameraWhereItSays(FollowCam2D.CameraTrackMode mode, float x, float y, float z)
	{
		FollowCam2D cam = Level(FollowCam2D.CameraIntroMode.None, () =>
		{
			PlatformLevel.Cam.mode = mode;
			PlatformLevel.Cam.LocalCameraGravOffset = 5;
		});
		PlatformLevel.Man.transform.position = new Vector3(30, 13, 0);
		Driver.Step(200);
		Assert.Equal(x, cam.transform.position.x, 1);
		Assert.Equal(y, cam.transform.position.y, 1);
		Assert.Equal(z, cam.transform.position.z, 1);
	}

	[Fact]
	public void NormalTrackingStaysInsideItsBoundsAndAboveItsLowestHeight()
	{
		FollowCam2D cam = Level(FollowCam2D.CameraIntroMode.None, () =>
		{
			PlatformLevel.Cam.ForceMinHeight = true;
			PlatformLevel.Cam.MinHeight = 20;
			PlatformLevel.Cam.ForceBounds = true;
			PlatformLevel.Cam.BoundsRad = 60;
		});
		Driver.Step(100);
		// The lowest height of 20 lifts the camera from its usual 8.
		Assert.Equal(20f, cam.transform.position.y, 1);
		PlatformLevel.Man.transform.position = new Vector3(200, 3, 0);
		Driver.Step(100);
		// With the character 200 units out, the camera stops at 60 units from the origin.
		Assert.Equal(60f, cam.transform.position.magnitude, 1);
	}

	[Fact]
	public void WhenTheLevelIsCompleteTheCameraSpinsRoundToFaceTheCharacter()
	{
		Transform cam = Level(FollowCam2D.CameraIntroMode.None).transform;
		PlatformLevel.SkipIntro();
		Driver.Send(PlatformLevel.Diamond.gameObject, "OnTriggerEnter", PlatformLevel.Man.GetComponent<Collider>());
		Driver.Step();
		Assert.True(PlatformLevel.Logic.IsLevelEnd());
		// The spin aims at the point 20 units along the character's own z axis.
		Vector3 spinTo = Man + PlatformLevel.Man.transform.rotation * new Vector3(0, 0, 20);
		float before = (cam.position - spinTo).magnitude;
		Vector3 from = cam.position;
		Driver.Step(); // the game stops after this frame's physics step; only the orbit moves the camera
		// One frame moves the camera 0.5% of the way toward that point, checked to three decimal
		// places.
		Assert.Equal(0f, (cam.position - Vector3.Lerp(from, spinTo, 0.005f)).magnitude, 3);

		Driver.Step(180); // the game is stopped (timeScale 0) while the end text shows
		Assert.Equal(0f, Time.timeScale);
		// The orbit keeps running while timeScale is 0, more than halving the distance in 180
		// steps.
		Assert.True((cam.position - spinTo).magnitude < before * 0.5f);
		AssertLooksAt(cam, Man);
	}

	[Fact]
	public void InCheatModeTheDebugButtonFreesTheCameraOnTheSecondPad()
	{
		FollowCam2D cam = Level(FollowCam2D.CameraIntroMode.None, () => PlatformLevel.Cam.gameObject.AddComponent<CustomEffect3>());
		Driver.Step();
		Driver.SetAxis("P2Vertical", 1f);
		Driver.Press("Debug"); // no cheat mode: the camera keeps following
		Driver.Step(10);
		Assert.Equal(-40f, cam.transform.position.z, 1);

		DebugOptions.CheatModeActive = true;
		Driver.Press("Debug");
		Vector3 from = cam.transform.position;
		Driver.Step(10);
		// Ten steps move the freed camera 15 units, 1.5 a step, along its own forward.
		Assert.Equal(15f, (cam.transform.position - from).magnitude, 1);
		Assert.True(Vector3.Dot((cam.transform.position - from).normalized, cam.transform.forward) > 0.999f);

		Driver.SetAxis("DPadP2Y", 1f);
		Driver.Press("P2Fire1");
		Assert.Equal(0f, cam.GetComponent<CustomEffect3>().Distance);
		// After these presses the camera's field of view reads 61, one above the default 60, and
		// CustomEffect3's Distance reads 0.
		Assert.Equal(61f, cam.GetComponent<Camera>().fieldOfView);
	}

	[Fact]
	public void AnIntroSkipSnapsTheCameraOnceAndKeepsItsOwnSmoothing()
	{
		FollowCam2D cam = Level(FollowCam2D.CameraIntroMode.Normal, () => PlatformLevel.Cam.lockLerpSpeed = false);
		Driver.Step(30);
		PlatformLevel.SkipIntro();
		Driver.Step(3);
		// Thirty steps into the Normal intro, the skip puts the camera back at its follow position
		// within three steps.
		Assert.Equal(new Vector3(0, 8, -40), cam.transform.position);
		Assert.Equal(0.1f, cam.lerpSpeed);
	}
}
