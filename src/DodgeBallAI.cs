/*
 * Computes steering, jump, aim and throw inputs for a computer-controlled character and hands them
 * over through GetAIControls. Update clears the one-frame Jump and Throw flags and runs the
 * current state: gather balls, avoid a thrown ball, or chase and throw at the closest living
 * enemy. It then checks for an incoming ball, which forces the avoid state for the next frame.
 * States switch on the ball count from DodgeBallManager and on distance to the target. Balls and
 * characters are collected once in Start, so objects created later are never considered.
 */
using UnityEngine;

public class BaseManAI : MonoBehaviour
{
	public CharacterController _character;
	protected controls _controls = new controls();
	public bool InverseNavType = true;

	/// <summary>
	/// Empty in the base class, so the incoming controls are left as they are.
	/// </summary>
	public virtual void GetAIControls( ref controls _InOutControls)
	{
	}
}

public class DodgeBallAI : BaseManAI 
{
	enum AIState
	{
		eGather,
		eAvoid,
		eTerminate,
	};

	AIState _state  = AIState.eGather;

	DodgeBall[] allBalls;
	CharacterController2D ourPlayer;
	CharacterController2D[]	allCharacters;
	GravityCentre GravCentre;

	// Use this for initialization
	void Start () 
	{
		GravCentre = FindObjectOfType<GravityCentre>();
		allBalls = FindObjectsOfType<DodgeBall>();
		allCharacters = FindObjectsOfType<CharacterController2D>();

		ourPlayer = GetComponent<CharacterController2D>();

		// Unless AutoAI is set, a character in slot 2 or higher, or in any slot when more than one
		// player has joined, deactivates its whole GameObject if its slot has not been joined.
		if (!MultiPlayerStaticData.AutoAI)
		{
			if ((MultiPlayerStaticData.NumPlayersJoined() > 1) || (ourPlayer.PlayerID >= 2))
			{
				// need to destroy ourselves
				if (!MultiPlayerStaticData.PlayersJoined[ourPlayer.PlayerID])
				{
					gameObject.SetActive(false);
				}
			}
		}
	}

    public override void GetAIControls(ref controls _InOutControls)
    {
        // A slot joined by a human, or locked controls, keeps its own input untouched.
        if (MultiPlayerStaticData.PlayersJoined[_InOutControls.PlayerID] || _InOutControls._locked)
        {
            return;
        }

        _controls.PlayerID = _InOutControls.PlayerID;
        _InOutControls.X = _controls.X;
        _InOutControls.Y = _controls.Y;
        _InOutControls.Jump = _controls.Jump;
        _InOutControls._CameraOffset = _controls._CameraOffset;
        _InOutControls.Throw = _controls.Throw;
    }
	
	// Update is called once per frame
	void Update () 
	{
		// Throw and Jump last only one frame unless a state sets them again.
		_controls.Throw = false;
		_controls.Jump = false;
		
		switch (_state)
		{
			case AIState.eGather:
			{
				UpdateGatherState();
			}break;
			case AIState.eAvoid:
			{
				UpdateAvoidState();
			}break;
			case AIState.eTerminate:
			{
				UpdateTerminateState();
			}break;
		}

		CheckForEmergencyStateChange();
	}

	// check for balls thrown and running into us
	void CheckForEmergencyStateChange()
	{
		DodgeBall threat = FindClosestDodgeBallThreat();
		if (threat)
		{
			Vector3 relPos = threat.transform.position - transform.position;

			// check if about to hit us
			if (BallWillHitMe(threat))
			{
				_state = AIState.eAvoid;
			}
		}
	}

	void UpdateGatherState()
	{
		_controls._CameraOffset = Vector3.zero;
		// move towards closest ball
		DodgeBall pickup = FindClosestDodgeBallPickup();

		// Holding two or more balls, or finding no pickup, switches to throwing; with one ball it
		// keeps gathering.
		if ((DodgeBallManager.GetNumBalls(ourPlayer) > 1) || !pickup)
		{
			_state = AIState.eTerminate;
		}

		if (!pickup)
		{
			return;
		}

		Vector3 relPos = GetRelPosInGravDir(pickup.transform.position);
		relPos.Normalize();
		_controls.X = relPos.x;
		_controls.Y = relPos.y;
		
		if (RequiresJump(relPos))
		{
			_controls.Jump = true;
		}
		else
		{
			_controls.Jump = false;
		}
	}

	void UpdateAvoidState()
	{
		_controls._CameraOffset = Vector3.zero;
		DodgeBall threat = FindClosestDodgeBallThreat();
		if (!threat)
		{
			_state = AIState.eTerminate;
			return;
		}

		// Moves straight away from the ball along the surface while it is within 40 units,
		// otherwise goes back to throwing.
		Vector3 relPos = - GetRelPosInGravDir(threat.transform.position);
		Vector3 distance = transform.position - threat.transform.position;
		relPos.Normalize();

		if (distance.magnitude < 40f)
		{
			_controls.X = relPos.x;
			_controls.Y = relPos.y;
			
			// jump if the ball is hitting us
			if (BallWillHitMe(threat))
			{
				_controls.Jump = true;
			}
		}	
		else
		{
			_state = AIState.eTerminate;
		}
	}

	bool BallWillHitMe(DodgeBall ball)
	{
		Vector3 relPos = ball.transform.position - transform.position;
		Vector3 ballVel = ball.GetVelocity();

		// exact perpendicular, of unit length
		Vector3 perp = new Vector3(-ballVel.y, ballVel.x, 0f).normalized;

		// Distance from the ball's path on either side; only a ball flying towards us counts.
		float dist = Vector3.Dot(perp, relPos);
		// E.g. a ball at (10, 0) moving (-20, 0) gives perp (0, -1), offset 0 and a velocity dot
		// of -200, so it will hit; at (10, 6) the offset is -6 and it misses.
		if (Mathf.Abs(dist) < 5f && Vector3.Dot(ballVel, relPos) < 0f)
		{
			return true;
		}

		return false;
	}

	void UpdateTerminateState()
	{
		CharacterController2D enemy = FindClosestEnemy();
		if(!enemy)
		{
			return;
		}
		
		_controls.Jump = false;

		Vector3 relPos = GetRelPosInGravDir(enemy.transform.position);
		Vector3 distance = enemy.transform.position - transform.position;

		// Within 35 units it throws when the line is clear and jumps otherwise; the throw
		// direction goes out through _CameraOffset as the aim.
		if (distance.magnitude < 35f)
		{
			if (HasCleanShot(enemy.transform.position))
			{
				_controls._CameraOffset = GetThrowVector(enemy.transform.position).normalized;
				_controls.Throw = true;
				Debug.DrawLine(transform.position, enemy.transform.position);
			}
			else 
			{
				_controls.Jump = true;
			}

			if (distance.magnitude < 30f)
			{
				// Within 30 units relPos becomes zero, and Normalize leaves it zero, so the
				// character stops closing in.
				relPos-=relPos;
			}
		}

		relPos.Normalize();

		_controls.X = relPos.x;
		_controls.Y = relPos.y;
		
		if (RequiresJump(relPos))
		{
			_controls.Jump = true;
		}

		if (DodgeBallManager.GetNumBalls(ourPlayer) < 1)
		{
			_state = AIState.eGather;
		}
	}

	void UpdateMoveToLocation()
	{

	}

	bool RequiresJump(Vector3 direction)
	{
		RaycastHit info;
		// Any collider within 4 units along the movement direction counts as an obstacle to jump.
		if (Physics.Raycast(transform.position, direction, out info, 4f))
		{
			// need to jamp
			return true;
		}
		return false;
	}

	bool HasCleanShot(Vector3 targetPos)
	{
		Vector3 direction = targetPos - transform.position;
		RaycastHit info;
		// Clean when nothing is hit, or the first hit is the target's own collider.
		return !Physics.Raycast(transform.position, direction.normalized, out info, direction.magnitude) || info.collider.transform.position == targetPos;
	}

	Vector3 GetThrowVector(Vector3 targetPos)
	{
		return targetPos - transform.position;
	}

	Vector3 GetRelPosInGravDir(Vector3 targetPos)
	{
		// get position relative to entity in gravdir
		Vector3 relPos = targetPos - transform.position;
		Vector3 gDir = GravCentre.GravDir(transform.position);
		Vector3 targetgDir = GravCentre.GravDir(targetPos);
		
		float dot = Vector3.Dot(gDir, relPos);
		// Removes the component along gravity: gDir (0, -1, 0) and relPos (3, 4, 0) give dot -4
		// and leave (3, 0, 0).
		relPos -= gDir * dot;

		// inverse direction if other player is in other grav space
		if (InverseNavType && Vector3.Dot(targetgDir, gDir) < -0.1f)
		{
			relPos = -relPos;
		}
		return relPos;
	}

	DodgeBall FindClosestDodgeBallPickup()
	{
		int closest = 0;
		DodgeBall closestEnt = null;
		// Linear scan over pickups; returns null when no ball is in the pickup state.
		float lowestDist= 1000000f;
		for (int i=0; i<allBalls.Length; ++i)
		{
			if (allBalls[i].ballState == DodgeBall.DodgeBallState.eBallPickup)
			{
				Vector3 relPos = transform.position - allBalls[i].transform.position;
				if (relPos.magnitude < lowestDist)
				{
					lowestDist = relPos.magnitude;
					closest = i;
					closestEnt = allBalls[i];
				}
			}
		}
		
		return closestEnt;
	}

	DodgeBall FindClosestDodgeBallThreat()
	{
		int closest = 0;
		DodgeBall closestEnt = null;
		// Same scan, restricted to balls in flight.
		float lowestDist= 1000000f;
		for (int i=0; i<allBalls.Length; ++i)
		{
			if (allBalls[i].ballState == DodgeBall.DodgeBallState.eBallThrown)
			{
				Vector3 relPos = transform.position - allBalls[i].transform.position;
				if (relPos.magnitude < lowestDist)
				{
					lowestDist = relPos.magnitude;
					closest = i;
					closestEnt = allBalls[i];
				}
			}
		}
		
		return closestEnt;
	}

	CharacterController2D FindClosestEnemy()
	{
		int closest = 0;
		CharacterController2D closestEnt = null;
		// Skips dead characters and our own; returns null when no enemy is alive.
		float lowestDist= 1000000f;

		for (int i=0; i<allCharacters.Length; ++i)
		{
			if (allCharacters[i].alive && (allCharacters[i] != ourPlayer))
			{
				Vector3 relPos = transform.position - allCharacters[i].transform.position;
				if (relPos.magnitude < lowestDist)
				{
					lowestDist = relPos.magnitude;
					closest = i;
					closestEnt = allCharacters[i];
				}
			}
		}
		
		return closestEnt;
	}

}
