/*
 * A thrust-and-rotate ship, steered by a player's axes or by an AI controller, that moves in the z
 * = 0 plane. FixedUpdate skips everything while LevelLogic is missing or input is locked.
 * Otherwise it reads input into the nested controls object and lets _AIController overwrite it. It
 * then applies thrust, damping, an optional sideways drag, a speed cap and gravity, and turns the
 * ship. Touching the DeathSurface layer kills the ship.
 */
using UnityEngine;

public class SpaceShip : GameCharacter
{
 	public int TeamID = 0;

	GravityCentre _gravCentre;
	FollowCam2D _camera;
	SoundEffects _SoundEffects;

	public BaseShipAI _AIController;

	private controls _controls = new controls();
	
	/// <summary>
	/// Rotation is saved after the ship's own turn and restored at the start of the next step, so
	/// spin from collisions never persists; angular velocity is also zeroed each step.
	/// </summary>
	Quaternion ForcedRot;
	LevelLogic logic;
	Rigidbody body;
	ParticleSystem particles;

	public void RefreshPlayerID ()
	{
		// Start copies PlayerID once; later changes reach the input row only through this call.
		_controls.PlayerID = PlayerID;
	}

	void Start()
	{
		_controls.PlayerID = PlayerID;

		_SoundEffects = FindObjectOfType<SoundEffects>();
		_gravCentre = FindObjectOfType<GravityCentre>();
		_camera = FindObjectOfType<FollowCam2D>();

		ForcedRot = transform.rotation;
		logic = FindObjectOfType<LevelLogic>();
		body = GetComponent<Rigidbody>();
		particles = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		
	}

	public class controls
	{
		public float X;
		public bool Thrust;
		public Vector3 _CameraOffset = Vector3.zero;

		public bool _locked;

		public int PlayerID;

		

		/// <summary>
		/// One row per PlayerID from 0 to 3 and one column per eInputNames value; any other
		/// PlayerID throws IndexOutOfRangeException.
		/// </summary>
		string[,] InputMappings = { { "Fire1", "Fire2", "Horizontal", "Horizontal2", "Vertical", "Vertical2", "LBumber", "DPadP1X", "DPadP1Y" }, 
											 {"P2Fire1", "P2Fire2", "P2Horizontal", "P2Horizontal2", "P2Vertical", "P2Vertical2", "P2LBumber", "DPadP2X", "DPadP2Y"},
											 {"P3Fire1", "P3Fire2", "P3Horizontal", "P3Horizontal2", "P3Vertical", "P3Vertical2", "P3LBumber", "DPadP3X", "DPadP3Y"},
											 {"P4Fire1", "P4Fire2", "P4Horizontal", "P4Horizontal2", "P4Vertical", "P4Vertical2", "P4LBumber", "DPadP4X", "DPadP4Y"}
		};

		enum eInputNames
		{
			eFire1,
			eFire2,
			eHorizontal,
			eHorizontal2,
			eVertical,
			eVertical2,
			eAltThrust2,
			ePadHorizontal,
			ePadVertical

		};
		public void Update()
		{
			
			X = Input.GetAxis(InputMappings[PlayerID, (int)eInputNames.eHorizontal]);
			_CameraOffset = new Vector3(Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eHorizontal2]), Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eVertical2]), 0);
			// Stick and D-pad values are each doubled, summed and clamped: a stick at 0.3 gives
			// 0.6, while a stick at 0.3 with the pad at 1 gives 2.6, clamped to 1.
			X = 2.0f * Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eHorizontal]);
			X += 2.0f * Input.GetAxis(InputMappings[PlayerID, (int)eInputNames.ePadHorizontal]);
			X = Mathf.Clamp(X, -1, 1);
			Thrust = Input.GetButton(InputMappings[PlayerID, (int)eInputNames.eFire1]) || Input.GetButton(InputMappings[PlayerID,(int)eInputNames.eAltThrust2]);
			

		}
	}
	void FixedUpdate()
	{
		LevelLogic logic = GameObject.FindObjectOfType<LevelLogic>();
		if (logic == null || logic.IsInputLocked())
		{
			return;
		}
		
		// A near-zero deltaTime means time is stopped, and the ship then does nothing.
		if (Time.deltaTime > 0.0001f)
		{
			transform.rotation = ForcedRot;
			if (!alive)
			{
				_SoundEffects.SetThrustVolume(0.0f);
				return;
			}
		
		
			_controls._locked = !logic || logic.IsInputLocked();
			_controls.Update();

			if(_AIController)
				_AIController.GetAIControls(ref _controls);

			_camera.TargetOffset = _controls._CameraOffset;
			if (_controls.Thrust)
			{
				body.AddForce(transform.up * 50.0f);
				TriggerParticles();
				_SoundEffects.SetThrustVolume(1.0f);
			}
			else
			{
				_SoundEffects.SetThrustVolume(0.0f);
			}

			body.angularVelocity = Vector3.zero;
			body.velocity = GetComponent<Rigidbody>().velocity * 0.9999f;
			if (MultiPlayerStaticData.AddSideResistance == true)
			{
				Vector3 velocity = GetComponent<Rigidbody>().velocity;
				float MoveScale = 0.03f;
				// Removes 3% of the sideways speed each step, at most 1 unit: a sideways speed of
				// 20 loses 0.6, while 50 would lose 1.5 but loses 1.
				float SideProjection = MoveScale * Vector3.Dot(velocity, transform.right);
				SideProjection = Mathf.Clamp(SideProjection, -1.0f, 1.0f);
				velocity -= SideProjection * transform.right;
				GetComponent<Rigidbody>().velocity = velocity;
			}
			float MaxSpeed = 100.0f;

			if (body.velocity.magnitude > MaxSpeed)
			{
				Vector3 ClampedVel = body.velocity;
				ClampedVel = ClampedVel.normalized * MaxSpeed;

				body.velocity = ClampedVel;
			}
			body.AddForce(-10.0f * _gravCentre.GravDir(transform.position) * _gravCentre.GavityMultiplier);
			if (alive == true)
				GetComponent<MeshRenderer>().enabled = true;
			// Full X turns the ship 200 degrees per second.
			transform.rotation *= Quaternion.AngleAxis(-_controls.X * 200.0f* Time.fixedDeltaTime, Vector3.forward);
			ForcedRot = transform.rotation;
			Vector3 tempPos = transform.position;
			// Pinning z keeps collisions from pushing the ship out of the play plane.
			tempPos.z = 0;
			transform.position = tempPos;
		}
	}

	void TriggerParticles()
	{
		// Exhaust points backwards with a random jitter and is rescaled to speed 10.
		Vector3 ToEmit = -transform.up * 5.0f;
		ToEmit.x += (Random.value - 0.5f) * 0.95f;
		ToEmit.y += (Random.value - 0.5f) * 0.95f;
		ToEmit.Normalize();
		ToEmit *= 10.0f;
		Color32 col = new Color32(255, 255, 255, 255);

		for (int i = 0; i < 5; i++)
		{
			Vector3 emitPos = transform.position - transform.up * 1.0f;
			emitPos.x += Random.value * 0.75f;
			emitPos.y += Random.value * 0.75f;
			float emitSize = 1.0f - Random.value * 0.5f;
			// Five particles per thrust step from just behind the ship, with sizes of 0.5 to 1.
			particles.Emit(emitPos, ToEmit, emitSize, 0.5f, col);

		}
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		// Any collision while alive plays the footsteps sound.
		if(alive)
		_SoundEffects.PlaySound(SoundEffects.SoundEffect.Footsteps);

		int LayerID = LayerMask.NameToLayer("DeathSurface");
		if (collisionInfo.collider.gameObject.layer == LayerID)
		{
			Kill();
		}

	}

	public override void Kill()
	{
		// The alive check means repeated calls from OnCollisionEnter and OnCollisionStay explode
		// only once. FixedUpdate re-enables the mesh only while alive is true.
		if (alive)
		{
			alive = false;
			GetComponent<MeshRenderer>().enabled = false;
			GameObject.FindObjectOfType<ParticleEffect>().Trigger(transform.position);
			_SoundEffects.PlaySound(SoundEffects.SoundEffect.Explode);
		}
	}
	void OnCollisionStay(Collision collisionInfo)
	{
		int LayerID = LayerMask.NameToLayer("DeathSurface");
		if (collisionInfo.collider.gameObject.layer == LayerID)
		{
			Kill();
		}

		ContactPoint[] Contacts = collisionInfo.contacts;
		Vector3 tempPos = transform.position;
		tempPos.z = 0;
		transform.position = tempPos;
	}
}
