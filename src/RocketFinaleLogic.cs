/*
 * Scripts the rocket level's ending as four stages that share one timer: a 32-second play phase, a
 * 1.5-second fly-off, an explosion lasting four seconds while the camera moves, and credits that
 * complete the level after 25 seconds. Other components can read the public flags _Scroll,
 * _Respawn and RocketBoost, which are switched here. Nothing advances while the time scale is
 * below 0.01.
 */
using UnityEngine;

public class RocketFinaleLogic : MonoBehaviour
{
	private enum RocketFinaleScriptState {eRocketGame, eFlyToSky, eExplode, eCredits};
	
	private GameCharacter _character;
	
	public FollowCam2D _camera;
	
	public GameObject _credits1;
	public GameObject _credits2;
	public GameObject _credits3;
	public GameObject FinalEffects;
	
	public SpaceManExit _spaceMan;
	
	private float _timer = 0.0f;
	
	private RocketFinaleScriptState _state = RocketFinaleScriptState.eRocketGame;
	
	public GameObject _Tunnel;
	
	[HideInInspector]
	public bool _Scroll= true;
	[HideInInspector]
	public bool _Respawn = true;
	[HideInInspector]
	public bool RocketBoost = false;
	
	public Transform FinalCamTrans;
	
	int explodeFrames;
	
	// Use this for initialization
	void Start ()
	{
		_character = GameObject.FindObjectOfType<GameCharacter>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Returning early also halts the per-frame camera moves and Trigger calls, which do not
		// scale with time.
		if(Time.timeScale < 0.01f)
		{
			return;
		}
		
		switch( _state )
		{
		case RocketFinaleScriptState.eRocketGame : UpdateRocketGame();break;
		case RocketFinaleScriptState.eFlyToSky : UpdateFlyToSky();break;
		case RocketFinaleScriptState.eExplode : UpdateExplode();break;
		case RocketFinaleScriptState.eCredits : updateShowCredits();break;
		}
	}

	void UpdateRocketGame()
	{
		//dont progress until in game
		if(GameObject.FindObjectOfType<LevelLogic>().IsIntroActive() == true)
		{
			return;
		}

		// The play timer only counts once the intro is over.
		_timer += Time.deltaTime;
		if(!_character.alive)
		{
			_Scroll = false;
		}
		
		// _Respawn is cleared at 25 seconds, seven seconds before the stage ends at 32.
		if(_timer > 25.0f)
		{
			_Respawn = false;
		}
		
		if(_timer>32.0f)
		{
			_timer = 0.0f;			
			_state= RocketFinaleScriptState.eFlyToSky;
			_Scroll = false;
			RocketBoost=true;
			_Tunnel.SetActive(false);
		}
	}
	
	void UpdateFlyToSky()
	{
		_timer += Time.deltaTime;
		// Trigger is called on every frame of this stage.
		_spaceMan.Trigger();
		
		if(_timer>1.5f)
		{
			_timer = 0.0f;			
			_state= RocketFinaleScriptState.eExplode;
			_spaceMan.gameObject.SetActive(false);
		}
	}
	
	void UpdateExplode()
	{
		_timer += Time.deltaTime;
		_camera.mode = FollowCam2D.CameraTrackMode.Free;
		// Each frame closes 2.5% of the remaining distance, so after 60 frames about 78% of the
		// gap is covered; the speed depends on frame rate.
		_camera.transform.position = Vector3.Lerp(_camera.transform.position,FinalCamTrans.position, 0.025f);
	
		if(_timer>2.75f)
		{		
			// explodeFrames limits the burst to five Trigger calls, which is at most 1000
			// particles.
			if(explodeFrames<5)
			{
				explodeFrames++;
				_character.gameObject.SetActive(false);
				GameObject.FindObjectOfType<RocketFinaleExplode>().Trigger(_character.transform.position);
			}
		}

		if(_timer>4.0f)
		{
			_timer = 0.0f;
			
			// The unlock and save run once, because the state leaves eExplode in the same frame.
			LevelUnlockLogic.UnlockLevel(LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelRocket), 0.0f, GameLevelType.eLevelRocket);
			LevelUnlockLogic.gameCompletedRocket = 1;
			LevelUnlockLogic.Save();
			_state = RocketFinaleScriptState.eCredits;
			FinalEffects.SetActive(true);
		}

	}
	
	void updateShowCredits()
	{
		_timer += Time.deltaTime;
		// The camera moves 0.02 units along negative z per frame.
		_camera.transform.position = _camera.transform.position - (Vector3.forward*0.02f);
		
		if(_timer>5.0f)
		{
			_credits1.SetActive(true);
		}	
		
		if(_timer>7.0f)
		{
			_credits2.SetActive(true);
		}
		if(_timer>8.0f)
		{
			_credits3.SetActive(true);
		}
		
		// The state stays eCredits, so after 25 seconds ForceCompleteLevel is called on every
		// later frame.
		if(_timer>25.0f)
		{
			GameObject.FindObjectOfType<LevelLogic>().ForceCompleteLevel();
		}
		
	}
	
}
