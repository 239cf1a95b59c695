/*
 * Tracks per-step translation and rotation like MovingBase, but does so in FixedUpdate. With
 * autoDelta off, the translation comes only from PokeDelta, while the rotation is still measured
 * every step. getDelta combines both deltas for a world point, and the fields are protected so
 * that subclasses can read them.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]


public class MovingBaseFixed : MonoBehaviour 
{
	
	public Vector3 delta = Vector3.zero;

	public bool autoDelta = true;
	
	protected Vector3 oldPos;
	protected Quaternion deltaRot;
	protected Quaternion oldRot;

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

	/// <summary>
	/// When autoDelta is on, the next FixedUpdate overwrites this value with the measured movement.
	/// </summary>
	public void PokeDelta(Vector3 newDelta)
	{
		delta = newDelta;
	}

	public Vector3 getDelta(Vector3 pos)
	{
		Vector3 objectPostPoint = (pos - (transform.position - delta));
		
		
		Vector3 rot1 = objectPostPoint;
		Vector3 rot2 = deltaRot * objectPostPoint;
		
		Vector3 diff = rot2 - rot1;
		
		
		Vector3 bothDeltas = diff + delta;
		
		return bothDeltas;
	}
	

	void FixedUpdate ()
	{	
		//Work Out The Velocity
		if(autoDelta)
		{
			delta = transform.position - oldPos;
		}

		// The rotation is measured regardless of autoDelta.
		deltaRot = transform.rotation * Quaternion.Inverse(oldRot);

		oldPos = transform.position;
		oldRot = transform.rotation;
	}
}
