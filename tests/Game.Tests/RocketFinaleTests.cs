using UnityEngine;
using Xunit;
using static TestGame;

// The rocket finale: the finale scene as it holds it (LevelLogic with its texts, fade plane and a
// diamond out of reach, the FinaleRocket with the woman aboard and the space man, the tunnel of scrolling
// sections, the follow camera, RocketFinaleLogic with its credits, final effects and final camera spot, the
// explosion effects); the tunnel game, the fly-out, the explosion, the saved completion, the credits and the
// level completed.
public class RocketFinaleTests
{
	const int Second = 60;
	const string Scene = "RocketFinale";

	static LevelLogic logic;
	static RocketFinaleLogic finale;
	static FinaleRocket rocket;
	static SpaceManExit spaceMan;
	static ShipTunnelSection wall, obstacle;
	static FollowCam2D cam;
	static ParticleSystem explode, blast;

	static GameObject Hidden(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	static ShipTunnelSection Section(GameObject tunnel, ShipTunnelSection.SectionType type, float z)
	{
		ShipTunnelSection s = Make<BoxCollider>(type.ToString(), new Vector3(0f, 20f, z), tunnel.transform).gameObject.AddComponent<ShipTunnelSection>();
		s._Type = type;
		return s;
	}

	// Loads the finale (the last rocket level, as the level select leaves it), plays its first frames and
	// skips the intro.
	static void StartFinale()
	{
		Fresh();
		LevelUnlockLogic.SetCurrentLevel(21, GameLevelType.eLevelRocket);
		Driver.SetScene(Scene, BuildFinale);
		Application.LoadLevel(Scene);
		Driver.Step(2);
		Driver.Press("Fire1");
	}

	static void BuildFinale()
	{
		rocket = Make<FinaleRocket>("Rocket");
		rocket.gameObject.AddComponent<MeshRenderer>();
		rocket.gameObject.AddComponent<ParticleSystem>();
		rocket.gameObject.AddComponent<BoxCollider>();
		rocket._Woman = Child("Woman", rocket.transform);
		spaceMan = Make<SpaceManExit>("SpaceMan", new Vector3(0f, 1f, 0f), rocket.transform);

		GameObject tunnel = new GameObject("Tunnel");
		wall = Section(tunnel, ShipTunnelSection.SectionType.eBGObject, 0f);
		obstacle = Section(tunnel, ShipTunnelSection.SectionType.eObsticalObject, 100f);

		cam = Make<FollowCam2D>("Camera", new Vector3(0f, 0f, -30f));
		cam.followTarget = rocket.transform;
		cam.introMode = FollowCam2D.CameraIntroMode.None;

		finale = Make<RocketFinaleLogic>();
		finale._camera = cam;
		finale._Tunnel = tunnel;
		finale._spaceMan = spaceMan;
		finale._credits1 = Hidden("Credits1");
		finale._credits2 = Hidden("Credits2");
		finale._credits3 = Hidden("Credits3");
		finale.FinalEffects = Hidden("FinalEffects");
		finale.FinalCamTrans = Child("FinalCam", null, new Vector3(0f, 50f, 200f)).transform;
		explode = Make<RocketFinaleExplode>().gameObject.AddComponent<ParticleSystem>();
		blast = Make<ParticleEffect>().gameObject.AddComponent<ParticleSystem>();

		Make<SphereCollider>("Diamond", new Vector3(0f, 500f, 0f)).gameObject.AddComponent<PickUp>();
		logic = Logic(GameLevelType.eLevelRocket);
		logic.DieText = Make<TextMesh>("DieText").gameObject;
	}

	static void Hit(ShipTunnelSection section, string message = "OnCollisionEnter")
	{
		Driver.Send(section.gameObject, message, new Collision(rocket.GetComponent<Collider>()));
	}

	[Fact]
	public void TheTunnelScrollsAndRecyclesItsSectionsGivingObstaclesARandomGap()
	{
		StartFinale();
		Driver.Step(10);
		Assert.Equal(-50f, wall.transform.position.z, 2);
		Assert.Equal(50f, obstacle.transform.position.z, 2);
		Driver.Step(30);
		Assert.Equal(new Vector3(0f, 20f, 2000f), wall.transform.position);
		int[] gapsY = { -30, -18, -6, 6, 18, 30 }, gapsX = { -37, -22, -7, 8, 23, 38 };
		bool across = false, upright = false;
		for (int n = 0; n < 3; n++)
		{
			float z = obstacle.transform.position.z;
			Driver.Step((int)System.Math.Round((z + 200f) / 5f));
			Vector3 p = obstacle.transform.position;
			Assert.Equal(2000f, p.z, 1);
			if (obstacle.transform.up == Vector3.up)
			{
				across = true;
				Assert.Equal(0f, p.x);
				Assert.Contains((int)p.y, gapsY);
				Assert.Equal(new Vector3(90f, 12f, 30f), obstacle.transform.localScale);
			}
			else
			{
				upright = true;
				Assert.Equal(0f, p.y);
				Assert.Contains((int)p.x, gapsX);
				Assert.Equal(new Vector3(70f, 15f, 30f), obstacle.transform.localScale);
				Assert.True(obstacle.transform.up == Vector3.left);
			}
		}
		Assert.True(across && upright);
	}

	[Fact]
	public void TheStickSteersTheRocketInsideItsBoxAndTiltsItsNose()
	{
		StartFinale();
		ParticleSystem exhaust = rocket.GetComponent<ParticleSystem>();
		int puffs = exhaust.EmittedCount;
		// Half a stick is full steer; up at a quarter is half as much.
		Driver.SetAxis("Horizontal", 0.5f);
		Driver.SetAxis("Vertical", 0.25f);
		Driver.Step(10);
		Vector3 p = rocket.transform.position;
		Assert.True(p.x > 3f);
		Assert.Equal(2f, p.x / p.y, 3);
		Assert.True(rocket.transform.up.x > 0.3f && rocket.transform.up.z > 0.8f);
		Assert.Equal(puffs + 5 * 10, exhaust.EmittedCount);
		Driver.SetAxis("Vertical", 1f);
		Driver.Step(60);
		Assert.Equal(new Vector3(40f, 30f, 0f), rocket.transform.position);

		// The edge stops the rocket but not its speed: pulling back takes a while to tell.
		Driver.SetAxis("Horizontal", -1f);
		Driver.SetAxis("Vertical", 0f);
		Driver.Step(5);
		Assert.Equal(40f, rocket.transform.position.x);
		Driver.Step(30);
		Assert.True(rocket.transform.position.x < 40f);
		Assert.Equal(30f, rocket.transform.position.y);
	}

	[Fact]
	public void AnObstacleKillsTheRocketItTouchesAWallDoesNotAndTheFinaleRestarts()
	{
		StartFinale();
		Hit(wall);
		Assert.True(rocket.alive);

		Hit(obstacle, "OnCollisionStay");
		Assert.False(rocket.alive);
		Assert.False(rocket.GetComponent<MeshRenderer>().enabled);
		Assert.False(rocket._Woman.activeSelf);
		Assert.Equal(20, blast.EmittedCount);
		Hit(obstacle);
		Assert.Equal(20, blast.EmittedCount);

		Driver.Step(2);
		float z = wall.transform.position.z;
		int puffs = rocket.GetComponent<ParticleSystem>().EmittedCount;
		Driver.Step();
		Assert.Equal(z, wall.transform.position.z);
		Assert.Equal(puffs, rocket.GetComponent<ParticleSystem>().EmittedCount);
		Driver.Step(2 * Second);
		Assert.Equal(new[] { Scene, Scene }, Driver.LoadedScenes);
		Assert.True(rocket.alive);
	}

	[Fact]
	public void AfterTheTunnelTheRocketFliesOutExplodesTheCampaignIsSavedAndCreditsRollToTheLevelSelect()
	{
		StartFinale();
		// Sections stop coming round after 25 seconds.
		Driver.Step(30 * Second + 45);
		Assert.True(wall.transform.position.z < -200f);
		Assert.True(finale._Tunnel.activeSelf);

		// At 32 seconds the tunnel goes and the rocket boosts out, 2 a step; the space man lets go.
		Driver.Step(2 * Second);
		Assert.False(finale._Tunnel.activeSelf);
		float z = rocket.transform.position.z;
		Driver.Step(Second);
		Assert.Equal(z + 2f * Second, rocket.transform.position.z, 1);
		Assert.Null(spaceMan.transform.parent);
		Assert.True(spaceMan.transform.position.z < -20f);
		Driver.Step(Second);
		Assert.False(spaceMan.gameObject.activeSelf);

		// The camera heads for its final spot; at 2.75 seconds the rocket bursts, five times over.
		Driver.Step(2 * Second + 30);
		Assert.Equal(FollowCam2D.CameraTrackMode.Free, cam.mode);
		Assert.True(cam.transform.position.y > 40f);
		Assert.False(rocket.gameObject.activeSelf);
		Assert.InRange(explode.EmittedCount, 900, 1000);
		Assert.Equal(0, LevelUnlockLogic.gameCompletedRocket);

		// At 4 seconds the campaign is completed and saved.
		Driver.Step(Second + 30);
		Assert.True(finale.FinalEffects.activeSelf);
		Assert.Equal(0f, LevelUnlockLogic.GetBestLevelTime(21, GameLevelType.eLevelRocket));
		Assert.False(finale._credits1.activeSelf);

		Driver.Step(5 * Second);
		Assert.True(finale._credits1.activeSelf);
		Assert.False(finale._credits2.activeSelf);
		Driver.Step(3 * Second);
		Assert.True(finale._credits2.activeSelf && finale._credits3.activeSelf);

		Driver.Step(17 * Second);
		Assert.True(logic.IsInputLocked());
		Assert.Equal(0f, Time.timeScale);
		// Frozen, the finale no longer pulls the camera back.
		float camZ = cam.transform.position.z;
		Driver.Step(Second);
		Assert.Equal(camZ, cam.transform.position.z);
		Driver.Step(3 * Second);
		Assert.Equal("thrustlevelsel", Application.loadedLevelName);

		string data = Driver.DataPath;
		Fresh(data);
		LevelUnlockLogic.Load();
		Assert.Equal(1, LevelUnlockLogic.gameCompletedRocket);
		Assert.Equal(0f, LevelUnlockLogic.GetBestLevelTime(21, GameLevelType.eLevelRocket));
	}
}
