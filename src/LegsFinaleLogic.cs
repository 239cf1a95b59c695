/*
 * Runs the scripted ending as a state machine: fly stage, landing, eating, hatching, then credits
 * and level completion. Update calls one stage method per frame according to _state. The fly stage
 * watches the final island's z and sets the _Respawn, _GetReady and _Scroll flags that the board
 * and obstacle scripts read. Stages time themselves with the shared _timer, which each transition
 * resets to zero.
 */
using UnityEngine;

public class LegsFinaleLogic : MonoBehaviour {

	public MrLegController _legs;
	public Animation _legsAnim;
	public LegsFlyBoard _flyBoard;
	public Transform _finalIsland;
	public FollowCam2D _camera;
	public LeafGiveEffect _leaves;
	public HatchingEgg _egg;
	public Animation _mrsLegs;

	public Transform _legsFinalOri;
	public Transform _finalCamTarget;

	public bool _GetReady;

	public GameObject _credits1;
	public GameObject _credits2;
	public GameObject _credits3;

	[HideInInspector] public bool _Scroll = true;
	[HideInInspector] public bool _Respawn = true;

	enum LegsFinalScriptSage
	{
		eFlyGame,
		eLand,
		eGiveLeaves,
		eBabyHatch,
		eHappyEnding


	};
	LegsFinalScriptSage _state;

	bool pausedFinalMusic = false;
	public AudioSource endMusic;

	public Transform FinalCameraOrientation;

	float _timer;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		// A near-zero timeScale counts as paused. pausedFinalMusic records that this script paused
		// the music, so only then is it resumed.
		if (Time.timeScale < 0.01f) {
			if(endMusic.isPlaying) {
				pausedFinalMusic = true;
				endMusic.Pause();
			}
			return;
		}
		else if(pausedFinalMusic) {
			pausedFinalMusic = false;
			endMusic.UnPause();
		}

		switch (_state) {
		case LegsFinalScriptSage.eFlyGame:
			UpdateFlyGame ();
			break;

		case LegsFinalScriptSage.eLand:
			UpdateLanding();
			break;
		case LegsFinalScriptSage.eGiveLeaves:
			UpdateGiveLeaves();
			break;

		case LegsFinalScriptSage.eBabyHatch:
			UpdateBaby();
			break;
		case LegsFinalScriptSage.eHappyEnding:
			UpdateHappyEnding();
			break;
		}
	}

	public float endGameTime = 40.0f;
	void UpdateFlyGame()
	{
		// Thresholds go from far to near: below 1000 obstacles stop respawning, below 200 the
		// board is pulled to the centre, and below 1 scrolling stops and landing starts.
		if (_finalIsland.position.z < 1000) {
			_Respawn = false;
		}
		if (_finalIsland.position.z < 200) {
			_GetReady = true;
		}
		
		if (_finalIsland.position.z < 1) {
			_Scroll = false;
			_legs._LockFootX = false;
			// With its leg reference cleared, LegsFlyBoard only drifts forward and no longer holds
			// the legs.
			_flyBoard._legs = null;

			_timer = 0;
			if(!endMusic.isPlaying)
			{
				endMusic.Play();
			}

			_camera.mode = FollowCam2D.CameraTrackMode.Free;
			_state = LegsFinalScriptSage.eLand;
		}
	}

	void UpdateLanding()
	{
		_timer += Time.deltaTime;
		// The blend factor is elapsed time clamped to 1, so blending finishes after one second.
		// The stage waits until 1.5 s and then snaps the rotation exactly.
		_legsAnim.transform.rotation = Quaternion.Lerp (Quaternion.AngleAxis (180, Vector3.up), 
		                                                _legsFinalOri.rotation, Mathf.Clamp01 (_timer));

		_camera.transform.position = Vector3.Lerp (_camera.transform.position, 
		                                         FinalCameraOrientation.position, Mathf.Clamp01 (_timer));

		_camera.transform.rotation = Quaternion.Lerp (_camera.transform.rotation, 
		                                         FinalCameraOrientation.rotation, Mathf.Clamp01 (_timer));

		if (_timer > 1.5f) {

			_legsAnim.transform.rotation = _legsFinalOri.rotation;
			
			_timer = 0;
			_state = LegsFinalScriptSage.eGiveLeaves;
			
			_mrsLegs.Play ("Eat");
			
			// Disabling the controller leaves the legs to the Animation component for the eating
			// clip.
			_legs.enabled = false;
			_legsAnim.enabled = true;
			_legsAnim.Play ("Eat");
			
			_leaves.GiveDiamonds (10);

			_camera.followTarget = _finalCamTarget;
		}
	}

	void UpdateGiveLeaves()
	{
		_timer += Time.deltaTime;
		if (_timer > 4.5f) {
			_timer = 0;
			_state = LegsFinalScriptSage.eBabyHatch;

			_mrsLegs.Play ("Birth");
			_legsAnim.Play ("Idle");
		}
	}

	void UpdateBaby()
	{
		// Checked before the timer advances, so DoBirth is called every frame from just after 0.7
		// s until the hatch at 4 s.
		if (_timer > 0.7f) {
			_egg.DoBirth ();
		}

		_timer += Time.deltaTime;
		if (_timer > 4.0f) {
			_egg.DoHatch();
			_timer = 0;

			LevelUnlockLogic.UnlockLevel(LevelUnlockLogic.GetCurrentLevel(GameLevelType.eLevelLegs), 0, GameLevelType.eLevelLegs);
			LevelUnlockLogic.gameCompletedLegs = 1;
			LevelUnlockLogic.Save ();
			_state = LegsFinalScriptSage.eHappyEnding;
		}
	}

	void UpdateHappyEnding()
	{
		_timer += Time.deltaTime;
		if (_timer > 4.0f) {
			_credits1.SetActive(true);
		}
		if (_timer > 6.0f) {
			_credits2.SetActive(true);
		}
		if (_timer > 8.0f) {
			_credits3.SetActive(true);
		}

		// From 16.5 s, ForceCompleteLevel is called on every frame, because no later state exists.
		if (_timer > 16.5f) {
			LevelLogic logic = FindObjectOfType<LevelLogic>();
			logic.ForceCompleteLevel();
		}
	}
}
