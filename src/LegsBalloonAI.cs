/*
 * Drives an AI leg rig toward the nearest balloon. Each frame Update advances a phase value and
 * finds the closest LegsBalloon. From where that balloon lies relative to the gravity right
 * direction, it picks walking left, walking right or jumping, and writes stick values into a
 * private controls struct. GetAIControls copies those values out, scaled, for the caller. Start
 * switches off the whole rig when the AI is not wanted.
 */
using UnityEngine;

public class LegsBalloonAI : MonoBehaviour
{

	public enum LegsAIState {
		Idle,
		LWalk,
		RWalk,
		Jump
	};

	private GravityCentre _GravCentre;

	private MrLegController.controls _controls = new MrLegController.controls();
	private LegsAIState _State = LegsAIState.LWalk;

	private float CycleValue = 0.0f;

	private float RunAccuracy = 1.0f;

	public void GetAIControls(ref MrLegController.controls _InOutControls)
	{
		// Sticks are scaled by three times RunAccuracy, so the magnitude reaches 3 at full
		// accuracy and 1.5 when near a balloon. The mod flags pass through unscaled.
		_InOutControls.controlsLRight = RunAccuracy * 3 * _controls.controlsLRight;
		_InOutControls.controlsLUp    = RunAccuracy * 3 * _controls.controlsLUp;
		_InOutControls.controlsRRight = RunAccuracy * 3 * _controls.controlsRRight;
		_InOutControls.controlsRUp    = RunAccuracy * 3 * _controls.controlsRUp;
		_InOutControls.lMod			  = _controls.lMod;
		_InOutControls.rMod			  = _controls.rMod;
	}

	// Use this for initialization
	void Start ()
	{
		_GravCentre = FindObjectOfType<GravityCentre> ();

		// Unless AutoAI is set, the rig stays active only when its PlayerID is 0 or 1 and a single
		// player is in the game. Otherwise the parent object, not only this one, is switched off.
		if (!MultiPlayerStaticData.AutoAI) {
			if ((gameObject.GetComponent<MrLegController> ().PlayerID > 1) || (MultiPlayerStaticData.MoreThanOnePlayer ())){
				transform.parent.gameObject.SetActive (false);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Phase speed uses the RunAccuracy left from the previous frame, so the cycle runs at half
		// speed close to a balloon.
		float cycleMod = 0.015f * RunAccuracy;

		// In Point mode the cycle only advances beyond 38 units from the origin and wraps at 1;
		// other modes let it grow.
		if (_GravCentre.mode == GravityCentre.GravMode.Point) {
			if(transform.position.magnitude > 38)
			{
				CycleValue += Time.deltaTime * cycleMod;
			}
			if (CycleValue > 1) {
				CycleValue = 0.00f;
			}
		} else {
			CycleValue += Time.deltaTime * cycleMod;
		}

		LegsBalloon[] balloons = FindObjectsOfType<LegsBalloon> ();
		if ( (balloons != null) && (balloons.Length > 0) ) {
			// Linear scan for the closest balloon. If none is nearer than 100000, index 0 is used.
			float minDist = 100000;
			int minIDX = 0;
			for(int i = 0; i < balloons.Length; ++i)
			{
				Vector3 between = balloons[i].transform.position - transform.position;
				if(between.magnitude < minDist)
				{
					minDist = between.magnitude;
					minIDX = i;
				}
			}

			Vector3 targetBalloon = balloons[minIDX].transform.position - transform.position;
			Vector3 targetBalloonMag = targetBalloon;
			targetBalloon.Normalize ();
			Debug.DrawLine(transform.position, balloons[minIDX].transform.position);
			float rDist = Vector3.Dot(targetBalloon, _GravCentre.GravRightDir (transform.position));
			// rDist is the cosine between the direction to the balloon and local right. Inside
			// ±0.25 the balloon lies nearly along the gravity line, and a positive position dot
			// product puts it on the same side of the origin, so the AI jumps. Otherwise negative
			// rDist walks right and positive walks left.
			if (Mathf.Abs (rDist) < 0.25f && Vector3.Dot(balloons[minIDX].transform.position, transform.position) > 0) {
				_State = LegsAIState.Jump;
			} else {
				if (rDist < 0) {
					_State = LegsAIState.RWalk;
				} else {
					_State = LegsAIState.LWalk;
				}
			}

			RunAccuracy = 1.0f;
			// Within 15 units RunAccuracy halves, which halves next frame's stick output and phase
			// speed.
			if(targetBalloonMag.magnitude < 15)
			{
				RunAccuracy = 0.5f;
			}
		}

		// Cleared every frame; only a Point-mode jump inside 38 units sets them.
		_controls.lMod = false;
		_controls.rMod = false;

		switch (_State) {
		case LegsAIState.Idle:
		
			break;

		case LegsAIState.LWalk:
			UpdateWalkLeft ();
			break;

		case LegsAIState.RWalk:
			UpdateWalkRight ();
			break;

		case LegsAIState.Jump:
			UpdateWalkJump();
			break;
		}
	}

	void UpdateWalkJump()
	{
		Vector3 dir = _GravCentre.GravDir (transform.position);
		// Both feet push along the gravity direction, with sign and strength swinging with the
		// cosine of the phase.
		Vector3 trueDir = dir * Mathf.Cos (CycleValue * 360);

		_controls.controlsLRight = trueDir.x;
		_controls.controlsLUp    = trueDir.y;
		_controls.controlsRRight = trueDir.x;
		_controls.controlsRUp    = trueDir.y;
		RunAccuracy = 1.0f;

		// In Point mode within 38 units the unscaled gravity direction replaces the oscillation
		// and both mod flags are set.
		if (_GravCentre.mode == GravityCentre.GravMode.Point) {
			if(transform.position.magnitude < 38)
			{
				trueDir = dir;
				_controls.lMod = true;
				_controls.rMod = true;
				_controls.controlsLRight = trueDir.x;
				_controls.controlsLUp    = trueDir.y;
				_controls.controlsRRight = trueDir.x;
				_controls.controlsRUp    = trueDir.y;
			}
		}
	}

	void UpdateWalkLeft()
	{
		// The right foot is offset by pi from the left so the feet alternate. UpdateWalkRight
		// negates the angle to cycle the other way.
		_controls.controlsLRight = Mathf.Sin(CycleValue * 360);
		_controls.controlsLUp    = Mathf.Cos(CycleValue * 360);
		
		_controls.controlsRRight = Mathf.Sin((CycleValue * 360) + Mathf.PI);
		_controls.controlsRUp    = Mathf.Cos((CycleValue * 360) + Mathf.PI);
	}
	
	void UpdateWalkRight()
	{
		_controls.controlsLRight = Mathf.Sin(-CycleValue * 360);
		_controls.controlsLUp    = Mathf.Cos(-CycleValue * 360);
		
		_controls.controlsRRight = Mathf.Sin(-((CycleValue * 360) + Mathf.PI));
		_controls.controlsRUp    = Mathf.Cos(-((CycleValue * 360) + Mathf.PI));
	}
}
