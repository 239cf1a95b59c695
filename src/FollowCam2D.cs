/*
 * Drives a Unity camera that follows a target through an intro phase, a tracking phase chosen by
 * mode, and an orbit at the end of the level. Update sets the physics step from the frame time and
 * runs the end-of-level orbit. FixedUpdate derives _Fraction from that step, runs the selected
 * intro until introComplete is set, and then dispatches to one tracking routine. Most routines
 * ease the camera with TimeAwareLerp and TimeAwareQuatLerp, whose step scales with _Fraction so
 * that convergence keeps pace with real time. lerpSpeed, CamCut and introComplete are shared
 * across steps: an intro skip forces one full-speed tracking step, and CamCut makes Twist snap and
 * Golf ease at full speed.
 */
using UnityEngine;
using System;


public class FollowCam2D : MonoBehaviour
{
	/// <summary>
	/// Selects the tracking routine that FixedUpdate dispatches to after the intro; Golf also
	/// changes how Start picks the follow target.
	/// </summary>
	public enum CameraTrackMode
	{
		Normal,
		Point,
		Twist,
		Locked,
		Free,
		Golf,
		Alternate,
		VolleyBall,
		SpaceBall,
		DodgeBall,
	};

	/// <summary>
	/// Selects the intro routine; None marks the intro complete on its first physics step.
	/// </summary>
	public enum CameraIntroMode
	{
		Normal,
		Alternative,
		None,
		Pan,
	};

	public Transform followTarget;

	/// <summary>
	/// Used only in Golf: 0 frames the ball at the near depth, any value above 0 pulls back a
	/// further 90 units, and 2 also swaps the ball for the hole as both position and aim.
	/// </summary>
	public int ToggleFarCam;

	public CameraTrackMode mode;
	public CameraIntroMode introMode;

	/// <summary>
	/// Stays false until the intro routine finishes or the level logic reports the intro over;
	/// while it is false, no tracking routine runs.
	/// </summary>
	private bool introComplete;
	/// <summary>
	/// Orbit angle in degrees, advanced by _Fraction each physics step, which is 60 degrees per
	/// second at any step size.
	/// </summary>
	private float introAngle;
	private Vector3 baseRelPos;

	/// <summary>
	/// Aim offset whose scale depends on the mode: times 30 in Normal, times 50 in Golf, unscaled
	/// in Point, SpaceBall and VolleyBall, and applied along the camera's own axes in the endless
	/// spin.
	/// </summary>
	public Vector3 TargetOffset = Vector3.zero;
	public Vector3 introScale = Vector3.one;
	public Vector3 BoundsOffset = Vector3.zero;

	private GravityCentre _gravDir;

	public float maxX = 2.0f;
	public float minX = -2.0f;
	/// <summary>
	/// Radius of the sphere around BoundsOffset that ForceBounds keeps the camera inside. A
	/// position outside it is pulled back onto the surface along the same direction.
	/// </summary>
	public float BoundsRad = 150.0f;

	public bool DoFixAspect = true;

	/// <summary>
	/// Height of the orbit offset, because Start writes it into baseRelPos.y.
	/// </summary>
	public float EndlessSpinOffset = 5.0f;


	/// <summary>
	/// Captured in Start or set through ReSetStartPos. Locked returns to it, Normal, Alternate and
	/// Twist take their z from it, and Point, SpaceBall and VolleyBall aim from it.
	/// </summary>
	private Vector3 StartPos;
	private Quaternion StartOri;

	private GolfHole golfHole;

	public bool ForceBounds;
	public bool WaterBounds;
	public bool ForceMinHeight;
	public float MinHeight;
	public LevelLogic _logic;

	public bool ForceEndlessSpin;

	/// <summary>
	/// Easing fraction passed to the time-aware lerps each step; above 0.5 those helpers fall back
	/// to a plain lerp.
	/// </summary>
	public float lerpSpeed = 0.1f;

	/// <summary>
	/// When set, lerpSpeed is reset to 0.1 at the end of every tracking step that reaches the end
	/// of FixedUpdate, overriding any value written to it in between.
	/// </summary>
	public bool lockLerpSpeed = true;

	public float LocalCameraGravOffset;

	/// <summary>
	/// Moves the Locked anchor and the fixed depth of the planar modes; the change takes effect on
	/// the next physics step.
	/// </summary>
	public void ReSetStartPos( Vector3 newPos)
	{
		StartPos = newPos;
	}

	void Awake()
	{
		// Begins with a 60 Hz physics step; Update rewrites it every frame afterwards.
		Time.fixedDeltaTime = 1.0f/60.0f;
		Application.targetFrameRate = 60;

	}

	void Start()
	{
		introComplete = false;
		introAngle = 0f;

		_gravDir = FindObjectOfType<GravityCentre>();

		if(mode == CameraTrackMode.Golf)
		{
			// Golf starts on the first ball; UpdateGolf switches to the current player's ball on
			// each step.
			followTarget = FindObjectOfType<GolfLogic>().GetBall(0).transform;
			golfHole = FindObjectOfType<GolfHole>();
		}
		else if(followTarget ==null)
		{
			followTarget = FindObjectOfType<CharacterController2D>().transform;
		}

		// Keeps only the depth offset from camera to target, with x zeroed and y replaced. For
		// example, a camera at (3,8,-20) over a target at (1,2,0) with EndlessSpinOffset 5 gives
		// (0,5,-20), which the orbits rotate about world Y.
		baseRelPos = transform.position - followTarget.position;
		baseRelPos.x = 0.0f;
		baseRelPos.y = EndlessSpinOffset;

		StartPos = transform.position;
		StartOri = transform.rotation;

		if(DoFixAspect)
		{
			FixAspect();
		}

		// Looked up after the target, and replaces any LevelLogic assigned in the Inspector.
		_logic = FindObjectOfType<LevelLogic>();
	}

	/// <summary>
	/// Ratio of the current physics step to 1/60 s, set at the start of each FixedUpdate: a step of
	/// 1/120 gives 0.5, and a step of 0.02 gives 1.2.
	/// </summary>
	private float _Fraction = 1.0f;

	/// <summary>
	/// For t of 0.5 or less, the step is t of the remaining distance scaled by _Fraction, so a 120
	/// Hz step moves half as far as a 60 Hz one. For example, moving from 0 to 10 at t 0.1 covers 1
	/// unit at _Fraction 1 and 0.5 at _Fraction 0.5. A larger t is used unscaled.
	/// </summary>
	Vector3 TimeAwareLerp( Vector3 from, Vector3 to, float t)
	{
		if(t > 0.5f)
		{
			return Vector3.Lerp( from, to, t);
		}

		Vector3 fullStep = to - from;
		
		Vector3 t2 = Vector3.Lerp( from, to, t);
		Vector3 localStep = (t2 - from)*_Fraction;
		
		// Clamps the step so that it never passes the target when t times _Fraction exceeds 1.
		if(localStep.sqrMagnitude > fullStep.sqrMagnitude)
		{
			localStep = fullStep;
		}
		
		Vector3 result = from + localStep;

		return result;
	}

	/// <summary>
	/// Applies the same scheme to rotations: it slerps from the start toward the plain t-lerp
	/// result by _Fraction. Quaternion.Slerp clamps its factor to 1, so a _Fraction of 1.2 lands
	/// exactly on the plain result.
	/// </summary>
	Quaternion TimeAwareQuatLerp( Quaternion from, Quaternion to, float t)
	{
		if(t > 0.5f)
		{
			return Quaternion.Lerp( from, to, t);
		}
		
		Quaternion fullStep =  Quaternion.Inverse(from) * to;
		
		Quaternion t2 =  Quaternion.Lerp( from, to, t);
		Quaternion localStep = Quaternion.Slerp(from, t2, _Fraction);
		
		
		
				
		return localStep;
	}

	void FixAspect()
	{
	}

	void Update()
	{

		// In the editor, physics runs at a fixed 120 Hz. Builds follow the frame time clamped to
		// 1/120 to 0.02 s, so a 33 ms frame gives 0.02 and slow frames run more than one physics
		// step.
		if(Application.isEditor)
		{
			Time.fixedDeltaTime = 1.0f/120.0f;
		}
		else
		{
			float d = Time.deltaTime;
			d = Mathf.Clamp(d, 1.0f/120.0f, 0.02f );	// 50 fps cap
			Time.fixedDeltaTime = d;

			Debug.Log(Time.fixedDeltaTime);
		}
		
		bool regularUpdate = true;

		// The end-of-level orbit runs here once per frame rather than per physics step. The early
		// return also skips the debug toggle and the fixedCount reset.
		if(_logic)
		{
			if(regularUpdate && _logic.IsLevelEnd())
			{
				UpdateEndLevelSpin();
				return;
			}
		}

		if(DebugOptions.CheatModeActive)
		{
			// With cheats active, the Debug button switches to the free camera; nothing in this
			// class switches it back.
			if(Input.GetButtonDown("Debug"))
			{
				freeCam = true;
			}
		}

		// Counts the physics steps taken since the last frame.
		fixedCount = 0;
	}
	private bool freeCam = false;

	private float preSkipSpeed;

	private int fixedCount;

	void FixedUpdate()
	{
		// Recomputed every step so the lerp helpers scale with whatever step Update chose.
		_Fraction = Time.fixedDeltaTime*60.0f;

		fixedCount++;

		// The end-of-level orbit in Update replaces the tracking here too.
		if(_logic && _logic.IsLevelEnd())
		{
			return;
		}

		// lerpSpeed may be forced to 1 for an intro skip; the speed it had before the skip, or else
		// this saved value, is restored after tracking.
		float tmpSpeed = lerpSpeed;
		// A skip stores preSkipSpeed and sets lerpSpeed to 1 in one step. The next step picks up
		// the stored speed while lerpSpeed is still 1, so exactly one tracking step runs at full
		// speed before the speed is restored.
		if(preSkipSpeed > 0.0f)
		{
			tmpSpeed = preSkipSpeed;
			preSkipSpeed = 0.0f;
		}

		if(!introComplete)
		{
			// The endless spin never sets introComplete, so while ForceEndlessSpin is on, no
			// tracking mode runs.
			if(ForceEndlessSpin)
			{
				UpdateEndlessSpin();
			}
			else
			{

				if(introComplete == false)
				{
					// Once the level logic ends the intro, it is marked complete, but the intro
					// routine below still runs once more this step; tracking starts on the next
					// step.
					if(_logic.IsIntroActive()==false)
					{
						// A skipped intro saves the current speed, forces lerpSpeed to 1 and
						// raises CamCut, so the first tracking step jumps to its goal.
						if( !introComplete && _logic.IsIntroSkipped())
						{
							preSkipSpeed = lerpSpeed;
							lerpSpeed = 1.0f;
							CamCut = true;
						}
						
						introComplete = true;

					}
				}
				switch(introMode)
				{
					case CameraIntroMode.Normal:
					{
						UpdateIntroNormal();
						break;
					}
				
					case CameraIntroMode.Alternative:
					{
						UpdateIntroAlternate();
				
						break;
					}
					case CameraIntroMode.Pan:
					{

						UpdateIntroPan();
						
						break;
					}
					case CameraIntroMode.None:
					{
						introComplete = true;
						break;
					}
				}		
			}

			return;

		}


		// Once enabled, the free camera replaces every tracking mode.
		if(freeCam)
		{
			UpdateFreeCam();
			return;
		}

		switch (mode)
		{
			
			case CameraTrackMode.Normal:
			{
				UpdateNormal();
		
				break;
			}
			case CameraTrackMode.Point:
			{
				UpdatePoint();
				
				break;
			}

			case CameraTrackMode.VolleyBall:
			{
				UpdateVolleyBall();
				
				break;
			}
			case CameraTrackMode.DodgeBall:
			{
				UpdateDodgeBall();
				
				break;
			}
			case CameraTrackMode.SpaceBall:
			{
				UpdateSpaceBall();
				
				break;
			}

			case CameraTrackMode.Twist:
			{
				UpdateTwist();
				
				break;
			}

			case CameraTrackMode.Locked:
			{
				// Locked eases back to the pose captured in Start, so a camera left elsewhere by
				// another mode or by ReSetStartPos glides there.
				transform.position = TimeAwareLerp( transform.position, StartPos, lerpSpeed);
				transform.rotation = TimeAwareQuatLerp( transform.rotation, StartOri, lerpSpeed);

				break;
			}

			case CameraTrackMode.Golf:
			{
				UpdateGolf();

				break;
			}    
			case CameraTrackMode.Alternate:
			{
				UpdateAlternate();
				
				break;
			}
				
		
			
		};

		lerpSpeed = tmpSpeed;

		if(lockLerpSpeed)
		{
			lerpSpeed = 0.1f;
		}

	}

	private float DebugXRot;
	private float DebugYRot;

	/// <summary>
	/// Debug fly camera on the second player's inputs. Each axis moves the camera up to 1.5 units
	/// per physics step along its own axes, and the right stick accumulates yaw and pitch in
	/// degrees.
	/// </summary>
	void UpdateFreeCam( )
	{
		float sp = 1.5f;

		Vector3 pos = transform.position;

		pos += (sp*transform.forward)*Input.GetAxis("P2Vertical");
		pos += (sp*transform.right)*Input.GetAxis("P2Horizontal");
		pos += (sp*transform.up)*-Input.GetAxis("P2Trigger");


		transform.position = pos;

		DebugYRot += sp*Input.GetAxis("P2Horizontal2");
		DebugXRot -= sp*Input.GetAxis("P2Vertical2");


		Quaternion qy = Quaternion.AngleAxis(DebugYRot, Vector3.up);
		Quaternion qx = Quaternion.AngleAxis(DebugXRot, Vector3.right);


		// Applies yaw about world up after pitch about world right, so the camera never rolls.
		transform.rotation = qy*qx;

		if(Input.GetButtonDown("P2Fire1") )
		{
			CustomEffect3 cs = FindObjectOfType<CustomEffect3>();
			// Toggles the effect distance: any positive value becomes 0, and anything else becomes
			// 1.
			if(cs.Distance>0.0f)
			{
				cs.Distance = 0.0f;
			}
			else
			{
				cs.Distance = 1.0f;
			}
		}

		float zoom = Input.GetAxis("DPadP2Y");

		// Uses a dead zone of 0.1; beyond it, the field of view changes by the raw axis value each
		// step.
		if(Mathf.Abs(zoom)>0.1f)
		{
			GetComponent<Camera>().fov+=zoom;
		}



	}

	/// <summary>
	/// Called from Update, so its easing is per frame and not scaled by _Fraction. The camera
	/// drifts toward a point 20 units along the target's local forward axis at lerpSpeed*0.05,
	/// which is 0.005 per frame at 0.1. It turns to face the target, except in Twist mode, where
	/// its rotation is left as it was.
	/// </summary>
	void UpdateEndLevelSpin()
	{
		introAngle += 2f*_Fraction;
		
		Quaternion q = followTarget.transform.rotation;
		
		Vector3 f = q * new Vector3(0f, 0f, 20f);
		
		transform.position = Vector3.Lerp(transform.position, f + followTarget.position, lerpSpeed*0.05f);

		// line up camera forward with target
		Vector3 tmp0 = (transform.right * TargetOffset.x) +   (transform.up * TargetOffset.y) + ( transform.forward * TargetOffset.z);
		
		Vector3 towards = (followTarget.position - transform.position);
		
		towards.Normalize();
		
		Quaternion qf = Quaternion.LookRotation(towards, Vector3.up);

		if(mode == CameraTrackMode.Twist)
		{
		}
		else
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, qf, lerpSpeed*0.5f);
		}
	
	}	

	void UpdateAlternate()
	{
		Vector3 pos = transform.position;

		// Stays on the start depth plane and sits 3 units above the target.
		pos.z = StartPos.z;
		
		
		pos.x = followTarget.position.x;
		pos.y = followTarget.position.y + 3.0f;
		
		pos = TimeAwareLerp(transform.position,pos, lerpSpeed);

		// The height and bounds clamps are applied after easing, so they hold exactly rather than
		// being eased toward.
		if(ForceMinHeight && pos.y < MinHeight)
		{
			pos.y = MinHeight;
		}

		// For example, with BoundsOffset at the origin and BoundsRad 150, a position of (200,0,0)
		// becomes (150,0,0).
		if(ForceBounds && (pos - BoundsOffset).magnitude>BoundsRad)
		{
			pos = BoundsOffset + (pos - BoundsOffset).normalized*BoundsRad;
		}

		transform.position = pos;

		Vector3 towards = Vector3.forward;
		
		towards.Normalize();
		
		Quaternion qf = Quaternion.LookRotation(towards, Vector3.up);
		
		// Alternate always eases toward looking along world +Z, at a fixed 0.1 rather than
		// lerpSpeed.
		transform.rotation = TimeAwareQuatLerp(transform.rotation, qf, 0.1f);


		
	}	
	void UpdateGolf()
	{
		// Looked up every step so that the camera moves to the current player's ball as turns
		// change.
		GolfLogic g = FindObjectOfType<GolfLogic>();
		
		followTarget = g.GetBall(g.GetCurrentPlayer()).transform;

		// hovering above the ball all the time, from start to end
		Vector3 New = transform.position;
		
		New.x = followTarget.position.x;
		New.y = followTarget.position.y;

		if(ToggleFarCam ==2)
		{
			New = golfHole.transform.position;
		}
		
		// Depth is fixed at -50 before the offset of 10 units along GravDir is added; the far view
		// then moves back a further 90.
		New.z = -50.0f;

		New+= _gravDir.GravDir(followTarget.position)*10.0f;

		if(ToggleFarCam > 0)
		{
			New.z += -90.0f;
		}


		// While CamCut is set, the position eases at the full lerpSpeed, otherwise at half;
		// rotation always uses the full speed.
		if(CamCut)
		{
			New = TimeAwareLerp(transform.position,New, lerpSpeed);
		}
		else
		{
			New = TimeAwareLerp(transform.position,New, lerpSpeed*0.5f);

		}

		transform.position = New;
		
		
		// line up forward camera
		Vector3 desFor = followTarget.position + TargetOffset * 50.0f - transform.position;

		// When the far view is on the hole, the camera also aims at the hole, so position and aim
		// stay on the same object.
		if(ToggleFarCam == 2)
		{
			desFor = golfHole.transform.position + TargetOffset * 50.0f - transform.position;
		}
		desFor.Normalize();
		
		Quaternion q = Quaternion.LookRotation(desFor, Vector3.up);





		transform.rotation = TimeAwareQuatLerp(transform.rotation, q, lerpSpeed);

	}	
	/// <summary>
	/// Orbits the target without end at 60 degrees per second on baseRelPos, snapping position and
	/// rotation without easing. The aim is shifted by TargetOffset along the camera's axes as they
	/// stood before this step's rotation is written.
	/// </summary>
	void UpdateEndlessSpin()
	{
		Camera.main.fieldOfView = 60.0f;

		introAngle += 1.0f*_Fraction;
		
		Quaternion q;
		
		q = Quaternion.AngleAxis(introAngle, new Vector3(0.0f,1.0f,0.0f));
		
		Vector3 v = q*baseRelPos;
		
		
		transform.position = v + followTarget.position;
		

		// line up camera forward with target
		Vector3 tmp0 = (transform.right * TargetOffset.x) +   (transform.up * TargetOffset.y) + ( transform.forward * TargetOffset.z);
		
		Vector3 towards = (followTarget.position - transform.position) + tmp0;
		
		towards.Normalize();
		
		Quaternion qf = Quaternion.LookRotation(towards, Vector3.up);
		
		
		transform.rotation = qf;



	
	}

	/// <summary>
	/// Uses the same orbit as the endless spin, but the rotated offset is scaled per axis by
	/// introScale, so (2,1,2) widens it horizontally. WaterBounds keeps the camera at y 5 or above.
	/// </summary>
	void UpdateIntroNormal()
	{		
		Camera.main.fieldOfView = 60.0f;
		introAngle += 1.0f*_Fraction;
		
		Quaternion q;
		
		q = Quaternion.AngleAxis(introAngle, new Vector3(0.0f,1.0f,0.0f));

		Vector3 v = q*baseRelPos;

		v.Scale(introScale);


		Vector3 vNew = v + followTarget.position;

		if(WaterBounds)
		{
			
			if(vNew.y <5.0f)
			{
				vNew.y = 5.0f;
			}
		}

		transform.position = vNew;


		// line up camera forward with target
		Vector3 towards = (followTarget.position - transform.position);

		towards.Normalize();

		Quaternion qf = Quaternion.LookRotation(towards, Vector3.up);


		transform.rotation = qf;

		// At 60 degrees per second, this ends after one full turn, about six seconds.
		if(introAngle> 360.0f)
		{
			introComplete = true;
		}
	}

	/// <summary>
	/// Takes the pose entirely from the pan system; besides the introAngle test, the intro also
	/// ends through FixedUpdate's check of the level logic.
	/// </summary>
	void UpdateIntroPan()
	{
		Vector3 towards = Vector3.zero;

	
		transform.position = _PanSystem.GetCamPos();
		
		transform.rotation = _PanSystem.GetCamRot();

		if(introAngle> 640.0f)
		{
			introComplete = true;
		}
	}

	/// <summary>
	/// The camera stays in place and only turns. The camera-to-target vector is rotated by
	/// introAngle about world Z and scaled, and the camera faces along the result, sweeping its
	/// view for one full turn.
	/// </summary>
	void UpdateIntroAlternate()
	{
		Camera.main.fieldOfView = 60.0f;

		introAngle += 1.0f*_Fraction;
		
		Quaternion q;
		
		q = Quaternion.AngleAxis(introAngle, new Vector3(0.0f,0.0f,1.0f));

	
		Vector3 dir = (followTarget.position - transform.position);
		Vector3 v = q * dir;
		
		v.Scale(introScale);


		Vector3 vNew = v + transform.position;

		Vector3 towards = (vNew -transform.position);
		
		towards.Normalize();

		Quaternion qf = Quaternion.LookRotation(towards, Vector3.up);
		
		
		transform.rotation = qf;
		
		if(introAngle> 360.0f)
		{
			introComplete = true;
		}

	}
	/// <summary>
	/// Tracks the target on the start depth plane, either 5 units above it or 15 units along
	/// GravDir when AddGravOffset is set. The height clamp, bounds and water floor are applied
	/// after easing in that order, so the later one wins.
	/// </summary>
	void UpdateNormal()
	{
		Vector3 pos = transform.position;

		pos.z = StartPos.z;
		
		
		pos.x = followTarget.position.x;

		if(AddGravOffset)
		{
			pos.y = followTarget.position.y;
			pos+= _gravDir.GravDir(followTarget.position)*15.0f;
		}
		else
		{
			pos.y = followTarget.position.y + 5.0f;
		}

		pos = TimeAwareLerp(transform.position,pos, lerpSpeed);

		if(ForceMinHeight && pos.y < MinHeight)
		{
			pos.y = MinHeight;
		}

		if(ForceBounds )
		{
			Vector3 d = pos - BoundsOffset;
			if(d.magnitude>BoundsRad)
			{
				pos = BoundsOffset + (pos - BoundsOffset).normalized*BoundsRad;
			}
		}

		if(WaterBounds )
		{
			
			if(pos.y <5.0f)
			{
				pos.y = 5.0f;
			}
		}	

		// Sets the aim point. With FramingAssist, its x and y are blended with FramePoint:
		// FrameWeight 1 aims at the target, 0 at FramePoint, and 0.5 midway, while z stays on the
		// target.
		Vector3 pointy = followTarget.position + TargetOffset * 30.0f;

		if(FramingAssist)
		{			
			{
				float mz = pointy.z;
				pointy = Vector3.Lerp(FramePoint, pointy, FrameWeight);
				pointy.z = mz;
			}
		}	



		// The position is written before the aim is computed, so the rotation faces the aim point
		// from the new spot.
		transform.position = pos;

		// line up camera forward with target
		Vector3 towards = pointy - transform.position;
		

		towards.Normalize();
		
		Quaternion qf = Quaternion.LookRotation(towards, Vector3.up);
		
		
		transform.rotation = TimeAwareQuatLerp(transform.rotation,qf, lerpSpeed);

	}
	
	/// <summary>
	/// Turns toward half the action centre as seen from StartPos, and snaps sideways to 0.35 of the
	/// centre's x while keeping its own height and depth.
	/// </summary>
	void UpdateSpaceBall()
	{
		SpaceBallManager sbm = FindObjectOfType<SpaceBallManager>();

		Vector3 centre = sbm.GetActionCentre();

		Vector3 towards = (centre*0.5f - StartPos);

		
		towards.Normalize();

		
		Quaternion qf = Quaternion.LookRotation(towards + TargetOffset*1.0f, Vector3.up);
		
		transform.rotation = TimeAwareQuatLerp(transform.rotation, qf, 0.25f);

		Vector3 newPos = centre*0.35f;

		newPos.z = transform.position.z;
		newPos.y = transform.position.y;

		transform.position = newPos;





	}

	/// <summary>
	/// Eases toward 0.91 of the action centre in x and y at its own depth, and always turns to face
	/// the world origin.
	/// </summary>
	void UpdateDodgeBall()
	{
		DodgeBallManager dbm = FindObjectOfType<DodgeBallManager>();
		
		Vector3 centre = dbm.GetActionCentre();
		
		Vector3 newPos = centre*0.91f;
		
		newPos.z = transform.position.z;

		transform.position = TimeAwareLerp(transform.position, newPos, 0.1f);



		// line up with origin instead

		Vector3 unifiedCenter = Vector3.zero - transform.position;
		
		unifiedCenter.Normalize();
		
		Quaternion qf = Quaternion.LookRotation(unifiedCenter, Vector3.up);
		
		transform.rotation = TimeAwareQuatLerp(transform.rotation, qf, 0.25f);
		
		


	}

	void UpdateVolleyBall()
	{

		// Aims from StartPos toward about a quarter of the ball position, so the view pans far
		// less than the ball moves.
		Vector3 towards = (followTarget.position*0.245f - StartPos);
		
		
		towards.Normalize();
		
		Quaternion qf = Quaternion.LookRotation(towards + TargetOffset*1.0f, Vector3.up);
		
		transform.rotation = TimeAwareQuatLerp(transform.rotation, qf, 0.25f);
		
		Vector3 newPos = followTarget.position*0.5f;
		
		newPos.z = transform.position.z;
		newPos.y = 0.0f;

		Vector3 fwd = followTarget.position;
		fwd.z = 0.0f;
		fwd.Normalize();
		// we now want to bias the position based on how close the ball is to the goals

		float dist = 50.0f - Mathf.Abs(followTarget.position.x);

		dist = Mathf.Clamp(dist, 0.0f, 10.0f)/20.0f;

		newPos += fwd*dist;



		transform.position = TimeAwareLerp(transform.position, newPos, 0.5f);



	}



	
	/// <summary>
	/// Keeps the camera 70 units from the target on the line from StartPos through it, so the
	/// camera slides as the target moves. PointOffset eases toward TargetOffset at 0.1, so aim
	/// changes are gradual.
	/// </summary>
	void UpdatePoint()
	{
		Vector3 towards = (followTarget.position  - StartPos);
		
		
		towards.Normalize();

		PointOffset = TimeAwareLerp(PointOffset, TargetOffset, 0.1f);


		Quaternion qf = Quaternion.LookRotation(towards + PointOffset*1.0f, Vector3.up);
		
		transform.rotation = TimeAwareQuatLerp(transform.rotation, qf, 0.25f);
		
		
		
		transform.position = followTarget.position - towards*70.0f;


	}

	/// <summary>
	/// Makes the next Twist step snap both position and rotation, after which Twist clears the
	/// flag; Golf eases at the full lerpSpeed while it is set.
	/// </summary>
	public void ForceCamCut()
	{
		CamCut = true;
	}

	private bool CamCut = false;

	public float TwistOffset = 10.0f;

	public bool FramingAssist;
	
	public Vector3 FramePoint = Vector3.zero;

	public float FrameWeight = 0.5f;

	private Vector3 PointOffset = Vector3.zero;

	public bool AddGravOffset;

	public CameraPanSystem _PanSystem;

	/// <summary>
	/// Sits 5 + LocalCameraGravOffset units along GravDir from the target, on the start depth
	/// plane. It takes its up vector from the target, so the camera rolls with it, and aims
	/// TwistOffset units along that up.
	/// </summary>
	void UpdateTwist()
	{
		Vector3 pos = transform.position;
		
		pos.z = StartPos.z;
		
		
		pos.x = followTarget.position.x;
		
		pos.y = followTarget.position.y;
		
		
		pos+= ((5.0f + LocalCameraGravOffset))*_gravDir.GravDir(followTarget.position);

		// A cut skips position easing for this step, but the bounds clamp still applies.
		if(CamCut)
		{
		}
		else
		{

			pos = TimeAwareLerp(transform.position,pos, 0.1f);
		}


		if(ForceBounds )
		{
			
			
			
			Vector3 d = pos - BoundsOffset;
			if(d.magnitude>BoundsRad)
			{
				pos = BoundsOffset + (pos - BoundsOffset).normalized*BoundsRad;
			}
		}

		Vector3 dirUp = followTarget.transform.up;
		
		transform.position = pos;


		Vector3 adjustedUp = dirUp*TwistOffset; 
		Vector3 towards = followTarget.position + adjustedUp - transform.position;

		
		towards.Normalize();

		Quaternion qf = Quaternion.LookRotation(towards, dirUp);

		float difference = Quaternion.Angle(transform.rotation, qf)/180.0f;

		// A slerp factor of 1 snaps to the goal, and clearing CamCut here makes a cut last one
		// Twist step. Otherwise the rotation turns by 0.1 per step, not scaled by _Fraction.
		if(CamCut)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, qf, 1.0f);


			CamCut = false;
		}
		else
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, qf, 0.1f);

		}

				
	}


}
