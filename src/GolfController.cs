/*
 * Runs one player's swing. While idle it turns the character to the ball's gravity up, reads stick
 * or mouse aim and previews the shot through GolfGuide. A Swing press starts a state machine that
 * lowers _currentSwing from 0.5 to 0, raises it past 0.5 where the ball is hit, then to 1. After
 * that it waits for the ball to settle before calling GolfLogic.StrokeComplete. The steps are
 * fixed amounts per frame, not scaled by time. _currentSwing also drives the swing animation. The
 * nested controls class reads each player's axes and buttons by PlayerID.
 */
using UnityEngine;

public class GolfController : MonoBehaviour {

	enum SwingState {Idle, SwingPrep, SwingPreHit, SwingPostHit, SwingReturn};

	public int PlayerID;
	
	GolfBall ball;
	GolfLogic _golfLogic;

	/// <summary>
	/// When true, the next idle frame snaps the rotation instead of easing it; it is set again
	/// after every stroke.
	/// </summary>
	bool _forceOrientation = true;
	SwingState _state;

	private GravityCentre gravCentre;
	private FollowCam2D _camera;
	
	public GolfGuide _golfGuide;
	
	float _currentSwing;
	bool _swinging;

	controls _controls = new controls();
	
	public CharacterAnimationController animController;

	private MouseInputSystem mouseSystem;

	void Start()
	{
		gravCentre = FindObjectOfType<GravityCentre>();
		_golfLogic = FindObjectOfType<GolfLogic>();
		ball = _golfLogic.GetBall(PlayerID);
		_camera = FindObjectOfType<FollowCam2D>(); 
		_controls.PlayerID = PlayerID;

		mouseSystem = FindObjectOfType<MouseInputSystem>();

	}
	
	private Vector3 _cameraTargetOffset = Vector3.zero;

	void Update ()
	{
		animController.SetState(CharacterState.GolfSwing);

		_cameraTargetOffset = _controls._CameraOffset;

		_camera.TargetOffset = _cameraTargetOffset;

		// Cycles the camera's far-view setting through 0, 1, 2.
		if (_controls._ToggleFarCam)
		{
			_camera.ToggleFarCam ++;
			_camera.ToggleFarCam %= 3;
		}

		if (!_swinging)
		{
			// Once the golf round is finished, only the celebrate animation runs.
			if (FindObjectOfType<LevelLogic>().IsGolfFinished())
			{
				animController.SetState(CharacterState.GolfCelebrate);
				return;
			}
			if (_controls._NextClub)
			{
				_golfLogic.NextClub();
			}

			if (_controls._PrevClub)
			{
				_golfLogic.PrevClub();
			}

			Vector3 up;
			
			if (_forceOrientation)
			{
				_forceOrientation = false;
				up = gravCentre.GravDir(ball.transform.position);
				
				Quaternion orientation = Quaternion.LookRotation(-Vector3.forward, up);
				transform.rotation = orientation;
			}
			else
			{
				_forceOrientation = false;
				up = gravCentre.GravDir(ball.transform.position);
				
				Quaternion orientation = Quaternion.LookRotation(-Vector3.forward, up);

				// Turns to face the aim side. With up (0,1,0), aiming (1,0,0) gives a cross z of
				// 1, which keeps -forward. Aiming (-1,0,0) gives -1, which switches to +forward.
				if (Vector3.Cross(_controls._Direction, up).z < 0)
				{
					orientation = Quaternion.LookRotation(Vector3.forward, up);
				}
				// Eases 10% of the way toward the target each frame.
				transform.rotation = Quaternion.Slerp(transform.rotation, orientation, 0.1f);
			}
			// Stands 2.5 units from the ball along the character's own up.
			transform.position = ball.transform.position + transform.up * 2.5f;

			// Input is read only while idle, so the direction and power used at the hit are those
			// held when the swing began.
			_controls.Update();

			if (mouseSystem &&  mouseSystem.IsMouseActive() && PlayerID == 0)
			{
				// Mouse X and Y give the aim direction, and their length, unclamped, gives the
				// power. This applies to player 0 only.
				Vector3 dir = Vector3.right * mouseSystem.X + Vector3.up * mouseSystem.Y;
				float power = dir.magnitude;
				dir.Normalize();

				_controls._Direction = dir;
				_controls._Power = power;
				_controls.Swing = mouseSystem.LeftMouse;
			}
		}
		else
		{
			_controls._CameraOffset = Vector3.zero;
		}

		// The preview is drawn only while the ball is at rest and this player's hole is not done.
		if (!_golfLogic.IsHoleCompleted(ball.playerID) &&
		    ball.AtRest)
		{
			_golfGuide.ShowTrajectory(ball.transform.position, _controls._Direction, _controls._Power * _golfLogic.GetClubPower());
		}

		if (_controls.Swing && !_swinging)
		{
			_swinging = true;
			_state = SwingState.SwingPrep;
		}
			
		if (_swinging)
		{
			// The backswing drops 0.01 per frame, so from 0.5 it takes about 50 frames to reach 0.
			// Every other state rises 0.05 per frame.
			if (_state == SwingState.SwingPrep)
			{
				_currentSwing -= 0.01f;
			}
			else
			{
				_currentSwing += 0.05f;
			}
		}
		
		if (_state == SwingState.Idle)
		{
			_currentSwing = 0.5f;
		}
		
		if (_currentSwing < 0 && _state == SwingState.SwingPrep)
		{
			_currentSwing = 0;
			_state = SwingState.SwingPreHit;
		}
		
		if (_currentSwing > 0.5f && _state == SwingState.SwingPreHit)
		{
			// Fires on the first frame past 0.5, about 11 frames after the backswing ends.
			ball.HitBall(_controls._Direction * _controls._Power * _golfLogic.GetClubPower());
			_state = SwingState.SwingPostHit;
		}
		
		if (_currentSwing > 1f)
		{
			_currentSwing = 1;
			
			_state = SwingState.SwingReturn;
		}
		
		if (_state == SwingState.SwingReturn)
		{	
			// The stroke ends only when the ball settles or drops in, so GolfLogic counts it once.
			if (ball.AtRest || ball.InHole)
			{
				_golfLogic.StrokeComplete();
				_state = SwingState.Idle;
				_forceOrientation = true;
				_swinging = false;
				_currentSwing = 0;
			}
		}

		animController.GolfSwing = _currentSwing;
	}

	public class controls
	{
		public int PlayerID;

		public Vector3 _Direction = Vector3.one;
		public float _Power;

		public bool Swing;

		public bool _NextClub;
		public bool _PrevClub;

		public Vector3 _CameraOffset = Vector3.zero;
		public bool _ToggleFarCam;

		/// <summary>
		/// One row per PlayerID 0–3; the columns follow the order of eInputNames.
		/// </summary>
		private string[,] InputMappings = new string[,] {
			{"Fire1", "Fire3", "RBumber", "LBumber", "Horizontal", "Horizontal2", "Vertical", "Vertical2"}, // 0
			{"P2Fire1", "P2Fire3", "P2RBumber", "P2LBumber", "P2Horizontal", "P2Horizontal2", "P2Vertical", "P2Vertical2"}, // 1
			{"P3Fire1", "P3Fire3", "P3RBumber", "P3LBumber", "P3Horizontal", "P3Horizontal2", "P3Vertical", "P3Vertical2"}, // 2
			{"P4Fire1", "P4Fire3", "P4RBumber", "P4LBumber", "P4Horizontal", "P4Horizontal2", "P4Vertical", "P4Vertical2"}, // 3
		};
		
		private enum eInputNames{ eFire1 = 0, eFire3, eRBumper, eLBumper, eHorizontal, eHorizontal2, eVertical, eVertical2}
		
		public void Update()
		{
			Vector3 dir = new Vector3(Input.GetAxis(InputMappings[PlayerID, (int)eInputNames.eHorizontal]), Input.GetAxis(InputMappings[PlayerID, (int)eInputNames.eVertical]), 0);
			
			_CameraOffset = new Vector3(Input.GetAxis(InputMappings[PlayerID, (int)eInputNames.eHorizontal2]), Input.GetAxis(InputMappings[PlayerID, (int)eInputNames.eVertical2]), 0);
			
			// The stick's deflection becomes the power. Below 0.05 the last direction is kept and
			// a swing cannot start.
			_Power = dir.magnitude;
			
			if (_Power > 0.05f)
			{
				_Direction = dir.normalized;
				Swing = Input.GetButtonDown(InputMappings[PlayerID, (int)eInputNames.eFire1]);
			}
			else
			{
				Swing = false;
			}

			
			_ToggleFarCam = Input.GetButtonDown(InputMappings[PlayerID, (int)eInputNames.eFire3]);
			// The left bumper selects the next club and the right bumper the previous one.
			_NextClub = Input.GetButtonDown(InputMappings[PlayerID, (int)eInputNames.eLBumper]);
			_PrevClub = Input.GetButtonDown(InputMappings[PlayerID, (int)eInputNames.eRBumper]);
		}

	};
}
