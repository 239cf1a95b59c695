/*
 * Moves the object around the scene's GravityCentre by rotating its starting offset from that
 * centre about the Z axis, setting basePosition and the rotation together in each PostWobble.
 * After each step, delta and deltaRot hold the change since the previous step, and getDelta uses
 * them to carry a nearby point along. Start must run first, because it finds GravCentre and stores
 * relPos and origRot.
 */
using UnityEngine;

public class Circulator : wobbler {
	public float deltaAngle = 0.0f;

	Vector3 relPos = Vector3.zero;
	Quaternion origRot = new Quaternion();

	public float rotT = 0.0f;
	public float speed = 1.0f;

	GravityCentre GravCentre;
	public bool infinateLoop = false;

	Quaternion deltaRot = new Quaternion();
	Quaternion oldRot = new Quaternion();

	Vector3 oldPos = new Vector3();

	public int state = 0;

	/// <summary>
	/// Rotates pos's offset from last step's position by that step's rotation change, then adds the
	/// translation; e.g. a 90° Z turn with zero delta moves a point offset (1,0,0) by (-1,1,0).
	/// </summary>
	public Vector3 getDelta(Vector3 pos){
		Vector3 rVec = pos - (transform.position - delta);
		Vector3 tVec = rVec;

		rVec = deltaRot * rVec;

		Vector3 dVec = rVec - tVec;
		return dVec + delta;
	}

	void Start () {
		Initialise();

		GravCentre = (GravityCentre)FindObjectOfType(typeof(GravityCentre)); 
		relPos = transform.position - GravCentre.transform.position;
		origRot = transform.rotation;

		_logic = (LevelLogic)FindObjectOfType(typeof(LevelLogic));

		Quaternion q = Quaternion.Euler(new Vector3(0,0,GetCurve().Evaluate(rotT) * deltaAngle));
		basePosition = (q * relPos) + GravCentre.transform.position;
		transform.position = basePosition;
		transform.rotation = (q * origRot);
		oldPos = transform.position;
		oldRot = transform.rotation;
	}

	public override void PostWobble(){

		if(infinateLoop){
		// Here rotT is used directly as degrees and keeps growing.
		rotT+=Time.fixedDeltaTime * speed * 0.1f;

			Quaternion q = Quaternion.Euler(new Vector3(0,0,rotT));
			basePosition = (q * relPos) + GravCentre.transform.position;
			transform.rotation = (q * origRot);
		}
		else{
		// Ping-pong mode: rotT rises to 1, then falls to 0, stepping 0.002 per call at a 0.02
		// fixed step and speed 1. It can overshoot slightly before state flips.
		if(state ==0)
		{
			if(rotT<1.0f)
		rotT+=Time.fixedDeltaTime * speed * 0.1f;
			else state = 1;
		}

		if(state ==1)
		{
			if(rotT>0.0f)
		rotT-=Time.fixedDeltaTime * speed * 0.1f;
			else state = 0;
		}



		Quaternion q = Quaternion.Euler(new Vector3(0,0,GetCurve().Evaluate(rotT) * deltaAngle));
		basePosition = (q * relPos) + GravCentre.transform.position;
		transform.rotation = (q * origRot);
		}

		delta = transform.position - oldPos;

		deltaRot = transform.rotation * Quaternion.Inverse(oldRot);

		oldPos = transform.position;
		oldRot = transform.rotation;
	}}
