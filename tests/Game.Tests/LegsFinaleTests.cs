using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

// The legs finale: Mr Legs rides the fly board between the scrolling ravines towards the
// final island, lands, gives the leaves, the egg hatches, the credits roll, the campaign is saved as
// completed and the level ends back at the legs level select.
public class LegsFinaleTests
{
	MrLegController legs;
	LegsFinaleLogic finale;
	LegsFlyBoard board;
	LegsRavine island, ravine, scenery;
	HatchingEgg egg;
	ParticleSystem eggBurst;

	void BuildFinale(float islandZ)
	{
		legs = LegsTests.BuildLevel(new Vector3(0, 3, 0), FollowCam2D.CameraTrackMode.Locked);
		legs._LockFootX = true;
		Animation legsAnim = legs.gameObject.AddComponent<Animation>();
		legsAnim.enabled = false;

		finale = Make<LegsFinaleLogic>();
		board = Make<MeshRenderer>("FlyBoard").gameObject.AddComponent<LegsFlyBoard>();
		board.gameObject.AddComponent<ParticleSystem>();
		board._legs = legs;
		board._manager = finale;

		island = Child("FinalIsland", null, new Vector3(0, 0, islandZ)).AddComponent<LegsRavine>();
		island.canKill = false;
		ravine = Child("Ravine", null, new Vector3(30, 0, -150)).AddComponent<LegsRavine>();
		ravine.transform.localScale = Vector3.one * 0.1f;
		scenery = Child("Cloud", null, new Vector3(20, 0, 0)).AddComponent<LegsRavine>();
		scenery.canKill = false;

		egg = Make<MeshRenderer>("Egg", new Vector3(-5, 0, 0)).gameObject.AddComponent<HatchingEgg>();
		egg.GetComponent<MeshRenderer>().enabled = false;
		egg.gameObject.AddComponent<ParticleSystem>();
		eggBurst = Make<ParticleSystem>("EggBurst");
		egg.colourParticles = eggBurst.gameObject.AddComponent<ParticleEffectColour>();
		egg.babyPrefab = Driver.Prefab("Baby");

		finale._legs = legs;
		finale._legsAnim = legsAnim;
		finale._flyBoard = board;
		finale._finalIsland = island.transform;
		finale._camera = Object.FindObjectOfType<FollowCam2D>();
		finale._leaves = Make<ParticleSystem>("Leaves", new Vector3(2, 1, 0)).gameObject.AddComponent<LeafGiveEffect>();
		finale._egg = egg;
		finale._mrsLegs = Make<Animation>("MrsLegs");
		finale._mrsLegs.AddClip(new AnimationClip { length = 5f }, "Eat");
		finale._mrsLegs.AddClip(new AnimationClip { length = 5f }, "Birth");
		finale._legsFinalOri = Child("LegsFinalOri", null).transform;
		finale._legsFinalOri.rotation = Quaternion.AngleAxis(90, Vector3.up);
		finale._finalCamTarget = Child("FinalCamTarget", null, new Vector3(0, 2, 0)).transform;
		finale.FinalCameraOrientation = Child("FinalCamera", null, new Vector3(0, 4, -20)).transform;
		finale._credits1 = Credits("Credits1");
		finale._credits2 = Credits("Credits2");
		finale._credits3 = Credits("Credits3");
		finale.endMusic = Make<AudioSource>("EndMusic");
	}

	static GameObject Credits(string name)
	{
		GameObject go = Make<TextMesh>(name).gameObject;
		go.SetActive(false);
		return go;
	}

	/// <summary>The level select loads the finale (the last legs level); Fire1 skips the intro and the
	/// flight starts.</summary>
	void TakeOff(float islandZ)
	{
		Fresh();
		LevelUnlockLogic.SetCurrentLevel(21, GameLevelType.eLevelLegs);
		Driver.SetScene("LegsFinale", () => BuildFinale(islandZ));
		Application.LoadLevel("LegsFinale");
		Driver.Step(2);
		Driver.Press("Fire1");
	}

	static Transform[] Babies()
	{
		return Object.FindObjectsOfType<Transform>().Where(t => t.name == "Baby(Clone)").ToArray();
	}

	[Fact]
	public void TheFeetSteerTheBoardPastTheRavinesHomeToTheIsland()
	{
		TakeOff(1100);
		Driver.SetAxis("Vertical2", 1f); // the left foot up: the board leans and slides left
		Driver.Step(30);
		Assert.True(board.transform.position.x < -1f);
		Assert.Equal(board.transform.position.x, legs.body.transform.position.x, 1);
		// The ravine passed behind and came round again 800 further on, somewhere across the band.
		Assert.True(ravine.transform.position.z > 500f);
		Assert.InRange(ravine.transform.position.x, -45f, 45f);

		Driver.SetAxis("Vertical2", 0f);
		Driver.Step(430); // the island is under 200 away: the board heads for the middle
		Assert.True(finale._GetReady);
		Assert.True(ravine.transform.position.z < -200f); // no more ravines come round
		Assert.Equal(20f, scenery.transform.position.x); // but the harmless scenery does, in its lane
		Assert.InRange(scenery.transform.position.z, -200f, 600f);
		Driver.Step(100);
		Assert.InRange(board.transform.position.x, -0.5f, 0.5f);
		Assert.Equal(0f, island.transform.position.z, 1); // landed: the scrolling stops
		Assert.True(finale.endMusic.isPlaying);
		Assert.Equal(FollowCam2D.CameraTrackMode.Free, finale._camera.mode);
		Assert.False(legs._LockFootX);
		float boardZ = board.transform.position.z;
		Driver.Step();
		Assert.True(board.transform.position.z > boardZ); // the empty board flies on

		StepSeconds(1.5f); // he turns to face Mrs Legs and they eat
		Assert.False(legs.enabled);
		Assert.True(finale._legsAnim.IsPlaying("Eat"));
		Assert.True(finale._mrsLegs.IsPlaying("Eat"));
		Assert.Equal(finale._legsFinalOri.rotation, finale._legsAnim.transform.rotation);
		Assert.Same(finale._finalCamTarget, finale._camera.followTarget);
		Assert.True(legs.alive);
	}

	[Fact]
	public void TheLeavesTheEggAndTheCreditsCompleteAndSaveTheCampaign()
	{
		TakeOff(100);
		StepSeconds(2.5f); // landed, then eating
		ParticleSystem leaves = finale._leaves.GetComponent<ParticleSystem>();
		Assert.InRange(leaves.EmittedCount, 1, 9); // one leaf every 11 frames

		StepSeconds(5.5f); // Mrs Legs gives birth
		Assert.Equal(10, leaves.EmittedCount);
		Assert.True(finale._mrsLegs.IsPlaying("Birth"));
		Assert.True(egg.GetComponent<MeshRenderer>().enabled);
		Assert.True(egg.transform.position.x < -5f); // it rolls out
		Assert.Equal(10, egg.GetComponent<ParticleSystem>().EmittedCount);
		Assert.Equal(0, LevelUnlockLogic.gameCompletedLegs);

		StepSeconds(4f); // the egg wobbles; the campaign is completed and saved
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("GameCompletedLegs"));
		Assert.Equal(0f, PreviewLabs.PlayerPrefs.GetFloat("LevelLegs21"));
		Assert.Empty(Babies());
		StepSeconds(2f); // it hatches
		Assert.Single(Babies());
		Assert.False(egg.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(20, eggBurst.EmittedCount);
		Assert.Equal(egg.transform.position, eggBurst.Emitted[0].position);

		StepSeconds(1.5f); // credits at 4, 6 and 8 seconds after the wobble began
		Assert.True(finale._credits1.activeSelf);
		Assert.False(finale._credits2.activeSelf);
		StepSeconds(4f);
		Assert.True(finale._credits3.activeSelf);
		StepSeconds(12f); // the level completes, fades and goes back to the level select
		Assert.Equal(new[] { "LegsFinale", "alienlevelsel" }, Driver.LoadedScenes);
	}

	[Fact]
	public void ARavineInHisPathKillsHimAndTheFinaleStartsAgain()
	{
		TakeOff(1100);
		Make<Water>();
		ravine.transform.position = new Vector3(0, 0, 30);
		Driver.Step(16);
		Assert.False(legs.alive);
		Assert.False(legs.legsRenderer.enabled);
		Assert.True(LegsTests.sounds.PopSound.isPlaying);
		Assert.True(LegsTests.sounds.SploshSound.isPlaying); // over water
		Assert.Equal(20, LegsTests.deathParticles.EmittedCount);
		Assert.True(Vector3.Distance(legs.body.transform.position, LegsTests.deathParticles.Emitted[0].position) < 0.5f);
		Assert.False(board.GetComponent<MeshRenderer>().enabled);

		StepSeconds(2f); // the death fade
		Assert.Equal(new[] { "LegsFinale", "LegsFinale" }, Driver.LoadedScenes);
		Driver.Step();
		Assert.True(Object.FindObjectOfType<MrLegController>().alive);
	}

	[Fact]
	public void PausingHoldsTheEndMusicOnlyWhileItLasts()
	{
		TakeOff(10); // lands at once
		Driver.Step(10);
		Assert.True(finale.endMusic.isPlaying);
		LegsTests.logic.Pause();
		Driver.Step();
		Assert.False(finale.endMusic.isPlaying);
		LegsTests.logic.UnPause();
		Driver.Step();
		Assert.True(finale.endMusic.isPlaying);
	}

	[Fact]
	public void ABirthDriftsTheEggOutForHalfASecondThenItRests()
	{
		Fresh();
		HatchingEgg idle = Make<ParticleSystem>("Egg").gameObject.AddComponent<HatchingEgg>();
		idle.gameObject.AddComponent<MeshRenderer>();
		Driver.Step();
		idle.DoBirth();
		StepSeconds(1f);
		Assert.Equal(-1.93f, idle.transform.position.x, 1); // 30 damped steps of 0.075
		StepSeconds(1f);
		Assert.Equal(-1.93f, idle.transform.position.x, 1);
	}
}
