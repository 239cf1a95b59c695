/*
 * Drives a legacy Animation component from a character state that other scripts set with SetState,
 * SetSpeed, setFlyValue, setSwingValue, GolfSwing and ServeSwing. Update dispatches on the state,
 * and most handlers crossfade into their clip only on the first frame of a new state, detected by
 * comparing with _prevState. The swing, serve and fly handlers instead pause a clip and scrub it
 * to the supplied value. After the state handler, UpdateDeltas layers the "Throw" clip over the
 * upper body for throws and tennis hits, and launches a dodge ball partway through a throw. Idle,
 * Run and Jump also raycast under each foot to spawn dust and footstep sounds when a foot lands.
 */
using UnityEngine;

public class CharacterAnimationController : MonoBehaviour {
	public Animation AnimSystem;
	
	
	CharacterState _state = CharacterState.Idle;
	/// <summary>
	/// Compared with _state to detect entry into a state; it is set to Invalid in Start and
	/// OnEnable, so the next frame always treats the current state as new and crossfades into it.
	/// </summary>
	CharacterState _prevState;
	
	SoundEffects _SoundEffects;
	
	float _speed;
	float _flyValue;
	float _swingValue;
	bool _triggerThrow = false;
	bool _triggerTennisHit = false;
	bool _HoldServeDelta = false;
	GravityCentre GravCentre;
	
	bool _throwPending;
	[HideInInspector]
	public float GolfSwing;
	public float ServeSwing;
	public Transform HandTrans;
	
	public Transform UpperBodyTrans;
	
	public Transform LFoot;
	public Transform RFoot;
	public bool prevLFootOnFloor = false;
	public bool prevRFootOnFloor = false;
	
	Color32 particleColour = new Color32(255,255,255,255);
	
	public void setFlyValue(float value) {
		_flyValue = value;
	}
	
	public void setSwingValue(float value) {
		_swingValue = value;
	}
	
	public void SetSpeed(float speed) {
		_speed = speed;
		// Kept within 0 to 2; for example 3.5 becomes 2, which gives a Run playback speed of 1.5
		// forwards or -1.0 backwards.
		_speed = Mathf.Clamp(_speed, 0.0f, 2.0f);
	}
	
	public void SetState(CharacterState state) {
		_state = state;
	}
	
	/// <summary>
	/// Returns true only while in FlyLand and the clip is past 99% of its length; every other state
	/// gives false.
	/// </summary>
	public bool IsFlyLandFinished() {
		if (_state == CharacterState.FlyLand) {
			AnimationState anim = AnimSystem["FlyLand"];
			if (anim.normalizedTime > 0.99f) {
				return true;
			}
		}
		return false;
	}
	
	public void Throw() {
		_triggerThrow =true;
	}
	public void TennisHit() {
		// A held serve pose is released first, stopping its frozen Throw clip, so the hit can
		// start the clip from the beginning.
		HoldServeDelta(false);
		_triggerTennisHit =true;
	}
	public void HoldServeDelta(bool On) {
		// Throw is stopped only on the change from held to released; passing false when nothing is
		// held leaves a playing throw alone.
		if (_HoldServeDelta && !On) {
			AnimSystem.Stop("Throw");
		}
		_HoldServeDelta = On;
	}
	
	// Use this for initialization
	void Start () {
		GravCentre = FindObjectOfType(typeof(GravityCentre)) as GravityCentre;
		_SoundEffects = FindObjectOfType(typeof(SoundEffects)) as SoundEffects;
		_prevState = CharacterState.Invalid;
		
		// Throw is put on layer 1 so it blends over the base-layer clips, and the mixing transform
		// limits it to UpperBodyTrans and its children, so the legs keep running or idling during
		// a throw.
		if (AnimSystem["Throw"]) {
			AnimSystem["Throw"].layer = 1;
			if (UpperBodyTrans) {
				AnimSystem["Throw"].AddMixingTransform(UpperBodyTrans);
			}
		}
	}
	
	void  OnEnable(){
		_prevState = CharacterState.Invalid;
	}
	
	// Update is called once per frame
	void Update () {
		switch (_state) {
		case CharacterState.Idle:
			UpdateIdle();
			break;
		case CharacterState.Run:
			UpdateRun();
			break;
		// Of the states, only Idle, Run and Jump track the feet; in the others the prevFootOnFloor
		// flags keep the values they held when the character left those states.
		case CharacterState.Jump:
			UpdateJump();
			DoFootSteps();
			break;
		case CharacterState.Fly:
			UpdateFly();
			break;
		case CharacterState.FlyLand:
			UpdateFlyLand();
			break;
		case CharacterState.GrabLand:
			UpdateGrabLand();
			break;
		case CharacterState.GrabSwing:
			UpdateGrabSwing();
			break;
		case CharacterState.Yey:
			UpdateYey();
			break;
		case CharacterState.GolfSwing:
			UpdateGolfSwing();
			break;
		case CharacterState.GolfCelebrate:
			UpdateGolfCelebrate();
			break;
		case CharacterState.TennisServe:
			UpdateServe();
			break;
		case CharacterState.TennisAirServe:
			UpdateAirServe();
			break;
			
		}
		// Recorded after dispatch, so this frame's handler still sees the state change.
		_prevState = _state;
		UpdateDeltas();
	}
	
	

	void UpdateDeltas() {
		// A dead character drops any queued or pending throw and stops the clip, so no ball is
		// launched after death.
		if (GetComponent<CharacterController2D>().alive == false) {
			_throwPending = false;
			_triggerThrow = false;
			AnimSystem.Stop("Throw");
		}
		
		if (_throwPending) {
			if (AnimSystem.IsPlaying("Throw") == false) {
				_throwPending = false;
			}
			AnimationState animState = AnimSystem["Throw"];
			// Presses made while a throw is pending are discarded rather than queued.
			_triggerThrow = false;
			// This is 0.6 seconds of clip time, not normalized time; at speed 2 it is reached
			// after about 0.3 seconds of real time, and the ball is launched once because pending
			// is cleared here.
			if (animState.time > 0.6f) {
			
				_throwPending = false;
				
				CharacterController2D thrower = GetComponent<CharacterController2D>();
				Vector3 throwDir = thrower.GetThrowDir();
				// With no usable aim, the facing is flattened onto the XY plane; for example a
				// forward of (0.6, 0, 0.8) becomes (1, 0, 0).
				if (throwDir.magnitude < 0.1f) {
					throwDir = transform.forward;
					throwDir.z = 0;
					throwDir.Normalize();
				}
				Object.FindObjectOfType<DodgeBallManager>().ThrowBall(throwDir*60.0f, HandTrans.position, thrower);
			}
		} else if (_triggerThrow) {
			AnimationState animState = AnimSystem["Throw"];
			_triggerThrow = false;
			// The clip only restarts if it is rewound or not playing, so a throw already under way
			// is not cut off.
			if (animState.time <0.01f || AnimSystem.IsPlaying("Throw") == false) {
				AnimSystem.Play("Throw");
				animState.speed = 2.0f;
				_throwPending = true;
			}
		}
		
		// A tennis hit reuses the Throw clip at double speed but never sets _throwPending, so no
		// ball is launched.
		if (_triggerTennisHit) {
			AnimationState animState = AnimSystem["Throw"];
			_triggerTennisHit = false;
			if (animState.time <0.01f) {
				AnimSystem.Play("Throw");
				animState.speed = 2.0f;
			}
		}
		
		if (_HoldServeDelta) {
			AnimationState animState = AnimSystem["Throw"];
			_triggerTennisHit = false;
			if (animState.time <0.01f) {
				AnimSystem.Play("Throw");
				animState.speed = 0.0f;
			}
			// Speed 0 plus a normalizedTime reassigned every frame pins the clip at a quarter of
			// its length for as long as the hold lasts.
			animState.normalizedTime = 0.25f;
		}
	}
	
	
	void UpdateGolfCelebrate() {
		if (_prevState != _state) {
			AnimSystem.CrossFade("Yey", 0.1f);
		}
	}
	
	void UpdateServe() {
		
		if (_prevState != _state) {
			
			AnimSystem.CrossFade("Serve", 0.1f);
			
		}
		
		AnimationState animState = AnimSystem["Serve"];
		
		animState.speed = 0.0f;
		// The serve clip never plays on its own; ServeSwing from 0 to 1 selects the pose directly,
		// and AirServe reads the same value.
		animState.normalizedTime = ServeSwing;
		
	}
	
	void UpdateAirServe() {
		if (_prevState != _state) {
			
			AnimSystem.CrossFade("AirServe", 0.1f);
			
		}
		
		AnimationState animState = AnimSystem["AirServe"];
		
		animState.speed = 0.0f;
		animState.normalizedTime = ServeSwing;
	}
	
	void UpdateGolfSwing() {
		if (_prevState != _state) {
			
			AnimSystem.CrossFade("GolfSwing", 0.1f);
			
		}
		
		AnimationState animState = AnimSystem["GolfSwing"];
		
		animState.speed = 0.0f;
		animState.normalizedTime = GolfSwing;
	}
	
	void UpdateYey() {
		if (_prevState != _state) {
			AnimSystem.CrossFade("Give", 0.1f);
		}
	}
	
	void UpdateGrabSwing() {
		// CrossFade is called every frame here, not only on entry. The pose moves 10% of the way
		// to _swingValue each frame, for example from 0.2 towards 0.6 it goes 0.24, then 0.276, so
		// the easing speed depends on frame rate.
		AnimSystem.CrossFade("GrabSwing", 0.1f);
		AnimationState animState = AnimSystem["GrabSwing"];
		animState.speed = 0.0f;
		animState.normalizedTime = Mathf.Lerp(animState.normalizedTime, _swingValue, 0.1f);
	}
	
	void UpdateGrabLand() {
		if (_prevState != _state) {
			AnimSystem.CrossFade("GrabLand", 0.25f);
		}
		AnimationState animState = AnimSystem["GrabLand"];
		// Compared in seconds of clip time; after one second the controller ends the grab landing,
		// and Idle is played and sampled so its pose is applied at once.
		if (animState.time >= 1.0f) {
			GetComponent<CharacterController2D>().EndGrabLand();
			AnimSystem.Play("Idle");
			AnimSystem.Sample();
		}
		
	}
	
	void UpdateIdle() {
		if (_prevState != _state) {
			
			AnimSystem.CrossFade("Idle", 0.25f);
			
		}
		DoFootSteps();
	}
	
	void UpdateRun() {
		if (_prevState != _state) {
			AnimSystem.CrossFade("Run", 0.25f);
		}
		
		AnimationState animState = AnimSystem["Run"];
		// Backwards movement plays Run in reverse at half speed; for example _speed 2 gives -1.0
		// backwards and 1.5 forwards.
		if (GetComponent<CharacterController2D>().IsMovingBackwards()) {
			animState.speed = -_speed*0.5f;
		}else {
			animState.speed = _speed*0.75f;
		}
		DoFootSteps();
		
	}
	
	void UpdateJump() {
		if (_prevState != _state) {
			AnimSystem.CrossFade("Jump2", 0.1f);
		}
		
		AnimationState animState = AnimSystem["Jump2"];
		
		animState.speed = 0.8f;
		
		// Once Jump2 is 30% through, Jump3 is blended in over 0.7 seconds; the check runs every
		// frame, so the crossfade is repeated while Jump2 stays past that point.
		if (animState.normalizedTime > 0.3f) {
			AnimSystem.CrossFade("Jump3", 0.7f);
			
			AnimationState animState3 = AnimSystem["Jump3"];
			animState3.speed = 0.7f;
		}
		
	}
	
	void UpdateFly() {
		AnimSystem.CrossFade("Fly",0.25f);
		AnimationState animState = AnimSystem["Fly"];
		animState.speed = 0f;
		// Unlike GrabSwing, the fly pose jumps straight to _flyValue with no easing.
		animState.normalizedTime = _flyValue;
	}
	
	void UpdateFlyLand() {
		if (_prevState != _state) {
			AnimSystem.CrossFade("FlyLand", 0.25f);
			AnimationState animState = AnimSystem["FlyLand"];
			animState.speed = 1.0f;
		}
		
	}
	
	/// <summary>
	/// Each ray starts 0.5 units from the foot against its cast direction and reaches 1.5 units
	/// along it, so it covers from 0.5 behind the foot to 1.0 beyond it. A hit on a frame after a
	/// miss counts as a footfall.
	/// </summary>
	void DoFootSteps () {
		Vector3 lFoot = LFoot.position;
		Vector3 rFoot = RFoot.position;
		
		Vector3 lDir = -GravCentre.GravDir(LFoot.position);
		Vector3 rDir = -GravCentre.GravDir(RFoot.position);
		lFoot -= lDir*0.5f;
		rFoot -= rDir*0.5f;
		
		bool lisClose = false;
		bool risClose = false;
		Ray lRay = new Ray(lFoot, lDir);
		Ray rRay = new Ray(rFoot, rDir);
		if (Physics.Raycast(lRay,1.5f)) {
			lisClose = true;
		}
		if (Physics.Raycast(rRay,1.5f)) {
			risClose = true;
		}
		
		ParticleSystem ps = GetComponent<ParticleSystem>();
		if (prevLFootOnFloor == false) {
			if (lisClose) {
				Vector3 dir = -lDir;
				// X and y are each jittered by up to 0.475 either way before normalizing; all five
				// particles share this one velocity.
				dir.x += (Random.value-0.5f)*0.95f;
				dir.y += (Random.value-0.5f)*0.95f;
				dir.Normalize();
				dir *= 1.0f;
				// Five particles per footfall, each offset by 0 to 0.75 units on x and y, sized
				// 0.5 to 1, living 0.5 seconds.
				for (int i = 0; i < 5; ++i) {
					Vector3 pos = LFoot.position + lDir*0.5f;
					pos.x += Random.value *0.75f;
					pos.y += Random.value *0.75f;
					float size = 1f-Random.value*0.5f;
					ps.Emit( pos, dir, size, 0.5f, particleColour);
				}
				if (_SoundEffects) {
					_SoundEffects.PlaySound(SoundEffects.SoundEffect.Footsteps);
				}
			}
		}
		if (prevRFootOnFloor == false) {
			if (risClose) {
				Vector3 dir = -rDir;
				dir.x += Random.value *0.5f;
				dir.y += Random.value *0.5f;
				dir.Normalize();
				dir *= 1.0f;
				for (int i = 0; i < 5; ++i) {
					Vector3 pos = RFoot.position + rDir*0.5f;
					pos.x += Random.value *0.75f;
					pos.y += Random.value *0.75f;
					float size = 1f-Random.value*0.5f;
					ps.Emit( pos, dir, size, 0.5f, particleColour);
				}
				if (_SoundEffects) {
					_SoundEffects.PlaySound(SoundEffects.SoundEffect.Footsteps);
				}
			}
		}
		// Saved for the next frame's landing check.
		prevLFootOnFloor = lisClose;
		prevRFootOnFloor = risClose;
	}
}
