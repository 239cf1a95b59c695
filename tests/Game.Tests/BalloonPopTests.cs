using UnityEngine;
using Xunit;
using static TestGame;

// Balloon pop: legs pop balloons in a ring arena, labels count, the match ends at
// NumPopToWin and the post-game screen names the winner.
public class BalloonPopTests
{
	BalloonPopManager manager;
	LegsBalloon[] balloons;
	MrLegController[] legs;
	TextMesh[] labels;

	public BalloonPopTests()
	{
		Fresh();
	}

	// The ring arena with two players, two balloons, two score labels and the winner screen.
	void BuildArena()
	{
		Make<GravityCentre>("Ring").mode = GravityCentre.GravMode.PointRepel;

		Sounds();
		Make<ParticleSystem>("Particles").gameObject.AddComponent<ParticleEffect>();

		LevelLogic logic = Logic(GameLevelType.eBalloonPop, LevelLogic.MPGameType.eBalloonPop);
		logic.IntroExtraDelay = 0f;

		legs = new MrLegController[] { LegRig(0, null, new Vector3(-20, -40, 0)), LegRig(1, null, new Vector3(20, -40, 0)) };

		FollowCam2D follow = Make<Camera>("Camera", new Vector3(0, 0, -100)).gameObject.AddComponent<FollowCam2D>();
		follow.mode = FollowCam2D.CameraTrackMode.Locked;
		follow.introMode = FollowCam2D.CameraIntroMode.None;
		follow.DoFixAspect = false;
		follow.followTarget = legs[0].body.transform;

		balloons = new LegsBalloon[] {
			Make<SphereCollider>("Balloon", new Vector3(0, 5, 0)).gameObject.AddComponent<LegsBalloon>(),
			Make<SphereCollider>("Balloon", new Vector3(0, -5, 0)).gameObject.AddComponent<LegsBalloon>() };
		manager = Make<BalloonPopManager>("BalloonPopManager");

		labels = new TextMesh[2];
		for (int i = 0; i < 2; i++)
		{
			labels[i] = Make<TextMesh>("Score" + i);
			labels[i].gameObject.AddComponent<BalloonPopScore>().playerID = i;
		}

		Driver.SetScene("BalloonPopPostGame", () =>
		{
			Make<TextMesh>("Winner").gameObject.AddComponent<ShowWinningPlayer>()._gameType = ShowWinningPlayer.GameType.eBalloonPop;
		});
	}

	// What the physics engine delivers when a foot's collider touches the balloon (only one in play).
	static void Touch(LegsBalloon balloon, MrLegController player)
	{
		Assert.True(balloon.gameObject.activeInHierarchy);
		Driver.Send(balloon.gameObject, "OnCollisionEnter", new Collision(player.rFoot.GetComponent<Collider>()));
	}

	static string Label(int player, int pops)
	{
		return Loc(LocalisationManager.KeyIndexes.PLAYER_ABRV) + player + ": " + pops;
	}

	[Fact]
	public void PoppingToTheTargetEndsTheMatchAndNamesTheWinner()
	{
		MultiPlayerStaticData.NumPopToWin = 3;
		BuildArena();
		StepSeconds(4.1f); // the countdown

		Touch(balloons[0], legs[1]);
		Touch(balloons[1], legs[0]);
		Driver.Step();
		Assert.False(balloons[0].gameObject.activeSelf);
		Assert.Equal(Label(1, 1), labels[0].text);
		Assert.Equal(Label(2, 1), labels[1].text);

		// Both balloons are popped; player 2's next two pops need them back.
		StepSeconds(2.1f);
		Touch(balloons[0], legs[1]);
		Driver.Step();
		StepSeconds(2.1f);
		Touch(balloons[0], legs[1]);
		Driver.Step();
		Assert.Equal(Label(2, 3), labels[1].text);
		Assert.True(manager.GameOver);

		StepSeconds(2.1f); // the results fade
		Assert.Equal("BalloonPopPostGame", Driver.LoadedScenes[Driver.LoadedScenes.Count - 1]);
		Driver.Step();
		string expected = Loc(LocalisationManager.KeyIndexes.Player) + " 2 " + Loc(LocalisationManager.KeyIndexes.Wins);
		Assert.Equal(expected, Object.FindObjectOfType<ShowWinningPlayer>().GetComponent<TextMesh>().text);
	}

	[Fact]
	public void PoppedBalloonComesBackAtItsStartAndCountsAgain()
	{
		BuildArena();
		StepSeconds(4.1f);
		Vector3 start = new Vector3(0, 5, 0);
		Assert.NotEqual(start, balloons[0].transform.position); // it drifts

		Touch(balloons[0], legs[0]);
		StepSeconds(1.9f);
		Assert.False(balloons[0].gameObject.activeSelf);
		StepSeconds(0.2f);
		Assert.True(balloons[0].gameObject.activeSelf);
		// Back near its start (it popped about 17 units further out) and drifting again.
		Assert.True(Vector3.Distance(start, balloons[0].transform.position) < 3f);

		Touch(balloons[0], legs[0]);
		Driver.Step();
		Assert.Equal(Label(1, 2), labels[0].text);
	}

	[Fact]
	public void PopsAfterTheMatchIsWonDoNotCount()
	{
		MultiPlayerStaticData.NumPopToWin = 1;
		BuildArena();
		StepSeconds(4.1f);

		Touch(balloons[0], legs[0]);
		Touch(balloons[1], legs[1]);
		Driver.Step();

		Assert.Equal(0, BalloonPopManager.GetWinner());
		Assert.Equal(Label(2, 0), labels[1].text);
	}
}
