using UnityEngine;
using Xunit;
using static TestGame;

// Rocket race: a rocket race level as its scene holds it (LevelLogic for eRocketRace with its
// texts and fade plane, the game timer, the planet, sounds, the explosion effect, the checkpoints, the
// level's LevelCPList, the AI's node loop, and RocketRacePlayerConfig holding one camera rig prefab per
// player count). Every rig holds four ships; the seats past the joined count carry RocketRaceAI, the
// others a camera with lap and position labels; the RocketRaceManager holds the ships. Ships entering a
// checkpoint's trigger are delivered as the physics engine would.
public class RocketRaceTests
{
	static RocketRaceCheckPoint[] cps;
	static RocketRaceManager manager;
	static SpaceShip[] ships;
	static AIRaceNode[] nodes;
	static GameTimer timer;

	static SpaceShip Ship(int id, Transform rig, bool ai)
	{
		SpaceShip ship = Make<SpaceShip>("Ship" + id, new Vector3(-10 * id, -5, 0), rig);
		ship.PlayerID = ship.TeamID = id;
		ship.gameObject.AddComponent<Rigidbody>().useGravity = false;
		ship.gameObject.AddComponent<MeshRenderer>();
		ship.gameObject.AddComponent<ParticleSystem>();
		ship.gameObject.AddComponent<BoxCollider>();
		if (ai) ship._AIController = ship.gameObject.AddComponent<RocketRaceAI>();
		return ship;
	}

	/// <summary>A camera rig prefab: four ships, a camera with lap and position labels for each of the
	/// first seats, and the manager holding the ships.</summary>
	static GameObject Rig(int seats)
	{
		GameObject rig = Driver.Prefab(seats + "PlayerCamConfig");
		RocketRaceManager m = Make<RocketRaceManager>("RaceManager", Vector3.zero, rig.transform);
		m._Players = new SpaceShip[4];
		for (int i = 0; i < 4; i++)
		{
			m._Players[i] = Ship(i, rig.transform, i >= seats);
			if (i >= seats) continue;
			FollowCam2D cam = Make<Camera>("Camera" + i, new Vector3(0, 0, -80), rig.transform).gameObject.AddComponent<FollowCam2D>();
			cam.followTarget = m._Players[i].transform;
			cam.mode = FollowCam2D.CameraTrackMode.Locked;
			cam.introMode = FollowCam2D.CameraIntroMode.None;
			cam.DoFixAspect = false;
			Make<TextMesh>("Lap", Vector3.zero, cam.transform).gameObject.AddComponent<RocketRaceLapDisplay>().playerID = i;
			Make<TextMesh>("Pos", Vector3.zero, cam.transform).gameObject.AddComponent<RocketRacePosDisplay>().playerID = i;
		}
		return rig;
	}

	/// <summary>Builds the level for the joined pads, plays its first frame and skips the intro.</summary>
	static void StartRace(bool[] joined, int laps = 3, bool levelList = true, bool autoAI = true)
	{
		Fresh();
		MultiPlayerStaticData.AutoAI = autoAI;
		MultiPlayerStaticData.PlayersJoined = joined;
		MultiPlayerStaticData.NumLapsToWin = laps;
		Make<GravityCentre>("Planet", new Vector3(0, -100000, 0));
		Sounds();
		Make<ParticleSystem>("Explosion").gameObject.AddComponent<ParticleEffect>();

		LevelLogic logic = Logic(GameLevelType.eRocketRace, LevelLogic.MPGameType.eRocketRace);
		logic.IntroExtraDelay = 0f;
		timer = Make<TextMesh>("Timer").gameObject.AddComponent<GameTimer>();

		// A square loop, the start line first; the AI flies a loop of nodes above it.
		cps = new RocketRaceCheckPoint[4];
		Vector3[] corners = { new Vector3(0, 0, 0), new Vector3(200, 0, 0), new Vector3(200, 200, 0), new Vector3(0, 200, 0) };
		for (int i = 0; i < 4; i++) cps[i] = Make<BoxCollider>("CP" + i, corners[i]).gameObject.AddComponent<RocketRaceCheckPoint>();
		AIRaceNodeSystem nodeSystem = Make<AIRaceNodeSystem>("AINodes");
		nodes = nodeSystem.AllNodes = new AIRaceNode[4];
		for (int i = 0; i < 4; i++) nodes[i] = Make<AIRaceNode>("Node" + i, corners[i] * 0.8f + new Vector3(20, 60, 0));
		if (levelList) Make<LevelCPList>().AllCheckPoints = cps;

		GameObject configObject = new GameObject("PlayerConfig");
		configObject.SetActive(false);
		RocketRacePlayerConfig config = configObject.AddComponent<RocketRacePlayerConfig>();
		config.singlePlayerCamConfig = Rig(1);
		config.TwoPlayerCamConfig = Rig(2);
		config.ThreePlayerCamConfig = Rig(3);
		config.FourPlayerCamConfig = Rig(4);
		config._checkpoints = levelList ? new RocketRaceCheckPoint[0] : new[] { cps[0], cps[2] };
		configObject.SetActive(true);

		Driver.SetScene("RocketRacePostGame", () =>
		{
			Make<TextMesh>("RaceTime").gameObject.AddComponent<ShowRaceTime>()._type = GameLevelType.eRocketRace;
			Make<TextMesh>("Winner").gameObject.AddComponent<ShowWinningPlayer>()._gameType = ShowWinningPlayer.GameType.eRocketRace;
		});

		manager = Object.FindObjectOfType<RocketRaceManager>();
		ships = (SpaceShip[])manager._Players.Clone();   // the seats in rig order
		Driver.Step(241);   // the 4 s countdown
	}

	static void Pass(int seat, params int[] checkpoints)
	{
		foreach (int i in checkpoints) Driver.Send(cps[i].gameObject, "OnTriggerEnter", ships[seat].GetComponent<Collider>());
		Driver.Step();
	}

	static void Place(int seat, Vector3 pos)
	{
		ships[seat].transform.position = pos;
		ships[seat].GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	[Fact]
	public void PadsOneAndThreeRaceAgainstTwoAIsAndTheWinnerEndsItWithItsTime()
	{
		StartRace(new[] { true, false, true, false }, 1);
		// Pad 3 takes seat 1 with its labels; the AI takes pad 2's place in seat 2.
		Assert.Equal(new[] { 0, 2, 1, 3 }, System.Array.ConvertAll(ships, s => s.PlayerID));
		Assert.Null(Label<RocketRaceLapDisplay>(1));
		Assert.Equal("Lap 0/1", Label<RocketRaceLapDisplay>(2));
		Driver.SetAxis("P3Horizontal", 1f);
		Driver.Step(10);
		Assert.True(ships[1].transform.up.x > 0.5f);
		Assert.Equal(Vector3.up, ships[0].transform.up);

		Pass(1, 0);
		Assert.Equal("Lap 1/1", Label<RocketRaceLapDisplay>(2));
		Pass(1, 1, 2, 3);
		Assert.Equal("Pos 1/4", Label<RocketRacePosDisplay>(2));
		Pass(1, 0);
		Assert.Equal("Finished", Label<RocketRaceLapDisplay>(2));
		Assert.Equal("Lap 0/1", Label<RocketRaceLapDisplay>(0));
		float time = timer.timer;
		Driver.Step(121);   // the 2 s results fade; the clock has stopped
		Assert.Equal(time, timer.timer);
		Assert.Equal("RocketRacePostGame", Application.loadedLevelName);
		Driver.Step();
		Assert.Equal("Player 3 Wins", Object.FindObjectOfType<ShowWinningPlayer>().GetComponent<TextMesh>().text);
		Assert.Equal("Time: 0.21", Object.FindObjectOfType<ShowRaceTime>().GetComponent<TextMesh>().text);
	}

	[Fact]
	public void UnjoinedSeatsFlyTheNodeLoopInOrder()
	{
		StartRace(new[] { true, false, false, false });
		var reached = new System.Collections.Generic.List<int>();
		for (int f = 0; f < 900 && reached.Count < 4; f++)
		{
			Driver.Step();
			for (int n = 0; n < 4; n++)
				if (Vector3.Distance(ships[3].transform.position, nodes[n].transform.position) < 30f && !reached.Contains(n)) reached.Add(n);
		}
		Assert.Equal(new[] { 0, 1, 2, 3 }, reached);
		Assert.Equal(Vector3.up, ships[0].transform.up);   // the player's seat is left alone
	}

	[Fact]
	public void WithoutAutoAITheAISeatsAreSwitchedOff()
	{
		StartRace(new[] { true, true, false, false }, 1, true, false);
		Assert.Equal(new[] { true, true, false, false }, System.Array.ConvertAll(ships, s => s.gameObject.activeSelf));
		Pass(1, 0, 1, 2, 3, 0);
		Assert.Equal("Pos 1/4", Label<RocketRacePosDisplay>(1));
		Assert.Equal("Finished", Label<RocketRaceLapDisplay>(1));
	}

	[Fact]
	public void PositionsRankEachPlayersOwnShipAfterTheSeatsAreSwapped()
	{
		StartRace(new[] { true, false, true, false });
		Pass(0, 0);
		Pass(1, 0);
		Place(0, new Vector3(100, 0, 0));
		Place(1, new Vector3(190, 0, 0));   // pad 3's ship, nearer CP1
		Place(2, new Vector3(-100, 0, 0));
		Driver.Step();
		Assert.Equal("Pos 1/4", Label<RocketRacePosDisplay>(2));
		Assert.Equal("Pos 2/4", Label<RocketRacePosDisplay>(0));
	}

	[Fact]
	public void WithoutALevelListTheConfigsCheckpointsCountInOrder()
	{
		StartRace(new[] { true, false, false, false }, 3, false);
		Pass(0, 0, 1, 3);   // CP1 and CP3 are not on this list
		Assert.Equal("Lap 1/3", Label<RocketRaceLapDisplay>(0));
		Pass(0, 0, 2, 0);   // back over the start line first: too early
		Assert.Equal("Lap 2/3", Label<RocketRaceLapDisplay>(0));
	}
}
