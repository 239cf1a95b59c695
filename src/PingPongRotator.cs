/*
 * Swings the object's local rotation about axis in FixedUpdate and holds still during the intro.
 * In natural mode it follows a sine of ±maxAngle and only moves while state is 0. In
 * SafteyPingPong mode, angle bounces between ±π/2 radians and its sine gives a smooth ±maxAngle.
 * Otherwise, angle is used directly as degrees and bounces between minAngle and maxAngle. state
 * selects the direction, and PingAwayFromPoint can flip it.
 */
using UnityEngine;

public class PingPongRotator : MonoBehaviour
{
	public float speed = 1.0f;
	public Vector3 axis = new Vector3(0,0,1);

	public float maxAngle = 45;
	public float minAngle = -45;

	private float angle;

	public int state;

	public bool natural;

	LevelLogic _logic;

	public bool SafteyPingPong;

	// Use this for initialization
	void Start ()
	{
		_logic = FindObjectOfType<LevelLogic>();
	}

	/// <summary>
	/// This acts only when the unnormalised offset has a dot product below -0.5 with transform.up,
	/// so the result depends on distance as well as direction. A point to the left gives state 1
	/// (decreasing); in natural mode, state 1 stops the swing.
	/// </summary>
	public void PingAwayFromPoint(Vector3 point)
	{
		Vector3 rel = point - transform.position;

		float dotY = Vector3.Dot(transform.up, rel);
		if(dotY < -0.5f)
		{
			float dotX = Vector3.Dot(transform.right, rel);
			
			if(dotX < 0)
			{
				state = 1;
			}
			else
			{
				state = 0;
			}
		}
	}
	
	void FixedUpdate () 
	{
		if(_logic && _logic.IsIntroActive())
		{
			return;
		}

		if(natural)
		{
			if(state == 0)
			{
				angle += speed * Time.fixedDeltaTime;

				//prevents going beyond max state 
				
				transform.localRotation = Quaternion.Euler(axis * Mathf.Sin(angle)*maxAngle);
			}
		}
		else if(SafteyPingPong)
		{
			if(state == 0)
			{
				angle += speed * Time.fixedDeltaTime;
				
				//prevents going beyond max state 
				
				transform.localRotation = Quaternion.Euler(axis * Mathf.Sin(angle)*maxAngle);
				
				// Clamping at π/2 makes the sine peak at exactly maxAngle; at speed 1, a quarter
				// swing takes about 1.57 seconds.
				if(angle > Mathf.PI * 0.5f)
				{
					angle = Mathf.PI * 0.5f;
					state = 1;
				}
			}
			// This is checked after the state 0 block, so on the flip step both blocks run and the
			// angle starts back in the same call.
			if(state == 1)
			{
				angle -= speed * Time.fixedDeltaTime;
				
				//prevents going ibelow negative max state 
				
				transform.localRotation = Quaternion.Euler(axis * Mathf.Sin(angle)*maxAngle);
				
				if(angle < -Mathf.PI * 0.5f)
				{
					angle = -Mathf.PI * 0.5f;
					state = 0;
				}
			}
		}
		else
		{
			if(state == 0)
			{
				angle += speed * Time.fixedDeltaTime;
				
				//prevents going beyond max state 
				
				transform.localRotation = Quaternion.Euler(axis * angle);
				
				// This is not clamped, so the angle can pass maxAngle by up to one step; speed is
				// in degrees per second, so 90 reaches 45 in about 0.5 seconds.
				if(angle > maxAngle)
				{
					state = 1;
				}
			}
			if(state == 1)
			{
				angle -= speed * Time.fixedDeltaTime;
				
				//prevents going ibelow negative max state 
				
				transform.localRotation = Quaternion.Euler(axis * angle);
				
				if(angle < minAngle)
				{
					state = 0;
				}
			}
		}
		
	}
}
