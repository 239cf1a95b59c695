/*
 * Computes steering for computer-controlled space ball ships. SpaceShip calls GetAIControls each
 * physics step after reading its own input. The AI then overwrites X, Thrust and the camera
 * offset, unless a human has joined that slot or input is locked. Update runs an attack/defend
 * state machine that aims at a point behind the ball, and MoveToTargetPos turns that point into
 * turn and thrust values.
 */
using UnityEngine;

public class BaseShipAI : MonoBehaviour
{
	protected SpaceShip _character;
	/// <summary>
	/// The AI writes into this buffer in Update. Its PlayerID is only filled in by GetAIControls,
	/// so it stays 0 until the first copy.
	/// </summary>
	protected SpaceShip.controls _controls = new SpaceShip.controls();

	public virtual void GetAIControls(ref SpaceShip.controls _InOutControls)
	{
		
	}
}

public class SpaceBallShipAI : BaseShipAI
{
	enum AIState
	{
		eAttack,
		eDefend
	}
	AIState _state = AIState.eAttack; // attacking goal
	SpaceBallManager _Manager;
	// Use this for initialization
	void Start () 
	{
		_Manager = FindObjectOfType<SpaceBallManager>();

		_character = GetComponent<SpaceShip>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch (_state)
		{
			case AIState.eAttack:
				UpdateAttack();
				break;
			case AIState.eDefend:
				UpdateDefend();
				break;
			default:
				break;
		}
		
	}

	void UpdateAttack()
	{
		SpaceBallGoal ClosestGoal = _Manager.FindClosestGoal(_controls.PlayerID);
		
			Vector3 FollowDir = _Manager.SpaceBall.position - ClosestGoal.transform.position;
			float FollowDist = 1.0f;

			float FollowBallDist = 20.0f;

			// FollowDir points from the goal to the ball, so the target sits behind the ball, from
			// where thrusting pushes it goalward.
			Vector3 TargetPos = _Manager.SpaceBall.position + FollowDir.normalized * FollowDist;
			Ray ray = new Ray(transform.position, (TargetPos - transform.position));
			// If a sphere of radius 1 cast toward the target hits the Terrain layer, the ship aims
			// just 0.25 behind the ball instead.
			if (Physics.SphereCast(ray, 1.0f, (TargetPos - transform.position).magnitude, 1 << LayerMask.NameToLayer("Terrain")))
			{
				TargetPos = _Manager.SpaceBall.position + FollowDir.normalized * 0.25f;
			}

			MoveToTargetPos(TargetPos);
			Vector3 RelativePos = _Manager.SpaceBall.transform.position - transform.position;
			// Dot is 1 when the ship is straight behind the ball along the goal line; below 0.8,
			// about 37 degrees off, the ship switches to defending.
			float Dot = Vector3.Dot(-FollowDir.normalized, RelativePos.normalized);
			if (Dot < 0.8f)
				_state = AIState.eDefend;
			SpaceShip teamMate = _Manager.FindTeamMate(_character.TeamID, _character.PlayerID);
			if (teamMate)
			{
				Vector3 teamMatePos = _Manager.SpaceBall.transform.position - teamMate.transform.position;

				float TMateDot = Vector3.Dot(-FollowDir.normalized, teamMatePos.normalized);
				// A team mate that is better lined up takes over: this later call replaces the
				// controls with a hold point 20 units behind the ball.
				if (TMateDot > Dot)
				{
					MoveToTargetPos(_Manager.SpaceBall.position + FollowDir.normalized * FollowBallDist);
				}
			}
		
	}

	void UpdateDefend()
	{
		SpaceBallGoal ClosestGoal = _Manager.FindClosestGoal(_controls.PlayerID);
		Vector3 FollowDir = _Manager.SpaceBall.position - ClosestGoal.transform.position;
		float FollowDist = 15.0f;
		float FollowBallDist = 20.0f;

		Vector3 RelativePos = _Manager.SpaceBall.transform.position - transform.position;
		float Dot = Vector3.Dot(-FollowDir.normalized, RelativePos.normalized);

		Vector3 TargetPos = _Manager.SpaceBall.position + FollowDir.normalized * FollowDist;
		// A negative dot means the ship is on the goal side of the ball, so the target moves 10
		// units up or down to go round it.
		if (Dot < 0)
		{
			if (RelativePos.y > 0)
			{
				TargetPos.y -= 10.0f;
			}
			else
			{
				TargetPos.y += 10.0f;
			}
		}

		Ray ray = new Ray(transform.position, (TargetPos - transform.position));
		if (Physics.SphereCast(ray, 1.0f, (TargetPos - transform.position).magnitude, 1 << LayerMask.NameToLayer("Terrain")))
		{
			TargetPos = _Manager.SpaceBall.position + FollowDir.normalized * 0.25f;
		}

		MoveToTargetPos(TargetPos);
		// Returning to attack needs 0.9, above the 0.8 that triggers defending, so the state does
		// not flip every frame near one threshold.
		if (Dot > 0.9f)
			_state = AIState.eAttack;
		SpaceShip teamMate = _Manager.FindTeamMate(_character.TeamID, _character.PlayerID);

		if (teamMate)
		{
			Vector3 teamMatePos = _Manager.SpaceBall.transform.position - teamMate.transform.position;

			float TMateDot = Vector3.Dot(-FollowDir.normalized, teamMatePos.normalized);
			if (TMateDot > Dot)
			{
				MoveToTargetPos(_Manager.SpaceBall.position + FollowDir.normalized * FollowBallDist);
			}
		}
	}

	void MoveToTargetPos(Vector3 targetPos)
	{
		Vector3 vectorToTarget = targetPos - transform.position;
		// Desired speed equals distance, capped at 40: 25 units away asks for 25, and 60 units
		// away asks for 40.
		float Vel = vectorToTarget.magnitude * 1.0f;
		Vel = Mathf.Clamp(Vel, 0, 40);
		MoveToTargetVel(vectorToTarget.normalized * Vel);
	}

	void MoveToTargetVel(Vector3 Vel)
	{
		Vector3 relativeVelocity = _character.GetComponent<Rigidbody>().velocity - _Manager.SpaceBall.GetComponent<Rigidbody>().velocity;
		Vector3 ShipUp = transform.up;
		Vector3 DeltaWanted = Vel - relativeVelocity;
		if (DeltaWanted.magnitude < 0.5f)
		{
			_controls.X = 0.0f;
			_controls.Thrust = false;
			return;
		}

		// The z of the cross product gives the turn direction. Thrust fires only while the nose is
		// within about 37 degrees of the wanted change.
		Vector3 Cross = Vector3.Cross(DeltaWanted.normalized, ShipUp.normalized);

		_controls.X = Cross.z;
		_controls.Thrust = DeltaWanted.magnitude > 0.1f && Vector3.Dot(DeltaWanted.normalized, ShipUp.normalized) > 0.8f;
	}


	public override void GetAIControls(ref SpaceShip.controls _InOutControls)
	{

		if (MultiPlayerStaticData.PlayersJoined[_InOutControls.PlayerID])
			return;

		if (_InOutControls._locked)
		{
			return;
		}
		_controls.PlayerID = _InOutControls.PlayerID;
		_InOutControls.X = _controls.X;
		_InOutControls.Thrust = _controls.Thrust;
		_InOutControls._CameraOffset = _controls._CameraOffset;
	}
}
