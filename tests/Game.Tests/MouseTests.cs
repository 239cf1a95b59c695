using UnityEngine;
using Xunit;

// Mouse aiming: moving the mouse turns mouse mode on and shows the cursor on a
// ring 5 to 10 units round the golf ball (or player one's CopyParent child); its X, Y and buttons
// then stand in for player one's pad in GolfController and CharacterController2D, until Fire1 or a
// stick hands control back.
public class MouseTests
{
	static MouseInputSystem Mouse(out Transform cursor)
	{
		cursor = new GameObject("Cursor").transform;
		cursor.gameObject.SetActive(false); // shown once mouse mode starts
		return TestGame.Make<MouseInputSystem>();
	}

	// Moves the mouse for one frame (raw axis units; a quarter of them reach the cursor).
	static void Move(float x, float y, System.Action<int> frames)
	{
		Driver.SetAxis("MouseX", x);
		Driver.SetAxis("MouseY", y);
		frames(1);
		Driver.SetAxis("MouseX", 0f);
		Driver.SetAxis("MouseY", 0f);
	}

	public MouseTests()
	{
		TestGame.Fresh();
		MultiPlayerStaticData.Init();
	}

	[Fact]
	public void TheMouseAimsAndSwingsTheGolfClubAndFire1HandsBack()
	{
		GolfTests.Hole hole = new GolfTests.Hole(new Vector3(100, 0, 0));
		MouseInputSystem mouse = Mouse(out Transform cursor);
		mouse.MouseGraphic = cursor;
		Transform ball = hole.balls[0].transform;
		hole.SkipIntro();
		hole.Frames(5);
		Assert.False(mouse.IsMouseActive());

		// Start offset (0, 1) plus 1 to the right, pushed out to the 5 unit inner ring.
		Move(4f, 0f, hole.Frames);
		Assert.True(mouse.IsMouseActive());
		Assert.True(cursor.gameObject.activeSelf);
		Assert.Equal(5f, (cursor.position - ball.position).magnitude, 3);
		Assert.Equal(0.3536f, mouse.X, 3);
		Assert.Equal(0.3536f, mouse.Y, 3);
		Assert.True(Vector3.Dot(cursor.up, new Vector3(1, 1, 0).normalized) > 0.999f);

		// The guide follows the mouse's aim; a click swings at half power with the wood (40).
		hole.Frames(1);
		Vector3 aim = hole.guide.GetPosition(1) - hole.guide.GetPosition(0);
		Assert.True(aim.x > 0 && aim.y > 0);
		Driver.SetMouseButton(0, true);
		hole.Frames(2);
		Driver.SetMouseButton(0, false);
		for (int i = 0; i < 100 && hole.balls[0].AtRest; i++) hole.Frames(1);
		Vector3 v = ball.GetComponent<Rigidbody>().velocity;
		Assert.Equal(20f * 0.7071f, v.x, 2);
		Assert.Equal(20f * 0.7071f, v.y, 2);

		Driver.SetButton("Fire1", true);
		hole.Frames(1);
		Assert.False(mouse.IsMouseActive());
		Assert.False(cursor.gameObject.activeSelf);
	}

	[Fact]
	public void OnAPlatformTheCursorCirclesPlayerOneAndAimsAndJumpsTheCharacter()
	{
		MouseInputSystem mouse = null;
		Transform cursor = null, head = null;
		PlatformLevel.Load("Man1", () =>
		{
			CharacterController2D man = PlatformLevel.Man;
			man.EnableThrow = true;
			man.ThrowGuide = new GameObject("ThrowGuide").transform;
			man.ThrowGuide.parent = man.transform;
			head = new GameObject("Head").transform;
			head.parent = man.transform;
			head.gameObject.AddComponent<CopyParent>().parent = man.animController.AnimSystem.transform;
			mouse = Mouse(out cursor);
			mouse.MouseGraphic = cursor;
			mouse.LeftAxis = true;
		});
		PlatformLevel.SkipIntro();
		CharacterController2D body = PlatformLevel.Man;
		PlatformLevel.StandOn(new GameObject("Ground").AddComponent<BoxCollider>());
		Driver.Step(5);

		// Up, then far to the left: (0, 5) + (-10, 0) is held on the 10 unit outer ring.
		Move(0f, 4f, Driver.Step);
		Assert.Equal(new Vector3(0, 5, 0), cursor.position - head.position);
		Move(-40f, 0f, Driver.Step);
		Assert.Equal(10f, (cursor.position - head.position).magnitude, 3);
		Assert.Equal(-0.8944f, mouse.X, 3);
		Assert.Equal(0.4472f, mouse.Y, 3);
		Driver.Step(30);
		Assert.True((body.GetThrowDir() - new Vector3(mouse.X, mouse.Y, 0)).magnitude < 1e-4f);
		Assert.True(Vector3.Dot(body.ThrowGuide.up, body.GetThrowDir()) > 0.999f);
		Assert.True(body.transform.forward.x < 0); // turned to face the aim

		// The right button jumps; the left stick hands control back to the pad.
		Driver.SetMouseButton(1, true);
		Driver.Step(2);
		Assert.True(PlatformLevel.Sound.JumpSound.isPlaying);
		Driver.SetMouseButton(1, false);
		Driver.SetAxis("Horizontal", 0.5f);
		Driver.Step();
		Assert.False(mouse.IsMouseActive());
		Assert.False(cursor.gameObject.activeSelf);
	}

	[Fact]
	public void OnlyAMoveOverHalfAUnitStartsMouseModeAndAClickHeldThroughTheIntroIsIgnored()
	{
		GolfTests.Hole hole = new GolfTests.Hole(new Vector3(100, 0, 0));
		MouseInputSystem mouse = Mouse(out Transform cursor);
		mouse.MouseGraphic = cursor;
		hole.Frames(1);
		Move(-2f, 2f, hole.Frames); // left and up, each by exactly 0.5 after sensitivity
		Assert.False(mouse.IsMouseActive());
		Assert.Equal(Vector3.zero, cursor.position);

		Driver.SetMouseButton(0, true);
		Move(0f, 40f, hole.Frames);
		Assert.True(mouse.IsMouseActive());
		Assert.Equal(1f, mouse.Y, 4);
		Assert.False(mouse.LeftMouse);
		hole.Press("Fire1"); // skips the intro and hands back to the pad
		Assert.False(mouse.IsMouseActive());

		Move(0f, 4f, hole.Frames);
		Assert.False(mouse.LeftMouse); // still held since the intro
		Driver.SetMouseButton(0, false);
		hole.Frames(1);
		Driver.SetMouseButton(0, true);
		hole.Frames(1);
		Assert.True(mouse.LeftMouse);
	}
}
