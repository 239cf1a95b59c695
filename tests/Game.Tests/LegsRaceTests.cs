using UnityEngine;
using Xunit;
using static TestGame;

// Legs race: a racing level as its scene holds it (LevelLogic for eRace with its texts and fade
// plane, the game timer, the planet, sounds, the checkpoints and LegsPlayerConfig holding one camera rig
// prefab per player count). A rig holds per seat a leg rig (feet with LegsCollisionLink), its camera with
// the lap and position labels, and the LegsRacingManager holding the legs. Feet entering a checkpoint's
// trigger are delivered as the physics engine would.
public class LegsRaceTests
{
	static LegsRaceCheckPoint[] cps, rigCps;
	static LegsRacingManager manager;
	static MrLegController[] legs;
	static GameTimer timer;

	/// <summary>The camera rig prefab for a number of seats: legs, camera and labels per seat, and the
	/// manager with the legs and the rig's own checkpoints.</summary>
	static GameObject Rig(int seats, params LegsRaceCheckPoint[] own)
	{
		GameObject rig = Driver.Prefab(seats + "PlayerCamConfig");
		LegsRacingManager m = Child("RaceManager", rig.transform).AddComponent<LegsRacingManager>();
		m._Players = new MrLegController[seats];
		m._CheckPoints = own;
		for (int i = 0; i < seats; i++)
		{
			MrLegController l = m._Players[i] = LegRig(i, rig.transform, new Vector3(3 * i, 0, 0));
			GameObject cam = Child("Camera" + i, rig.transform, new Vector3(0, 5, -60));
			cam.AddComponent<Camera>();
			FollowCam2D follow = l._Camera = cam.AddComponent<FollowCam2D>();
			follow.followTarget = l.body.transform;
			follow.mode = FollowCam2D.CameraTrackMode.Locked;
			follow.introMode = FollowCam2D.CameraIntroMode.None;
			follow.DoFixAspect = false;
			Child("Lap", cam.transform).AddComponent<TextMesh>().gameObject.AddComponent<LegsRaceLapDisplay>().playerID = i;
			Child("Pos", cam.transform).AddComponent<TextMesh>().gameObject.AddComponent<LegsRacePosDisplay>().playerID = i;
		}
		return rig;
	}

	static LegsRaceCheckPoint CheckPoint(string name, Vector3 pos)
	{
		return Make<BoxCollider>(name, pos).gameObject.AddComponent<LegsRaceCheckPoint>();
	}

	/// <summary>Builds the level for the joined pads, plays its first frame and skips the intro.</summary>
	static void StartRace(bool[] joined, int laps = 3, bool sceneCheckPoints = true)
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = joined;
		MultiPlayerStaticData.NumLapsToWin = laps;
		Make<GravityCentre>("Planet", new Vector3(0, -100000, 0));
		Sounds();
		Make<ParticleSystem>("Particles").gameObject.AddComponent<ParticleEffect>();

		LevelLogic logic = Logic(GameLevelType.eRace, LevelLogic.MPGameType.eRace);
		timer = Make<TextMesh>("Timer").gameObject.AddComponent<GameTimer>();

		// A loop of three checkpoints about 100 apart, the start line first.
		cps = new[] { CheckPoint("Start", new Vector3(0, 0, 0)), CheckPoint("CP1", new Vector3(100, 0, 0)), CheckPoint("CP2", new Vector3(50, 90, 0)) };
		LegsRaceCheckPoint[] own = rigCps = new[] { CheckPoint("RigCP0", new Vector3(0, 0, 0)), CheckPoint("RigCP1", new Vector3(0, 100, 0)) };

		GameObject configObject = new GameObject("PlayerConfig");
		configObject.SetActive(false);
		LegsPlayerConfig config = configObject.AddComponent<LegsPlayerConfig>();
		config.singlePlayerCamConfig = Rig(1, own);
		config.TwoPlayerCamConfig = Rig(2, own);
		config.ThreePlayerCamConfig = Rig(3, own);
		config.FourPlayerCamConfig = Rig(4, own);
		config._checkpoints = sceneCheckPoints ? cps : new LegsRaceCheckPoint[0];
		configObject.SetActive(true);

		Driver.SetScene("RacingPostGame", () =>
		{
			Make<TextMesh>("RaceTime").gameObject.AddComponent<ShowRaceTime>()._type = GameLevelType.eRace;
			Make<TextMesh>("Winner").gameObject.AddComponent<ShowWinningPlayer>()._gameType = ShowWinningPlayer.GameType.eRacing;
		});

		manager = Object.FindObjectOfType<LegsRacingManager>();
		legs = manager._Players;
		Driver.Step();
		Driver.Press("Fire1");
	}

	static void Pass(int player, params int[] checkpoints)
	{
		foreach (int i in checkpoints) Enter(cps[i], legs[player].rFoot.GetComponent<Collider>());
		Driver.Step();
	}

	static void Enter(LegsRaceCheckPoint cp, Collider c) { Driver.Send(cp.gameObject, "OnTriggerEnter", c); }

	[Fact]
	public void TwoPlayersRaceTheLapsAndTheLeaderEndsItWithItsTime()
	{
		StartRace(new[] { true, true, false, false }, 2);
		Assert.Single(Object.FindObjectsOfType<LegsRacingManager>());
		Assert.Equal(2, legs.Length);
		Assert.Equal("Lap: 0/2", Label<LegsRaceLapDisplay>(0));

		Pass(0, 0);
		Pass(1, 0);
		Assert.Equal("Lap: 1/2", Label<LegsRaceLapDisplay>(0));
		Pass(1, 1, 2, 0);
		Assert.Equal("Lap: 2/2", Label<LegsRaceLapDisplay>(1));
		Assert.Equal("Pos: 1/2", Label<LegsRacePosDisplay>(1));
		Assert.Equal("Pos: 2/2", Label<LegsRacePosDisplay>(0));

		Driver.Step(30);
		Pass(1, 1, 2);
		Assert.Equal("Lap: 2/2", Label<LegsRaceLapDisplay>(1));
		Pass(1, 0);   // the third pass of the start line ends two laps
		float time = timer.timer;
		Driver.Step(121);   // the 2 s results fade; the clock has stopped
		Assert.Equal(time, timer.timer);
		Assert.Equal("RacingPostGame", Application.loadedLevelName);
		Driver.Step();
		Assert.Equal("Player 2 Wins", Object.FindObjectOfType<ShowWinningPlayer>().GetComponent<TextMesh>().text);
		Assert.Equal("Time: 0.58", Object.FindObjectOfType<ShowRaceTime>().GetComponent<TextMesh>().text);
	}

	// Pads 1 and 3 are an ordinary two-player game: the two-seat rig, seat 1 steered by pad 3.
	[Fact]
	public void PadsOneAndThreeSteerALegEachAndTheResultsNameTheWinnerAsItsMarkerDoes()
	{
		StartRace(new[] { true, false, true, false }, 1);
		Assert.Equal(new[] { 0, 2 }, System.Array.ConvertAll(legs, l => l.PlayerID)); // the markers read P1 and P3
		Driver.SetAxis("Horizontal", -1f);  // pad 1 reaches out left with its right foot
		Driver.SetAxis("P3Horizontal", 1f); // pad 3 across to the right (it rests at -1.5)
		Driver.Step(30);
		Assert.True(legs[0].rFoot.transform.position.x - legs[0].body.transform.position.x < -3f);
		Assert.True(legs[1].rFoot.transform.position.x - legs[1].body.transform.position.x > 1.5f);

		Pass(0, 0);
		Pass(1, 0, 1, 2);
		Assert.Equal("Lap: 1/1", Label<LegsRaceLapDisplay>(0));
		Assert.Equal("Pos: 1/2", Label<LegsRacePosDisplay>(1));
		Pass(1, 0);
		Driver.Step(122); // the results fade, then the results screen
		Assert.Equal("Player 3 Wins", Object.FindObjectOfType<ShowWinningPlayer>().GetComponent<TextMesh>().text);
	}

	// An arena whose AI legs hold the pads nobody joined; the rig holds a leg and a score label per seat.
	[Fact]
	public void WithPadsOneAndThreeOnlyTheSecondSeatsScoreLabelMovesToPadThree()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, false, true, false };
		LegRig(2, null, new Vector3(10, 0, 0));
		LegRig(3, null, new Vector3(20, 0, 0));
		GameObject rig = Driver.Prefab("2PlayerCamConfig");
		for (int i = 0; i < 2; i++)
		{
			LegRig(i, rig.transform, new Vector3(3 * i, 0, 0));
			Child("Score" + i, rig.transform).AddComponent<BalloonPopScore>().playerID = i;
		}
		GameObject configObject = new GameObject("PlayerConfig");
		configObject.SetActive(false);
		LegsPlayerConfig config = configObject.AddComponent<LegsPlayerConfig>();
		config.TwoPlayerCamConfig = rig;
		config._checkpoints = new LegsRaceCheckPoint[0];
		configObject.SetActive(true);
		Assert.Equal(new[] { 0, 2 }, System.Array.ConvertAll(Object.FindObjectsOfType<BalloonPopScore>(), s => s.playerID));
	}

	[Fact]
	public void OnlyTheNextCheckpointCountsAndOnlyForALeg()
	{
		StartRace(new[] { true, false, false, false });
		Pass(0, 0);
		Assert.Equal("Lap: 1/3", Label<LegsRaceLapDisplay>(0));
		Pass(0, 2, 0);   // skipping CP1, or going back over the start line, earns nothing
		Pass(0, 1, 0);
		Assert.Equal("Lap: 1/3", Label<LegsRaceLapDisplay>(0));
		Enter(cps[2], Make<SphereCollider>("Rock"));
		Pass(0, 2, 0);
		Assert.Equal("Lap: 2/3", Label<LegsRaceLapDisplay>(0));
		Assert.Equal("Pos: 1/1", Label<LegsRacePosDisplay>(0));
	}

	[Fact]
	public void PositionsGoByCheckpointsPassedThenByNearnessToTheNext()
	{
		StartRace(new[] { true, true, false, false });
		Pass(0, 0);
		Assert.Equal("Pos: 1/2", Label<LegsRacePosDisplay>(0));   // one start-line pass up
		Pass(1, 0);
		Assert.Equal("Pos: 1/2", Label<LegsRacePosDisplay>(1));   // level, but 3 nearer CP1
		Pass(0, 1);
		Assert.Equal("Pos: 1/2", Label<LegsRacePosDisplay>(0));
		Assert.Equal("Pos: 2/2", Label<LegsRacePosDisplay>(1));
	}

	[Fact]
	public void WithNoSceneCheckpointsTheRigKeepsItsOwn()
	{
		StartRace(new[] { true, false, false, false }, 3, false);
		Assert.Equal(rigCps, manager._CheckPoints);
		Pass(0, 0);
		Assert.Equal("Lap: 0/3", Label<LegsRaceLapDisplay>(0));
		Enter(rigCps[0], legs[0].lFoot.GetComponent<Collider>());
		Driver.Step();
		Assert.Equal("Lap: 1/3", Label<LegsRaceLapDisplay>(0));
	}
}
