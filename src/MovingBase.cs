/*
 * Measures how far its transform moved and turned during the last frame, so that objects resting
 * on it can be carried along. Update records the translation and rotation deltas, and getDelta
 * combines them for a given world point. Start adds a heavy kinematic Rigidbody if none is
 * present.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]


public class MovingBase : MonoBehaviour 
{
	
	public Vector3 delta = Vector3.zero;

	
	Vector3 oldPos;
	Quaternion deltaRot;
	Quaternion oldRot;

	// Use this for initialization
	void Start () 
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if(!body)
		{
			body = gameObject.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.mass = 9999;
			body.useGravity = false;
		}
		oldPos = transform.position;
		oldRot = transform.rotation;
	}


	public Vector3 getDelta(Vector3 pos)
	{
		// Offset of the point from last frame's position; rotating it by deltaRot and subtracting
		// the unrotated offset gives the push from turning. Example: a 90° turn about z with
		// offset (1,0,0) gives (-1,1,0), plus the translation.
		Vector3 objectPostPoint = (pos - (transform.position - delta));
		
		
		Vector3 rot1 = objectPostPoint;
		Vector3 rot2 = deltaRot * objectPostPoint;
		
		Vector3 diff = rot2 - rot1;
		
		
		Vector3 bothDeltas = diff + delta;
		
		return bothDeltas;
	}
	

	void Update ()
	{	
		//Work Out The Velocity
		delta = transform.position - oldPos;

		// The world-space rotation applied during this frame; it is identity when the object did
		// not turn.
		deltaRot = transform.rotation * Quaternion.Inverse(oldRot);

		oldPos = transform.position;
		oldRot = transform.rotation;
	}
}
