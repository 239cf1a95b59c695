/*
 * Runs one dodgeball through a small state machine: hidden while inactive, flying under a push
 * along the negated GravDir once thrown, and resting as a pulsing pickup after it slows on the
 * ground or hits a player. Each Update compares ballState with the state seen last frame and runs
 * the matching Enter method once on a change. It then runs the matching per-frame method. Throw
 * starts a flight, collision callbacks turn a slow grounded ball into a pickup, and
 * DodgeBallManager sets a collected ball back to inactive.
 */
using UnityEngine;



public class DodgeBall : MonoBehaviour 
{
	public enum DodgeBallState
	{
		eBallInvalid,
		eBallInactive,
		eBallThrown,
		eBallPickup
	};

	public DodgeBallState ballState = DodgeBallState.eBallInactive;
	/// <summary>
	/// Starts at the enum's first value, eBallInvalid, so the first Update sees a change and runs
	/// EnterInactiveState for the default state.
	/// </summary>
	DodgeBallState prevBallState;

	[HideInInspector]
	public GameCharacter Owner;
	TrailRenderer _trail;
	GravityCentre gravCentre;
	DodgeBallManager _manager;
	float MinArmTime = 0.05f;
	float ArmingTimer;

	// Use this for initialization
	void Start () 
	{
		gravCentre = FindObjectOfType<GravityCentre>();
		_trail = GetComponent<TrailRenderer>();
		_manager = FindObjectOfType<DodgeBallManager>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (prevBallState != ballState)
		{
			switch (ballState)
			{
				case DodgeBallState.eBallThrown:
				{
					EnterThrownState();
				}break;
				case DodgeBallState.eBallInactive:
				{
					EnterInactiveState();
				}break;
				case DodgeBallState.eBallPickup:
				{
					EnterPickupState();
				}break;
			}

			prevBallState = ballState;
		}
		
		switch (ballState)
		{
			case DodgeBallState.eBallThrown:
			{
				UpdateThrownState();
			}break;
			case DodgeBallState.eBallInactive:
			{
				UpdateInactiveState();
			}break;
			case DodgeBallState.eBallPickup:
			{
				UpdatePickupState();
			}break;
		}
	}

	void UpdateInactiveState()
	{
		// Parked every frame at z = -100 with no speed and no trail, so the hidden ball stays out
		// of the way.
		transform.position = -Vector3.forward * 100f;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		_trail.time = 0f;
	}

	/// <summary>
	/// Holds the ball still and without a trail while its scale swings between 0.5 and 1.5, one
	/// cycle about every 1.26 seconds (2π / 5).
	/// </summary>
	void UpdatePickupState()
	{
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		_trail.time = 0f;

		//wibble!
		transform.localScale = Vector3.one * (1f + 0.5f * Mathf.Sin( Time.time *5f ));
	}

	void UpdateThrownState()
	{
		if (Time.deltaTime > 0.001f)
		{
			Vector3 gDir = gravCentre.GravDir(transform.position);
			gDir = -32 * gDir;
			
			GetComponent<Rigidbody>().AddForce(gDir);
			// Drag of half a percent is applied per frame, not per second.
			GetComponent<Rigidbody>().velocity *= 0.995f;

			float MaxLength = 0.35f;
			if (_trail.time < MaxLength)
			{
				// Trail length grows by half the frame time until it reaches 0.35 s, about 0.7 s
				// into the flight.
				_trail.time += Time.deltaTime*0.5f;	// time is mulitpled by delta time!!!!!
			}
			ArmingTimer += Time.deltaTime;
		}
	}

	void EnterInactiveState()
	{
		GetComponent<SphereCollider>().enabled = false;
		GetComponent<MeshRenderer>().enabled = false;
	}

	void EnterPickupState()
	{
		GetComponent<SphereCollider>().enabled = true;
		GetComponent<MeshRenderer>().enabled = true;
		GetComponent<Rigidbody>().velocity = Vector3.zero;

		RaycastHit info;
		Vector3 position = transform.position;
		Vector3 gravDir = -gravCentre.GravDir(position);

		LayerMask baseMask = LayerMask.GetMask("Ragdoll");
		baseMask |= LayerMask.GetMask("Ignore Raycast");
		// Casts along the negated GravDir, ignoring the Ragdoll and Ignore Raycast layers, to find
		// the surface below.
		bool hit = Physics.Raycast(transform.position, gravDir, out info, 1000.0f, ~baseMask);

		if (!hit)
		{
			Debug.Log("not hit!!!!");
		}

		GetComponent<SphereCollider>().isTrigger = true;
		// Stops one unit short of the hit point: a hit 4 units away moves the ball 3 units along
		// the ray.
		transform.position = transform.position + info.distance * gravDir - gravDir;
	}

	void EnterThrownState()
	{
		ArmingTimer = 0f;
		GetComponent<SphereCollider>().enabled = true;
		GetComponent<MeshRenderer>().enabled = true;
		transform.localScale = Vector3.one;
	}

	public void Throw(Vector3 vel, Vector3 from, GameCharacter owner)
	{
		Owner = owner;
		// The change takes effect in the next Update, where EnterThrownState resets the arming
		// timer and the scale.
		ballState = DodgeBallState.eBallThrown;	

		GetComponent<Rigidbody>().velocity = vel;
		GetComponent<SphereCollider>().isTrigger = false;

		// clamp to 2D
		from.z = 0f;
		
		transform.position = from;

	}
	
	void CheckForDeactivate()
	{
		// Only a ball still in flight and slower than 15 units per second becomes a pickup.
		if (GetComponent<Rigidbody>().velocity.magnitude < 15f)
		{
			if (ballState == DodgeBallState.eBallThrown)
			{
				ballState = DodgeBallState.eBallPickup;
			}
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		GameCharacter player = collider.transform.GetComponent<GameCharacter>();

		if (player && ballState == DodgeBallState.eBallPickup)
		{
			// give the ball
			_manager.BallCollected(this, player);
		}
			
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		GameCharacter player = collisionInfo.collider.transform.GetComponent<GameCharacter>();

		if (player)
		{
			if (ballState == DodgeBallState.eBallPickup)
			{
				_manager.BallCollected(this, player);
			}
			else if (ballState == DodgeBallState.eBallThrown && (ArmingTimer > MinArmTime))
			{
				// Only an armed ball reports a hit, and it then drops straight into pickup; before
				// arming, touching a player does nothing.
				_manager.PlayerHit(this, player);
				ballState = DodgeBallState.eBallPickup;
			}
		}

		Vector3 gDir = gravCentre.GravDir(transform.position);

		for (int i=0; i<collisionInfo.contacts.Length; i++)
		{
			// A contact normal with a positive dot against GravDir counts as ground contact.
			if (Vector3.Dot(collisionInfo.contacts[i].normal, gDir) > 0f)
			{
				CheckForDeactivate();
			}
		}
	}

	
	void OnCollisionStay(Collision collisionInfo)
	{
		Vector3 gDir = gravCentre.GravDir(transform.position);
		
		for (int i=0; i<collisionInfo.contacts.Length; i++)
		{
			if (Vector3.Dot(collisionInfo.contacts[i].normal, gDir) > 0f)
			{
				// on ground
				CheckForDeactivate();
			}
		}
	}

	public Vector3 GetVelocity()
	{
		return GetComponent<Rigidbody>().velocity;	
	}
}
