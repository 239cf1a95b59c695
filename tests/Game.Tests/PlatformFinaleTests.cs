/*
 * Builds the final platform level with the finale's objects, then advances frames and simulated
 * seconds to check FinalLevelLogic's states in order, from End through End2 to End5 and Credits,
 * ending on the FrontEnd scene. The finale objects are attached in the build callback passed to
 * PlatformLevel.Load, so LoadFinale must run before a test reads Finale. The roads test checks
 * that roads stay still during the intro, come back far away once they pass the character, kill it
 * on reaching it, and are placed again when the level reloads.
 */
using UnityEngine;
using Xunit;
using static TestGame;

// The platform campaign's finale: FinalLevelLogic's timeline (the big diamond, the
// diamonds given, the robot waking and walking, the credits), the campaign saved as completed and
// the level completed; the rolling road that respawns while the level is played and kills the
// character it reaches.
public class PlatformFinaleTests
{
	/// <summary>
	/// Assigned in the scene build callback, so it refers to the finale of the most recently built
	/// FinalLevel.
	/// </summary>
	static FinalLevelLogic Finale;

	/// <summary>The final level: a platform level whose character flies on rails (forceSpecial),
	/// with the finale's logic, big diamond, robot, credits and end music, and the given roads.</summary>
	static void LoadFinale(params Vector3[] roads)
	{
		Fresh();
		PlatformLevel.Load("FinalLevel", () =>
		{
			PlatformLevel.Man.forceSpecial = true;
			Finale = Make<FinalLevelLogic>("Finale");
			// Starts at z 400; the first test expects it below 400 while in End and exactly at (0,
			// -10, 0) once End2 begins.
			Finale.BigDiamond = Child("BigDiamond", null, new Vector3(0, 0, 400)).transform;
			Finale._particleSystem = Make<ParticleSystem>("Glow");
			Finale._particleSystem.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Glow"));
			Finale.credits = Child("Credits", null).transform;
			Finale.credits2 = Child("Credits2", null).transform;
			Finale.credits.gameObject.SetActive(false);
			Finale.credits2.gameObject.SetActive(false);
			// The robot starts at (20, 0, 10), and its MoveToPoint target is (5, 0, 0); the first
			// test expects it to reach exactly that point 1.5 seconds into End5.
			Finale.Robot = Child("Robot", null, new Vector3(20, 0, 10));
			Finale.Robot.AddComponent<Animation>().AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, "Walk");
			Finale.Robot.AddComponent<MoveToPoint>().TargetTrans = Child("RobotSpot", null, new Vector3(5, 0, 0)).transform;
			Finale.giveDiamondEffect = Make<DiamondGiveEffect>("Give");
			Finale.giveDiamondEffect.gameObject.AddComponent<ParticleSystem>();
			Finale.endMusic = Finale.gameObject.AddComponent<AudioSource>();
			// Each road starts at scale 10; after respawning, the roads test accepts any x scale
			// from 5 to 25.
			foreach (Vector3 at in roads) Make<RollingRoad>("Road", at).transform.localScale = Vector3.one * 10;
		});
	}

	[Fact]
	public void TheFinaleRunsItsTimelineSavesTheCampaignAndCompletesTheLevel()
	{
		LoadFinale();
		PlatformLevel.SkipIntro();
		// About 28 simulated seconds after the intro is skipped, the timeline should be in End.
		StepSeconds(28.1f);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End, Finale.GetState());
		StepSeconds(8);
		Assert.True(Finale.endMusic.isPlaying);
		// Pausing must silence the end music and unpausing must restart it, each taking effect
		// within one step.
		PlatformLevel.Logic.Pause();
		Driver.Step();
		Assert.False(Finale.endMusic.isPlaying);
		PlatformLevel.Logic.UnPause();
		Driver.Step();
		Assert.True(Finale.endMusic.isPlaying);
		Assert.True(PlatformLevel.Logic.IsInputLocked());
		Assert.True(Finale.BigDiamond.position.z < 400);
		// The 200 frame bound makes a timeline stuck in End fail the next assert instead of
		// looping forever.
		for (int i = 0; i < 200 && Finale.GetState() == FinalLevelLogic.FinalLevelState.End; i++) Driver.Step();
		Assert.Equal(FinalLevelLogic.FinalLevelState.End2, Finale.GetState());
		Assert.Equal(new Vector3(0, -10, 0), Finale.BigDiamond.position);

		Collider stage = Make<BoxCollider>("Stage");
		// Nothing else holds the character up here, so End3 is reached only once this contact
		// reports the landing.
		PlatformLevel.StandOn(stage); // it lands on the stage
		Driver.Step(65);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End3, Finale.GetState());
		Assert.True(PlatformLevel.Man.animController.AnimSystem.IsPlaying("Give"));
		Assert.True(PlatformLevel.Man.forceSpecialAlt);

		StepSeconds(5.2f);
		// The give effect's particle system should have emitted 7 particles by this point.
		Assert.Equal(7, Finale.giveDiamondEffect.GetComponent<ParticleSystem>().EmittedCount);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End4, Finale.GetState());
		Assert.True(Finale.Robot.GetComponent<Animation>().IsPlaying("Awake"));
		StepSeconds(3.2f);
		Assert.Equal(FinalLevelLogic.FinalLevelState.End5, Finale.GetState());
		Assert.InRange(Finale._particleSystem.GetComponent<Renderer>().sharedMaterial.GetColor("_LightColour0").r, 1f, 1.05f); // faded in
		StepSeconds(1.5f);
		Assert.Equal(new Vector3(5, 0, 0), Finale.Robot.transform.position);
		Assert.True(Finale.Robot.GetComponent<Animation>().IsPlaying("Idle"));
		StepSeconds(2);
		Assert.True(Finale.Robot.GetComponent<Animation>().IsPlaying("HoldHand"));

		StepSeconds(2.6f);
		Assert.Equal(FinalLevelLogic.FinalLevelState.Credits, Finale.GetState());
		Assert.True(Finale.credits.gameObject.activeSelf);
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("GameCompleted"));
		StepSeconds(1.6f);
		Assert.True(Finale.credits2.gameObject.activeSelf);
		StepSeconds(7);
		// Finishing the finale leaves the current level's best time at 0.
		Assert.Equal(0f, LevelUnlockLogic.GetBestLevelTime(LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelMan), GameLevelType.eLevelMan));
		StepSeconds(3.6f);
		Assert.Equal("FrontEnd", Driver.LoadedScenes[Driver.LoadedScenes.Count - 1]);
	}

	[Fact]
	public void RollingRoadsRollAtTheCharacterRespawnFarAwayAndKillTheCharacterTheyReach()
	{
		// The road at x 40 is the far one, and the road at z 60 is the near one.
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
		// After the death, the far road is back at its start while the near road has begun rolling
		// again.
		Assert.Equal(new Vector3(40, 0, 0), far.position); // every road starts again
		Assert.InRange(near.position.z, 51f, 60f);
		// 125 steps cover the death fade, after which FinalLevel loads a second time.
		Driver.Step(125);
		Assert.Equal(new[] { "FinalLevel", "FinalLevel" }, Driver.LoadedScenes);
	}
}
