using UnityEngine;
using Xunit;
using static TestGame;

// Dodgeball: characters throw balls through DodgeBallManager and the throw clip, an armed
// ball kills and scores for its thrower, balls on the ground are picked up, the AI plays empty
// slots, pickups give power-ups, the match ends at NumPointsToWin and DodgeBallReset starts anew.
public class DodgeBallTests
{
	const string Arena = "GD Arena1";

	// One character as the arena holds it: body, throw clip, hand, ragdoll, guide, and the AI that
	// takes over when nobody joined its slot.
	static CharacterController2D MakeCharacter(int id, float x)
	{
		Rigidbody body = Make<Rigidbody>("Character" + id, new Vector3(x, 3, 0));
		body.transform.rotation = Quaternion.LookRotation(x < 0 ? Vector3.right : Vector3.left, Vector3.up);
		body.useGravity = false; // the gravity centre pulls instead
		body.gameObject.AddComponent<CapsuleCollider>();
		CharacterController2D c = body.gameObject.AddComponent<CharacterController2D>();
		c.PlayerID = id;
		c.EnableThrow = true;
		c.animController = c.gameObject.AddComponent<CharacterAnimationController>();
		GameObject model = Child("Model", c.transform);
		c.animController.AnimSystem = model.AddComponent<Animation>();
		c.animController.HandTrans = Child("Hand", model.transform, new Vector3(0, 2, 0)).transform;
		c.animController.LFoot = Child("LFoot", model.transform).transform;
		c.animController.RFoot = Child("RFoot", model.transform).transform;
		c._skinnedMesh = model.AddComponent<SkinnedMeshRenderer>();
		c._skinnedMesh.sharedMaterial = new Material(Shader.Find("Character"));
		c.ragdollRoot = Child("Ragdoll", c.transform);
		c.ThrowGuide = Child("ThrowGuide", c.transform).transform;
		c.gameObject.AddComponent<DodgeBallAI>();
		return c;
	}

	// The arena: a flat floor (gravity up from the segment), sounds, camera, level logic, the
	// characters, six parked balls, the manager, score and ball labels, and the pickup spawner.
	static void BuildArena(int players)
	{
		GravityCentre floor = Make<GravityCentre>("Floor");
		floor.mode = GravityCentre.GravMode.Plane;
		floor.pointList = new[] { Child("A", floor.transform, new Vector3(-100, 0, 0)).transform, Child("B", floor.transform, new Vector3(100, 0, 0)).transform };

		Sounds();

		Camera cam = Make<Camera>("Main Camera", new Vector3(0, 10, -60));
		cam.gameObject.tag = "MainCamera";
		FollowCam2D follow = cam.gameObject.AddComponent<FollowCam2D>();
		follow.mode = FollowCam2D.CameraTrackMode.DodgeBall;
		follow.introMode = FollowCam2D.CameraIntroMode.None;

		LevelLogic logic = Logic(GameLevelType.eLevelDodgeBall, LevelLogic.MPGameType.eDodgeBall);

		CharacterController2D[] characters = new CharacterController2D[players];
		for (int i = 0; i < players; i++) characters[i] = MakeCharacter(i, -15 + 30 * i);

		DodgeBall[] balls = new DodgeBall[6];
		for (int i = 0; i < balls.Length; i++)
		{
			Rigidbody body = Make<Rigidbody>("Ball" + i);
			body.useGravity = false;
			body.gameObject.AddComponent<SphereCollider>();
			body.gameObject.AddComponent<MeshRenderer>();
			body.gameObject.AddComponent<TrailRenderer>();
			balls[i] = body.gameObject.AddComponent<DodgeBall>();
		}
		DodgeBallManager manager = Make<DodgeBallManager>("DodgeBallManager");
		manager.Dodgeballs = balls;
		manager.Players = characters;

		for (int i = 0; i < players; i++)
		{
			Make<TextMesh>("Score" + i).gameObject.AddComponent<MPScore>().PlayerID = i;
			MPScore count = Make<TextMesh>("Balls" + i).gameObject.AddComponent<MPScore>();
			count.PlayerID = i;
			count._type = MPScore.DataType.eBalls;
		}

		DodgeBallPickupSpawner spawner = Make<DodgeBallPickupSpawner>("PickupSpawner");
		spawner.PickupSpawnDelay = 1f;
		spawner.Pickups = new DodgeBallPickup[4];
		for (int i = 0; i < 4; i++)
		{
			DodgeBallPickup p = Make<DodgeBallPickup>("Pickup" + i, new Vector3(-30 + 20 * i, 3, 0));
			p.gameObject.AddComponent<MeshRenderer>();
			p.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			p.typeMats = new[] { new Material(Shader.Find("Pickup")) { name = "Speed" }, new Material(Shader.Find("Pickup")) { name = "Jump" }, new Material(Shader.Find("Pickup")) { name = "Shield" } };
			p.gameObject.SetActive(false);
			spawner.Pickups[i] = p;
		}
	}

	static CharacterController2D Player(int id)
	{
		foreach (CharacterController2D c in Object.FindObjectsOfType<CharacterController2D>()) if (c.PlayerID == id) return c;
		return null;
	}

	static string Label(int id, MPScore.DataType type)
	{
		foreach (MPScore s in Object.FindObjectsOfType<MPScore>()) if (s.PlayerID == id && s._type == type) return s.GetComponent<TextMesh>().text;
		return null;
	}

	static DodgeBall Thrown()
	{
		foreach (DodgeBall b in Object.FindObjectsOfType<DodgeBall>()) if (b.ballState == DodgeBall.DodgeBallState.eBallThrown) return b;
		return null;
	}

	static void StartMatch(int players)
	{
		Driver.SetScene(Arena, () => BuildArena(players));
		Application.LoadLevel(Arena);
		Driver.Step(482); // the versus intro cannot be skipped: 8 seconds
		Assert.False(Object.FindObjectOfType<LevelLogic>().IsInputLocked());
	}

	// Aims with the right stick and holds the bumper until the throw clip lets the ball go.
	static DodgeBall Throw(string pad, float aimX)
	{
		Driver.SetAxis(pad + "Horizontal2", aimX);
		Driver.SetButton(pad + "RBumber", true);
		for (int i = 0; i < 60 && Thrown() == null; i++) Driver.Step();
		Driver.SetButton(pad + "RBumber", false);
		Driver.SetAxis(pad + "Horizontal2", 0f);
		return Thrown();
	}

	// What the physics engine sends to both when a ball meets a character.
	static void Hit(DodgeBall ball, GameCharacter who)
	{
		Driver.Send(ball.gameObject, "OnCollisionEnter", new Collision(who.GetComponent<Collider>()));
		Driver.Send(who.gameObject, "OnCollisionEnter", new Collision(ball.GetComponent<Collider>()));
	}

	[Fact]
	public void AThrownBallKillsScoresAndTheMatchEndsAtTheTarget()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, true, false, false };
		MultiPlayerStaticData.NumPointsToWin = 1;
		Driver.SetScene("DodgeBallPostGame", () =>
			Make<TextMesh>("Winner").gameObject.AddComponent<ShowWinningPlayer>()._gameType = ShowWinningPlayer.GameType.eDodgeBall);
		Driver.SetScene("dodgeballlevelsel", () => Make<DodgeBallReset>());
		StartMatch(2);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Balls) + "3", Label(1, MPScore.DataType.eBalls));

		DodgeBall ball = Throw("P2", -1f);
		Assert.Same(Player(1), ball.Owner);
		Assert.True(ball.GetVelocity().x < -50f);
		Driver.Step(20);
		Assert.True(ball.transform.position.x < 0f);
		Hit(ball, Player(0));
		Driver.Step();
		Assert.False(Player(0).alive);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.PLAYER_ABRV) + "2: 1", Label(1, MPScore.DataType.eScore));
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Balls) + "2", Label(1, MPScore.DataType.eBalls));

		// The ball rests where it fell; the thrower runs over it and has it back.
		Assert.Equal(DodgeBall.DodgeBallState.eBallPickup, ball.ballState);
		Driver.Send(ball.gameObject, "OnTriggerEnter", Player(1).GetComponent<Collider>());
		Driver.Step();
		Assert.Equal(DodgeBall.DodgeBallState.eBallInactive, ball.ballState);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Balls) + "3", Label(1, MPScore.DataType.eBalls));

		Driver.Step(125); // the results fade
		Assert.Equal("DodgeBallPostGame", Application.loadedLevelName);
		Driver.Step();
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.Player) + " 2 " + Loc(LocalisationManager.KeyIndexes.Wins), Object.FindObjectOfType<ShowWinningPlayer>().GetComponent<TextMesh>().text);

		Application.LoadLevel("dodgeballlevelsel");
		Driver.Step();
		StartMatch(2);
		Assert.Equal(Loc(LocalisationManager.KeyIndexes.PLAYER_ABRV) + "2: 0", Label(1, MPScore.DataType.eScore));
	}

	[Fact]
	public void OnlyAnArmedBallKillsYourOwnCostsAPointAndAGroundBallIsCollected()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, true, false, false };
		StartMatch(2);

		DodgeBall ball = Throw("", 1f);
		Hit(ball, Player(1)); // the frame it leaves the hand: not armed yet
		Driver.Step();
		Assert.True(Player(1).alive);
		Assert.Equal(DodgeBall.DodgeBallState.eBallThrown, ball.ballState);

		Driver.Step(5);
		Hit(ball, Player(0)); // back onto its thrower
		Driver.Step();
		Assert.False(Player(0).alive);
		Assert.Equal(-1, DodgeBallManager.GetScore(0));

		Hit(ball, Player(1)); // a ball on the ground does not kill; it is picked up
		Driver.Step();
		Assert.True(Player(1).alive);
		Assert.Equal(4, DodgeBallManager.GetNumBalls(1));
		Assert.Equal(0, DodgeBallManager.GetScore(1));
	}

	[Fact]
	public void TheAIThrowsForAnEmptySlotAndWithoutAutoAIExtraSlotsStayEmpty()
	{
		Fresh();
		MultiPlayerStaticData.AutoAI = false;
		StartMatch(3);
		Assert.Null(Player(2)); // its object was switched off

		for (int i = 0; i < 60 && Thrown() == null; i++) Driver.Step();
		DodgeBall ball = Thrown();
		Assert.Same(Player(1), ball.Owner);
		Assert.True(ball.GetVelocity().x < -50f); // at player 1
		Assert.Equal(3, DodgeBallManager.GetNumBalls(0));
		// It stands its ground while its own balls fly away from it, the next one above its middle.
		Driver.Step(45);
		Assert.Equal(15f, Player(1).transform.position.x, 0);
	}

	// Waits for the spawner to bring out a pickup of that type, then runs the player into it.
	static DodgeBallPickup Collect(DodgeBallPickup.DodgeBallPickupType type, int player)
	{
		for (int i = 0; i < 3000; i++)
		{
			Driver.Step();
			foreach (DodgeBallPickup p in Object.FindObjectsOfType<DodgeBallPickup>())
				if (p._Type == type && p.transform.localScale.x > 0.5f)
				{
					Driver.Send(p.gameObject, "OnTriggerEnter", Player(player).GetComponent<Collider>());
					return p;
				}
		}
		return null;
	}

	[Fact]
	public void PickupsSpawnWhenOnAndGiveSpeedAndAShieldForFiveSeconds()
	{
		Fresh();
		MultiPlayerStaticData.PlayersJoined = new[] { true, true, false, false };
		MultiPlayerStaticData.EnablePickups = false;
		StartMatch(2);
		Driver.Step(120);
		Assert.Empty(Object.FindObjectsOfType<DodgeBallPickup>());

		MultiPlayerStaticData.EnablePickups = true;
		DodgeBallPickup speed = Collect(DodgeBallPickup.DodgeBallPickupType.SpeedUp, 1);
		Assert.Equal("Speed", speed.GetComponent<MeshRenderer>().sharedMaterial.name);
		Driver.Step(15);
		Assert.False(speed.gameObject.activeSelf); // shrunk away
		Collect(DodgeBallPickup.DodgeBallPickupType.Shield, 0);

		Driver.SetAxis("Horizontal", 1f);
		Driver.SetAxis("P2Horizontal", -1f);
		Driver.Step(30);
		Driver.SetAxis("Horizontal", 0f);
		Driver.SetAxis("P2Horizontal", 0f);
		Assert.InRange(Player(0).GetComponent<Rigidbody>().velocity.x, 19f, 20.1f);
		Assert.InRange(Player(1).GetComponent<Rigidbody>().velocity.x, -35.1f, -33f);

		DodgeBall ball = Throw("P2", -1f);
		Driver.Step(10);
		Hit(ball, Player(0));
		Driver.Step();
		Assert.True(Player(0).alive);
		Assert.Equal(0, DodgeBallManager.GetScore(1));

		Driver.Step(300); // the shield has worn off
		ball = Throw("P2", -1f);
		Driver.Step(10);
		Hit(ball, Player(0));
		Driver.Step();
		Assert.False(Player(0).alive);
		Assert.Equal(1, DodgeBallManager.GetScore(1));
	}
}
