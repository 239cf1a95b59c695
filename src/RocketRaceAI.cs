/*
 * Steers an AI ship around the race nodes by turning a target position into the same turn and
 * thrust inputs a player gives. Each frame UpdateRace asks the node system whether to move on to
 * the next node and picks a point to aim at. MoveToTargetPos turns that point into a capped
 * velocity, and MoveToTargetVel compares it with the rigidbody's velocity to fill _controls.
 * GetAIControls later copies those stored values into the ship's input. Start has to run first,
 * because it caches the node system, ship and rigidbody that the other methods use.
 */
using UnityEngine;

public class RocketRaceAI : BaseShipAI
{
	private enum AIState
	{
		eAttack,
		eDefend,
	}
	
	private AIState _state = AIState.eAttack;
	private SpaceBallManager _Manager;

	private AIRaceNode _currentNode;
	private AIRaceNode _prevNode;

	private AIRaceNodeSystem _nodeSystem;

	private Rigidbody _body;
	
	
	void Start() 
	{
		_Manager = FindObjectOfType<SpaceBallManager>();
		_nodeSystem = FindObjectOfType<AIRaceNodeSystem>();
		_character = GetComponent<SpaceShip>();
		_body = _character.GetComponent<Rigidbody>();
	
		// With AutoAI off the object is deactivated, so Update never runs and _controls is never
		// filled.
		if (!MultiPlayerStaticData.AutoAI)
		{
			gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () 
	{


		UpdateRace();
	}

	void UpdateRace()
	{
		AIRaceNode prevNode = _currentNode;
		_currentNode = _nodeSystem.GetNextNodeIfRequired(_currentNode, transform.position);
		
		if (prevNode != _currentNode)
		{
			// _prevNode changes only when the node really advances, so it holds the last node
			// passed, not last frame's node.
			_prevNode = prevNode;
		}
		
		Vector3 nextNodePos = _currentNode.transform.position;
		Ray test = new Ray(transform.position, nextNodePos - transform.position);
		// If the ray toward the current node hits any collider, the ship aims at the previous node
		// instead. This check is skipped until one node has been passed.
		if (_prevNode)
		{
			if (Physics.Raycast(test, (nextNodePos - transform.position).magnitude))
			{
				nextNodePos = _prevNode.transform.position;
			}	
		}

		
		Debug.DrawLine(transform.position, _currentNode.transform.position);

        MoveToTargetPos( nextNodePos );
		
		
		
	}
	
	void MoveToTargetPos(Vector3 targetPos)
	{
		Vector3 distVector = targetPos - transform.position;
		// Desired speed is 1.2 times the distance, capped at 100. At 50 units away it is 60, and
		// from about 83.3 units on it is 100.
		float dist = distVector.magnitude * 1.2f;
		dist = Mathf.Clamp(dist, 0.0f, 100.0f);
		distVector = distVector.normalized * dist;
		
		MoveToTargetVel(distVector);
	}

	void MoveToTargetVel(Vector3 Vel)
	{
		// Subtracting 9 units along the node's forward direction adds that amount to Difference,
		// so the ship keeps pushing along the track even when its velocity already matches the
		// target.
		Vector3 Current = _body.velocity - 9.0f *_currentNode.transform.forward;
		Vector3 Direction = transform.up;

		Vector3 Difference = Vel - Current;

		if (Difference.magnitude < 0.5f)
		{
			_controls.X = 0.0f;
			_controls.Thrust = false;
		}
		else
		{
			// Only the z component of the cross product is used as the turn input, so steering
			// acts about the world z axis.
			Vector3 rot = Vector3.Cross(Difference.normalized, Direction.normalized);

			_controls.X = rot.z;
			bool rev = Difference.magnitude > 0.1f;
			
			// Thrust fires only when the needed velocity change lies within about 37 degrees of
			// the ship's up direction (dot product above 0.8).
			_controls.Thrust = rev && (Vector3.Dot(Difference.normalized, Direction.normalized) > 0.8f);
		}
	}
	
	public override void GetAIControls(ref SpaceShip.controls _InOutControls)
	{
		// A seat with a joined player or locked controls gets no AI input and keeps what it has.
		if (MultiPlayerStaticData.PlayersJoined[_InOutControls.PlayerID] || _InOutControls._locked)
		{
			return;
		}
		
		_controls.PlayerID = _InOutControls.PlayerID;
		
		_InOutControls.X = _controls.X;
		_InOutControls.Thrust = _controls.Thrust;
        _InOutControls._CameraOffset = _controls._CameraOffset;
		

	}
}
