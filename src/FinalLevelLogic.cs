/*
 * Plays the final level's ending as a timed state machine. Update does nothing while the intro is
 * active and pauses the end music while time is stopped. Otherwise it adds frame time to one
 * shared timer and calls the handler for the current state. Each handler except the credits one
 * waits on that timer or a condition, moves the diamond, character, camera or robot, then zeroes
 * the timer and moves to the next state in enum order.
 */
using UnityEngine;

public class FinalLevelLogic : MonoBehaviour {
	//Level Cutscene Script
	public enum FinalLevelState
	{
		Main,
		End,
		End2,
		End3,
		End4,
		End5,
		End6,
		Credits
	}
	private FinalLevelState _state;
	public FinalLevelState GetState ()
	{
		return _state;
	}

	LevelLogic levelLogic;
	public Transform BigDiamond;
	CharacterController2D character;
	/// <summary>
	/// Seconds spent in the current state. Each state change zeroes it, and it is held at zero
	/// while the character is dead, so a phase only counts time once the character is alive again.
	/// </summary>
	private float internalTimer;
	public ParticleSystem _particleSystem;

	FollowCam2D _camera;
	public Transform credits;
	public Transform credits2;
	public GameObject Robot;
	public DiamondGiveEffect giveDiamondEffect;

	public AudioSource endMusic;
	/// <summary>
	/// Set only when this script paused the music, so UnPause runs only to undo that pause.
	/// </summary>
	bool pausedFinalMusic = false;

	// Use this for initialization
	void Start ()
	{
		levelLogic = FindObjectOfType<LevelLogic>();
		character = FindObjectOfType<CharacterController2D>();
		_camera = FindObjectOfType<FollowCam2D>();
		internalTimer = 0.0f;
		// This changes the shared material, so every renderer using it starts black. UpdateEnd4
		// ramps the colour back up.
		_particleSystem.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColour0",Color.black);
	}


	// Update is called once per frame
	void Update ()
	{
		if(FindObjectOfType<LevelLogic>().IsIntroActive())
		{
			return; //waiting in intro
		}

		// A time scale near zero is treated as paused: the timer and the states stop, and any
		// playing end music is paused.
		if (Time.timeScale < 0.01f)
		{
			if (endMusic.isPlaying)
			{
				pausedFinalMusic = true;
				endMusic.Pause();
			}
			return;
		}
		else if (pausedFinalMusic)
		{
			pausedFinalMusic = false;
			endMusic.UnPause();
		}

		if (!character.alive)
		{
			internalTimer = 0;//reset timer on death, delay until dead
		}
		internalTimer += Time.deltaTime;

		switch(_state)
		{
		case FinalLevelState.Main:
			UpdateMain ();
			break;
		case FinalLevelState.End:
			UpdateEnd();
			break;
		case FinalLevelState.End2:
			UpdateEnd2();
			break;
		case FinalLevelState.End3:
			UpdateEnd3();
			break;
		case FinalLevelState.End4:
			UpdateEnd4();
			break;
		case FinalLevelState.End5:
			UpdateEnd5();
			break;
		case FinalLevelState.End6:
			UpdateEnd6();
			break;
		case FinalLevelState.Credits:
			UpdateCredits();
			break;
		}
	}

	void UpdateMain ()
	{
		//Main(2.8)
		if(internalTimer>28F)
		{
			internalTimer = 0.0f;
			_state = FinalLevelState.End;
		}
	}

	/// <summary>
	/// After 7 s, each frame moves the diamond 2 units toward negative z (per frame, not per
	/// second) and eases the character 5% of the way to x = 0. Music starts once z is below 300.
	/// When z goes negative, the diamond is parked at (0, -10, 0) and the state advances.
	/// </summary>
	void UpdateEnd ()
	{
		//End(Start 2.9 - 3.0)
		if (internalTimer > 7.0f)
		{	
			_camera.mode = FollowCam2D.CameraTrackMode.Normal;
			levelLogic.SuspectLogic();
			
			//move big diamond fwd
			BigDiamond.transform.position = BigDiamond.transform.position-Vector3.forward*2;
			
			//move character
			// 2.9 - 3.0
			Vector3 ppos = character.transform.position;
			ppos.x = 0;
			character.transform.position = Vector3.Lerp(character.transform.position,ppos,0.05f);

			if (BigDiamond.transform.position.z < 300 && !endMusic.isPlaying)
				endMusic.Play();

			if (BigDiamond.transform.position.z < 0.0f)
			{
				//end(3.0)
				internalTimer = 0.0f;
				BigDiamond.transform.position = Vector3.zero - Vector3.up*10.0f;
				_state = FinalLevelState.End2;
				character.forceSpecial = false;
			}
		}
	}

	/// <summary>
	/// For the first 0.7 s the character idles whenever it is grounded, and after that it cheers.
	/// At 1 s the camera is freed and seven diamonds are handed out.
	/// </summary>
	void UpdateEnd2 ()
	{
		//End2(Start 3.0 - 3.3)
		if (internalTimer > 0.7f)
		{
			character.animController.SetState(CharacterState.Yey);
		}
		else if (character.GetOnGround())
		{
			character.forceSpecial = true;
			character.forceSpecialAlt = true;
			character.animController.SetState(CharacterState.Idle);
		}
		if (internalTimer > 1.0f)
		{
			internalTimer = 0.0f;
			_state = FinalLevelState.End3;
			
			_camera.mode = FollowCam2D.CameraTrackMode.Free;
			giveDiamondEffect.GiveDiamonds(7);
		}
	}

	/// <summary>
	/// Leaves only when the diamond effect has none left and more than 5 s have passed, whichever
	/// comes later.
	/// </summary>
	void UpdateEnd3 ()
	{
		//End3(Start 3.4 - 5.8)
		if (giveDiamondEffect.RemainingDiamonds()<=0
		    && internalTimer > 5.0f)
		{
			character.animController.SetState(CharacterState.Idle);
			internalTimer = 0.0f;
			Robot.GetComponent<Animation>().Play("Awake");
			_state = FinalLevelState.End4;
		}
	}

	/// <summary>
	/// The particle colour rises linearly from black at 0 s to white at 3 s, e.g. half-white at 1.5
	/// s. After that the robot starts walking.
	/// </summary>
	void UpdateEnd4 ()
	{
		//End4(Start 5.9 - 7.8)
		
		_particleSystem.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColour0",Color.white*internalTimer/3.0f);
		if (internalTimer > 3.0f)
		{
			internalTimer = 0.0f;
			_state = FinalLevelState.End5;
			Robot.GetComponent<MoveToPoint>().TriggerMove();
			Robot.GetComponent<Animation>().Play("Walk");
		}
	}

	void UpdateEnd5 ()
	{
		//End5(Start 7.9 - 9.9)
		if (Robot.GetComponent<MoveToPoint>().Done && Robot.GetComponent<Animation>().IsPlaying("Walk"))
		{
			Robot.GetComponent<Animation>().Play("Idle");
		}
		if (internalTimer > 3.0f)
		{
			Robot.GetComponent<Animation>().Play("HoldHand");
			internalTimer = 0.0f;
			_state = FinalLevelState.End6;
		}
	}

	void UpdateEnd6 ()
	{
		//End6(Start 9.9 - 10.1)
		
		Vector3 target = Vector3.up*20.0f;
		target += Vector3.forward*-35.0f;
		_camera.transform.position = Vector3.Lerp(_camera.transform.position, target, 0.005f);
		// Frame time is added a second time here, so the timer runs at double speed and reaches 5
		// after about 2.5 s.
		internalTimer += Time.deltaTime;
		if (internalTimer > 5.0f)
		{
			internalTimer = 0.0f;
			_state = FinalLevelState.Credits;
			credits.gameObject.SetActive(true);

			//save game completed state so we can check if player has seen the new credits
			LevelUnlockLogic.gameCompleted = 1;
			LevelUnlockLogic.Save();
		}
	}

	/// <summary>
	/// The timer again gains double frame time, so the second credits appear after about 1.5 s and
	/// the unlock and level completion run after about 8.5 s.
	/// </summary>
	void UpdateCredits()
	{
		internalTimer += Time.deltaTime;
		if (internalTimer > 3.0f)
		{
			credits2.gameObject.SetActive(true);
		}
		if (internalTimer > 17.0f)
		{
			LevelUnlockLogic.UnlockLevel(LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelMan), 0.0f,GameLevelType.eLevelMan);

			//save game completed state so we can check if player has seen the new credits
			LevelUnlockLogic.gameCompleted = 1;

			levelLogic.ForceCompleteLevel();
		}
		
	}
}
