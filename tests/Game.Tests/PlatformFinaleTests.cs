using UnityEngine;
using Xunit;

// Job 10, the platform campaign's finale: FinalLevelLogic's timeline (the big diamond, the
// diamonds given, the robot waking and walking, the credits), the campaign saved as completed and
// the level completed; the rolling road that respawns while the level is played and kills the
// character it reaches.
public class PlatformFinaleTests
{
	static FinalLevelLogic Finale;

	static GameObject Put(string name, Vector3 pos)
	{
		var go = new GameObject(name);
		go.transform.position = pos;
		return go;
	}

	/// <summary>The final level: a platform level whose character flies on rails (forceSpecial),
	/// with the finale's logic, big diamond, robot, credits and end music, and the given roads.</summary>
	static void LoadFinale(params Vector3[] roads)
	{
		TestGame.Fresh();
		PlatformLevel.Load("FinalLevel", () =>
		{
			PlatformLevel.Man.forceSpecial = true;
			Finale = Put("Finale", Vector3.zero).AddComponent<FinalLevelLogic>();
			Finale.BigDiamond = Put("BigDiamond", new Vector3(0, 0, 400)).transform;
			Finale._particleSystem = Put("Glow", Vector3.zero).AddComponent<ParticleSystem>();
			Finale._particleSystem.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Glow"));
			Finale.credits = Put("Credits", Vector3.zero).transform;
			Finale.credits2 = Put("Credits2", Vector3.zero).transform;
			Finale.credits.gameObject.SetActive(false);
			Finale.credits2.gameObject.SetActive(false);
			Finale.Robot = Put("Robot", new Vector3(20, 0, 10));
			Finale.Robot.AddComponent<Animation>().AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, "Walk");
			Finale.Robot.AddComponent<MoveToPoint>().TargetTrans = Put("RobotSpot", new Vector3(5, 0, 0)).transform;
			Finale.giveDiamondEffect = Put("Give", Vector3.zero).AddComponent<DiamondGiveEffect>();
			Finale.giveDiamondEffect.gameObject.AddComponent<ParticleSystem>();
			Finale.endMusic = Finale.gameObject.AddComponent<AudioSource>();
			foreach (Vector3 at in roads) Put("Road", at).AddComponent<RollingRoad>().transform.localScale = Vector3.one * 10;
		});
	}

	static void Seconds(float s) { Driver.Step(Mathf.CeilToInt(s * 60)); }

	[Fact]
	public void TheFinaleRunsItsTimelineSavesTheCampaignAndCompletesTheLevel()
	{
		LoadFinale();
		PlatformLevel.SkipIntro();
		Seconds(28.1f);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End, Finale.GetState());
		Seconds(8);
		Assert.True(Finale.endMusic.isPlaying);
		PlatformLevel.Logic.Pause();
		Driver.Step();
		Assert.False(Finale.endMusic.isPlaying);
		PlatformLevel.Logic.UnPause();
		Driver.Step();
		Assert.True(Finale.endMusic.isPlaying);
		Assert.True(PlatformLevel.Logic.IsInputLocked());
		Assert.True(Finale.BigDiamond.position.z < 400);
		for (int i = 0; i < 200 && Finale.GetState() == FinalLevelLogic.FinalLevelState.End; i++) Driver.Step();
		Assert.Equal(FinalLevelLogic.FinalLevelState.End2, Finale.GetState());
		Assert.Equal(new Vector3(0, -10, 0), Finale.BigDiamond.position);

		Collider stage = Put("Stage", Vector3.zero).AddComponent<BoxCollider>();
		PlatformLevel.StandOn(stage); // it lands on the stage
		Driver.Step(65);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End3, Finale.GetState());
		Assert.True(PlatformLevel.Man.animController.AnimSystem.IsPlaying("Give"));
		Assert.True(PlatformLevel.Man.forceSpecialAlt);

		Seconds(5.2f);
		Assert.Equal(7, Finale.giveDiamondEffect.GetComponent<ParticleSystem>().EmittedCount);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End4, Finale.GetState());
		Assert.True(Finale.Robot.GetComponent<Animation>().IsPlaying("Awake"));
		Seconds(3.2f);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End5, Finale.GetState());
		Assert.InRange(Finale._particleSystem.GetComponent<Renderer>().sharedMaterial.GetColor("_LightColour0").r, 1f, 1.05f); // faded in
		Seconds(1.5f);
		Assert.Equal(new Vector3(5, 0, 0), Finale.Robot.transform.position);
		Assert.True(Finale.Robot.GetComponent<Animation>().IsPlaying("Idle"));
		Seconds(2);
		Assert.True(Finale.Robot.GetComponent<Animation>().IsPlaying("HoldHand"));

		Seconds(2.6f);
		Assert.Equal(FinalLevelLogic.FinalLevelState.Credits, Finale.GetState());
		Assert.True(Finale.credits.gameObject.activeSelf);
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("GameCompleted"));
		Seconds(1.6f);
		Assert.True(Finale.credits2.gameObject.activeSelf);
		Seconds(7);
		Assert.Equal(0f, LevelUnlockLogic.GetBestLevelTime(LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelMan), GameLevelType.eLevelMan));
		Seconds(3.6f);
		Assert.Equal("FrontEnd", Driver.LoadedScenes[Driver.LoadedScenes.Count - 1]);
	}

	[Fact]
	public void RollingRoadsRollAtTheCharacterRespawnFarAwayAndKillTheCharacterTheyReach()
	{
		LoadFinale(new Vector3(40, 0, 0), new Vector3(0, 0, 60));
		RollingRoad[] roads = Object.FindObjectsOfType<RollingRoad>();
		Transform far = roads[0].transform, near = roads[1].transform;
		Driver.Step(10); // the intro: nothing rolls
		Assert.Equal(new Vector3(40, 0, 0), far.position);

		PlatformLevel.SkipIntro();
		Driver.Step(10);
		Assert.InRange(far.position.z, 960f, 1000f); // past z -32 it comes again from far away
		Assert.InRange(far.position.x, -50f, 50f);
		Assert.InRange(far.localScale.x, 5f, 25f);
		Assert.True(PlatformLevel.Man.alive);

		Driver.Step(10);
		Assert.False(PlatformLevel.Man.alive);
		Assert.Equal(new Vector3(40, 0, 0), far.position); // every road starts again
		Assert.InRange(near.position.z, 51f, 60f);
		Driver.Step(125);
		Assert.Equal(new[] { "FinalLevel", "FinalLevel" }, Driver.LoadedScenes);
	}
}
