/*
 * Runs a level as a per-frame state machine covering the intro, play, death, level end, golf hole
 * end and multiplayer results. Each frame, Update first lets a mode-specific check change the
 * state: a multiplayer game-type manager, or the single player's alive flag. UpdateState then runs
 * the handler for the current state. The intro, death and end handlers share one timer that drives
 * fades and scaling. The end handlers finish by loading another scene, and pausing works through
 * the global Time.timeScale.
 */
using UnityEngine;

public class LevelLogic : MonoBehaviour {
	/// <summary>
	/// Read by the end handlers to pick the next scene. UpdateLevelEnd treats eQuit and
	/// eQuitToTitle alike, and sends any other value to a post-game scene.
	/// </summary>
	private enum FinishMode {
		eQuit = 0,
		eFailed,
		eFinished,
		eQuitToTitle
	};
	
	/// <summary>
	/// UpdateState has no case for eLevelSuspectLogic, so while in it the level does nothing until
	/// Update's mode checks overwrite the state.
	/// </summary>
	private enum LevelState {
		eLevelStarting = 0,
		eLevelPlay,
		eLevelDied,
		eLevelEnd,
		eLevelGolfHole,
		eMPResults,
		eLevelSuspectLogic,
	};

	/// <summary>
	/// Counted by UpdateLevelPlay. If the scene has no pickups, 0 collected equals a length of 0,
	/// so the level ends on the first play frame.
	/// </summary>
	private PickUp[] allPickups;

	/// <summary>
	/// The first numcollected tokens show as collected. For example, 5 tokens with 3 pickups taken
	/// marks tokens 0–2 on and 3–4 off.
	/// </summary>
	public HUDToken[] Tokens;
	public GameObject StartText;
	public GameObject EndText;
	public GameObject DieText;
	public GameObject FadePlane;
	public GameLevelType _levelType;

	private GameCharacter mainPlayer;
	public bool Multiplayer = false;
	public MPGameType GameType = MPGameType.eNone;
	
	public enum MPGameType : int
	{
		eNone = 0,
		eDodgeBall = 1,
		eSpaceBall = 2,
		eRace = 3,
		eVolleyBall = 4,
		eRocketRace = 5,
		eBalloonPop = 6,
	};
	
	// state
	private LevelState state = LevelState.eLevelStarting;
	private GameTimer gameTimer;
	private GameCharacter[] allPlayers;
	private bool _Paused = false;
	private float timer = 0f;
	private bool IntroSkipped = false;
	/// <summary>
	/// Starts as eFinished, so an end reached without QuitLevel or ForceCompleteLevel counts as a
	/// finish.
	/// </summary>
	private FinishMode finishMode = FinishMode.eFinished;
	public bool GolfMode;
	
	public void SuspectLogic()
	{
		state = LevelState.eLevelSuspectLogic;
	}
	
	public void Pause()
	{
		// A time scale of zero freezes scaled time, and UpdateDied returns early while _Paused is
		// set.
		Time.timeScale = 0f;
		_Paused = true;

	}

	public bool CanPause()
	{
		// Pausing is allowed only during play and eLevelSuspectLogic.
		if (state == LevelState.eLevelDied ||
		    state == LevelState.eLevelEnd ||
		    state == LevelState.eLevelGolfHole ||
		    state == LevelState.eMPResults ||
		    state == LevelState.eLevelStarting)
			return false;

		return true;
	}

	public void UnPause()
	{
		Time.timeScale = 1f;
		_Paused = false;

	}

	public bool IsPaused()
	{
		return _Paused;
	}

	public void ResetLevelData()
	{
		// Race has an empty branch and rocket race has none, so neither game type resets anything
		// here.
		if (Multiplayer)
		{
			if (GameType == MPGameType.eDodgeBall)
			{
				DodgeBallManager.Reset();
			}
			else if (GameType == MPGameType.eSpaceBall)
			{
				SpaceBallManager.Reset();
			}
			else if (GameType == MPGameType.eRace)
			{
			}
			else if (GameType == MPGameType.eBalloonPop)
			{
				BalloonPopManager.Reset ();
			}
			else if (GameType == MPGameType.eVolleyBall)
			{
				SpaceVolleyManager.Reset ();
			}
		}
	}

	// Use this for initialization
	void Start () {
		// fetch stuff
		gameTimer = FindObjectOfType<GameTimer>();
		allPlayers = FindObjectsOfType<GameCharacter>();
		// If the scene holds several GameCharacters, which one becomes mainPlayer depends on what
		// FindObjectOfType returns.
		mainPlayer = FindObjectOfType<GameCharacter>();
		allPickups = FindObjectsOfType(typeof(PickUp)) as PickUp[];
		
		state = LevelState.eLevelStarting;
		IntroSkipped = false;
		// Time.timeScale persists across scene loads, so a scene left paused or frozen by an end
		// state is restored here.
		Time.timeScale = 1f;
	}
	
	public bool IsIntroActive()
	{
		return (state == LevelState.eLevelStarting);
	}
	
	public bool IsIntroSkipped()
	{
		return (IntroSkipped);
	}

	public bool IsInputLocked()
	{
		// Input is locked in every state except eLevelPlay, including the intro and
		// eLevelSuspectLogic.
		return (state != LevelState.eLevelPlay);
	}
	
	public bool IsLevelEnd()
	{
		// True only for a finished end, not for QuitLevel or ForceCompleteLevel, which also use
		// eLevelEnd.
		return (state == LevelState.eLevelEnd && 
		        finishMode == FinishMode.eFinished);
	}
	
	private void UpdateDodgeBall()
	{
		int win = MultiPlayerStaticData.NumPointsToWin; 
		// Any one player reaching the target ends the match. With a target of 5 and scores 3 and
		// 5, the second player triggers results.
		for (int i = 0; i < DodgeBallManager.GetNumPlayers(); i++)
		{
			if (DodgeBallManager.GetScore(i) >= win)
			{			
				state = LevelState.eMPResults;
			}
		}
	}
	
	private void UpdateSpaceBall()
	{ 
		SpaceBallManager spaceBall = FindObjectOfType<SpaceBallManager>();
		if (spaceBall.newRound)
		{
			state = LevelState.eLevelDied;
		}

		// Checked after newRound, so if both hold in the same frame, results win over the
		// round-restart path.
		if (SpaceBallManager.gameTime <= 0f)
		{
			finishMode = FinishMode.eFinished;
			state = LevelState.eMPResults;
		}
	}

	private void UpdateLegsBalloonPop()
	{ 
		BalloonPopManager balloonPop = FindObjectOfType<BalloonPopManager>();
		if (balloonPop.GameOver)
		{
			state = LevelState.eMPResults;	
		}
	}

	private void UpdateLegsRace()
	{
		LegsRacingManager legsRaceManager = FindObjectOfType<LegsRacingManager>();
		if (legsRaceManager.IsRaceOver())
		{
			state = LevelState.eMPResults;
		}
	}
		
	private void UpdateVolleyBall()
	{
		SpaceVolleyManager spaceVolleyManager = FindObjectOfType<SpaceVolleyManager>();
		// The intro text is rewritten every frame while the intro runs.
		if (IsIntroActive())
			StartText.GetComponent<TextMesh>().text = spaceVolleyManager.GetIntroText();

		if (spaceVolleyManager.RoundOver())
		{
			state = LevelState.eLevelDied;
		}

		// MatchOver is checked after RoundOver, so a match-ending round goes to results rather
		// than the death/reload path.
		if (spaceVolleyManager.MatchOver())
		{
			state = LevelState.eMPResults;
		}

	}

	private void UpdateRocketRace()
	{
		
		RocketRaceManager rocketRaceManager = FindObjectOfType<RocketRaceManager>();
		if (rocketRaceManager.IsRaceOver())
		{
			state = LevelState.eMPResults;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Multiplayer)
		{
			if (GameType == MPGameType.eDodgeBall)
			{
				UpdateDodgeBall();
			}
			else if (GameType == MPGameType.eSpaceBall)
			{
				UpdateSpaceBall();
			}
			else if (GameType == MPGameType.eRace)
			{
				UpdateLegsRace();
			}
			else if (GameType == MPGameType.eBalloonPop)
			{
				UpdateLegsBalloonPop();
			}
			else if (GameType == MPGameType.eVolleyBall)
			{
				UpdateVolleyBall();
			}
			else if (GameType == MPGameType.eRocketRace)
			{
				UpdateRocketRace();	
			}
		}
		else
		{
			// In single player this check runs in every state, so a dead player forces eLevelDied
			// even during the intro or an end state.
			if (!mainPlayer.alive)
			{
				state = LevelState.eLevelDied;
			}
		}
		
		// Runs after the mode checks so that a state changed this frame is handled in the same
		// frame.
		UpdateState();
	}
	
	private void UpdateState()
	{
		if (Multiplayer)
		{
			// Multiplayer skips UpdateLevelPlay, so pickups and HUD tokens are not evaluated
			// there.
			switch (state)
			{
				case LevelState.eLevelStarting: 	UpdateLevelStart(); break;
				case LevelState.eLevelPlay: 		break;
				case LevelState.eLevelDied: 		UpdateDied(); break;
				// The time scale is zeroed every frame of the end state, while the fade still
				// advances through MenuTime.deltaTime.
				case LevelState.eLevelEnd: 			Time.timeScale = 0f; UpdateLevelEnd(); break;
				case LevelState.eLevelGolfHole: 	UpdateHoleEnd(); break;
				case LevelState.eMPResults:			UpdateMPResults(); break;
			}
		}
		else
		{
			switch (state)
			{
				case LevelState.eLevelStarting: 	UpdateLevelStart(); break;
				case LevelState.eLevelPlay: 		UpdateLevelPlay(); break;
				case LevelState.eLevelDied: 		UpdateDied(); break;
				case LevelState.eLevelEnd: 			Time.timeScale = 0f; UpdateLevelEnd(); break;
				case LevelState.eLevelGolfHole: 	UpdateHoleEnd(); break;
				
			}
		}
	}
	
	private void UpdateLevelStart()
	{
		// Timer is 0 on entry, because Start, UpdateDied and the intro exit all reset it and play
		// never advances it.
		timer += MenuTime.deltaTime;
		StartText.SetActive(true);
		FadePlane.SetActive(true);

		// Shrinks the start text from a scale of 0.1 at 0 s, to 0.05 at 2 s, to 0 from 4 s onward.
		float fade = (4f-timer );
		fade = Mathf.Clamp(fade, 0f, 100f);
		
		Vector3 popScale = fade * Vector3.one * 0.025f;
		StartText.transform.localScale = popScale;
		
		// The fade plane's alpha goes from 1 at 0 s to 0.5 at 2 s, reaching 0 at 4 s.
		Color fadeToGreen = new Color(1f, 1f, 1f, 1f-(timer/4f));
		// sharedMaterial changes the material asset itself, so every renderer using it sees the
		// colour.
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeToGreen);
		bool mouseSkip = false;
		if (Input.GetButtonDown("Fire1")|| Input.GetButtonDown("Menu") || Input.GetButtonDown("P2Fire1") || Input.GetButtonDown("P3Fire1") || Input.GetButtonDown("P4Fire1") || Input.GetMouseButtonDown(0))
		{
			// These four level types can't skip the intro by input; they wait for the timeout and
			// then get the whistle.
			if (_levelType != GameLevelType.eBalloonPop &&
			    _levelType != GameLevelType.eRocketRace &&
			    _levelType != GameLevelType.eSpaceBall &&
			    _levelType != GameLevelType.eLevelDodgeBall) 
			{
				mouseSkip = true;
			}
		}

		// With the default IntroExtraDelay of 1, the intro lasts 4 + 4 = 8 s; a delay of 0.5 gives
		// 6 s.
		if (timer >= 4f+(4f*IntroExtraDelay) || mouseSkip)
		{
			FadePlane.SetActive(false);
			StartText.SetActive(false);
			state = LevelState.eLevelPlay;
			IntroSkipped = true;
			timer = 0f;

			if (_levelType == GameLevelType.eBalloonPop ||
				_levelType == GameLevelType.eRocketRace ||
				_levelType == GameLevelType.eSpaceBall ||
				_levelType == GameLevelType.eLevelDodgeBall) 
			{
				FindObjectOfType<SoundEffects>().PlaySound (SoundEffects.SoundEffect.Whistle);
			}
		}
	}

	/// <summary>
	/// Scales the extra intro time after the 4 s fade; a value of 0 ends the intro exactly when the
	/// fade completes.
	/// </summary>
	public float IntroExtraDelay = 1f;
	private void UpdateDied()
	{
		if (IsPaused()) return;
		
		timer += MenuTime.deltaTime;
		FadePlane.SetActive(true);
		
		Vector3 popScale = timer * Vector3.one * 0.025f;
		
		// The fade plane and music fade over 2 s. At 1 s, alpha is 0.5 and music volume is 0.5.
		Color fadeToBlack = new Color(1f, 1f, 1f, timer/2f);
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeToBlack);

		MusicSource music = FindObjectOfType<MusicSource>();
		if (music)
		{
			music.forceVolume(Mathf.Clamp01(1f - (timer/2f)));
		}	
		bool mouseSkip = false;
		if (Input.GetMouseButtonDown(0))
		{
			mouseSkip = true;
		}

		// After 2 s or a mouse click, the player respawns and the current scene reloads, and the
		// new scene's Start sets the state up again.
		if (timer >= 2f || mouseSkip)
		{
			timer = 0f;
			mainPlayer.Respawn();
			state = LevelState.eLevelStarting;
			IntroSkipped = false;
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	public void QuitLevel()
	{
		state = LevelState.eLevelEnd;
		finishMode = FinishMode.eQuit;
	}

	public void ForceCompleteLevel()
	{
		state = LevelState.eLevelEnd;
		// Routes through the same level-select switch as QuitLevel in UpdateLevelEnd.
		finishMode = FinishMode.eQuitToTitle;
	}

	public void FinishGolfHole()
	{
		state = LevelState.eLevelGolfHole;
		// Sets eQuit, so UpdateHoleEnd does not show EndText for a hole ended this way.
		finishMode = FinishMode.eQuit;
	}

    public bool IsGolfFinished()
    {
		return (state == LevelState.eLevelGolfHole);
    }
	
	private void UpdateLevelPlay()
	{
		// Golf levels end through FinishGolfHole, not through pickups.
		if (GolfMode) return;
		
		// see if pickups all collected
		int numcollected = 0;
		for (int i=0; i<allPickups.Length; i++)
		{
			if (allPickups[i].collected)
			{
				numcollected += 1;
			}
		}
		
		// Records the unlock with the elapsed game timer on the frame the last pickup is
		// collected, and the HUD below still updates in that frame.
		if (numcollected == allPickups.Length)
		{
			// end the level
			state = LevelState.eLevelEnd;
			finishMode = FinishMode.eFinished;
			FindObjectOfType<SoundEffects>().PlaySound(SoundEffects.SoundEffect.Fanfair);
			// record victory with timer
			LevelUnlockLogic.UnlockLevel(LevelUnlockLogic.GetCurrentLevel(_levelType), gameTimer.timer, _levelType);
		}
		

		// show the HUD
		for (int i=0; i<Tokens.Length; i++)
		{
			if (i < numcollected)
			{
				Tokens[i].SetCollected(true);
			}
			else
			{
				Tokens[i].SetCollected(false);
			}
		}
	}

	private void UpdateHoleEnd()
	{
		timer += MenuTime.deltaTime;
		if (finishMode == FinishMode.eFinished)
		{
			EndText.SetActive(true);
		}
		FadePlane.SetActive(true);
		
		// Over the 4 s, EndText grows to a scale of 0.1 and the fade plane's alpha rises to 1.
		Vector3 popScale = timer * Vector3.one * 0.025f;
		EndText.transform.localScale = popScale;
		
		Color fadeToLevel = new Color(1f, 1f, 1f, timer/4f);
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeToLevel);
		
		if (timer >= 4f)
		{
			// exit to the game card
			StartText.SetActive(false);
			Time.timeScale = 1f;
			GolfLogic golfLogic = FindObjectOfType<GolfLogic>();
			// The four players' strokes are stored under the current hole ID. They must be stored
			// before IncrementHoleID or they would land on the next hole.
			GolfScoringSystem.SetScore(0, golfLogic.GetStrokesSoFar(0), GolfScoringSystem.GetHoleID());
			GolfScoringSystem.SetScore(1, golfLogic.GetStrokesSoFar(1), GolfScoringSystem.GetHoleID());
			GolfScoringSystem.SetScore(2, golfLogic.GetStrokesSoFar(2), GolfScoringSystem.GetHoleID());
			GolfScoringSystem.SetScore(3, golfLogic.GetStrokesSoFar(3), GolfScoringSystem.GetHoleID());
			// increment the hole ID
			GolfScoringSystem.IncrementHoleID();
			
			Application.LoadLevel(GolfScoringSystem.GetCardName());
			Debug.Log("loading golf card:" + GolfScoringSystem.GetCardName());
			Debug.Log("ending golf level");
		}
	}

	private void UpdateMPResults()
	{
		timer += MenuTime.deltaTime;
		if (finishMode == FinishMode.eFinished)
		{
			EndText.SetActive(true);
		}
		FadePlane.SetActive(true);
		
		Vector3 popScale = timer * Vector3.one * 0.025f;
		EndText.transform.localScale = popScale;
		
		Color fadeToLevel = new Color(1f, 1f, 1f, timer/2f);
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeToLevel);
		
		// After 2 s the post-game scene for the game type loads. GameType eSpaceBall, and any type
		// without its own branch such as eNone, falls through to SpaceBallPostGame.
		if (timer >= 2f)
		{
			StartText.SetActive(false);
			Time.timeScale = 1f;
			
			// load the post game screen
			if (GameType == MPGameType.eDodgeBall)
			{
				Application.LoadLevel("DodgeBallPostGame");
			}
			else if (GameType == MPGameType.eRace)
			{
				Application.LoadLevel ("RacingPostGame");
			}
			else if (GameType == MPGameType.eRocketRace)
			{
				Application.LoadLevel ("RocketRacePostGame");
			}
			else if (GameType == MPGameType.eVolleyBall)
			{
				Application.LoadLevel ("SpaceVolleyPostGame");
			}	
			else if (GameType == MPGameType.eBalloonPop)
			{
				Application.LoadLevel ("BalloonPopPostGame");
			}	
			else
			{
				Application.LoadLevel ("SpaceBallPostGame");
			}				
		}
	}
	
	private void UpdateLevelEnd()
	{
		timer += MenuTime.deltaTime;
		if (finishMode == FinishMode.eFinished)
		{
			EndText.SetActive(true);
		}
		FadePlane.SetActive(true);
		
		Vector3 popScale = timer * Vector3.one * 0.025f;
		EndText.transform.localScale = popScale;
		
		// Fade and music share a 3.5 s ramp. At 1.75 s, alpha is 0.5 and volume is 0.5.
		Color fadeToLevel = new Color(1f, 1f, 1f, timer/3.5f);
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeToLevel);
		
		MusicSource music = FindObjectOfType<MusicSource>();
		if (music)
		{
			music.forceVolume(Mathf.Clamp01(1f - (timer/3.5f)));
		}
		
		if (timer >= 3.5f)
		{
			StartText.SetActive(false);
			Time.timeScale = 1f;
			
			// Both quit modes load the level-select scene for the level type, with FrontEnd used
			// for eLevelMan.
			if (finishMode == FinishMode.eQuitToTitle)
			{
				switch (_levelType)
				{
					case GameLevelType.eLevelMan: Application.LoadLevel("FrontEnd"); break;
					case GameLevelType.eLevelLegs: Application.LoadLevel("alienlevelsel"); break;
					case GameLevelType.eLevelRocket: Application.LoadLevel("thrustlevelsel"); break;
					case GameLevelType.eLevelDodgeBall: Application.LoadLevel("dodgeballlevelsel"); break;
					case GameLevelType.eSpaceBall: Application.LoadLevel("spaceballlevelsel"); break;
					case GameLevelType.eRace: Application.LoadLevel("racinglevelsel"); break;
					case GameLevelType.eRocketRace: Application.LoadLevel("RocketRacelevelsel"); break;
					case GameLevelType.eLevelGolf: Application.LoadLevel("golflevelsel"); break;
					case GameLevelType.eBalloonPop: Application.LoadLevel("BalloonPoplevelsel"); break;
					case GameLevelType.eVolleyBall: Application.LoadLevel("SpaceVolleylevelsel"); break;
				}
				
			}
			else if (finishMode == FinishMode.eQuit)
			{
				switch (_levelType)
				{
					case GameLevelType.eLevelMan: Application.LoadLevel("FrontEnd"); break;
					case GameLevelType.eLevelLegs: Application.LoadLevel("alienlevelsel"); break;
					case GameLevelType.eLevelRocket: Application.LoadLevel("thrustlevelsel"); break;
					case GameLevelType.eLevelDodgeBall: Application.LoadLevel("dodgeballlevelsel"); break;
					case GameLevelType.eSpaceBall: Application.LoadLevel("spaceballlevelsel"); break;
					case GameLevelType.eRace: Application.LoadLevel("racinglevelsel"); break;
					case GameLevelType.eRocketRace: Application.LoadLevel("RocketRacelevelsel"); break;
					case GameLevelType.eLevelGolf: Application.LoadLevel("golflevelsel"); break;
					case GameLevelType.eBalloonPop: Application.LoadLevel("BalloonPoplevelsel"); break;
					case GameLevelType.eVolleyBall: Application.LoadLevel("SpaceVolleylevelsel"); break;
				}
			}
			else
			{
				// The finished (or any other) ending frees memory before loading a post-game
				// scene, which exists only for the three single-player level types listed.
				System.GC.Collect();
				Resources.UnloadUnusedAssets();
				// load the post game screen
				switch (_levelType)
				{
					case GameLevelType.eLevelMan: Application.LoadLevel("PostGame"); break;
					case GameLevelType.eLevelLegs: Application.LoadLevel("PostGameLegs"); break;
					case GameLevelType.eLevelRocket: Application.LoadLevel("PostGameThrust"); break;
				}
			}
		}
	}

}
