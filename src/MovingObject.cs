/*
 * Ping-pongs a kinematic body between fromTrans and toTrans and stores each step's movement in
 * delta for anything that reads it. _t runs between 0 and 1 and starts at stagger, so several
 * movers can be out of phase; _mode false counts down and true counts up. Start applies one step
 * so that delta is set before the first physics frame. FixedUpdate skips while the intro is
 * active, which leaves delta at its last value.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]

public class MovingObject : MonoBehaviour 
{
	
	public Transform fromTrans;
	public Transform toTrans;

	public Vector3 delta = Vector3.zero;

	public float speed = 1.0f;


	float _t;
	bool _mode;

	public float stagger;


	LevelLogic _logic;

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
		_t = stagger;

		_logic = FindObjectOfType<LevelLogic>();

		Vector3 pos = transform.position;
		// Lerp clamps t, so a stagger outside 0..1 places the object at one end.
		transform.position = Vector3.Lerp(fromTrans.transform.position, toTrans.transform.position, _t);


		//move it slightly
		if(_mode == false)
		{
			// Both blocks can run in one call: with _t 0.01 and a step of 0.02, _t drops to -0.01,
			// the mode flips, and _t then rises back to 0.01.
			_t -= Time.deltaTime * speed;
			if(_t < 0)
			{
				_mode = true;
			}
		}
		
		if(_mode == true)
		{
			_t += Time.deltaTime * speed;
			if(_t > 1f)
			{
				_mode = false;
			}
		}


		delta = transform.position - pos;
	}
	

	void FixedUpdate ()
	{	
		if(_logic && _logic.IsIntroActive())
		{
			return;
		}


		Vector3 pos = transform.position;
		// The position uses _t from before this call's step, so the visible movement trails the
		// counter by one step.
		transform.position = Vector3.Lerp(fromTrans.transform.position, toTrans.transform.position, _t);
		
		
		//move it slightly
		if(_mode == false)
		{
			_t -= Time.deltaTime * speed;
			if(_t < 0)
			{
				_mode = true;
			}
		}
		
		if(_mode == true)
		{
			_t += Time.deltaTime * speed;
			if(_t > 1f)
			{
				_mode = false;
			}
		}

		delta = transform.position - pos;
	}
}
