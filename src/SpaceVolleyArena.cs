/*
 * Reports the ball's position to SpaceVolleyManager.RegisterScore on each collision start and on
 * each physics step the contact continues, so one touch can produce many calls.
 */
using UnityEngine;

public class SpaceVolleyArena : MonoBehaviour
{
	SpaceVolleyManager _Manager;
	SpaceVolleyBall _Ball;
	// Use this for initialization
	void Start () 
	{
		_Manager = FindObjectOfType<SpaceVolleyManager>();
		_Ball = FindObjectOfType<SpaceVolleyBall>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		if (collisionInfo.collider.gameObject == _Ball.gameObject)
		{
			_Manager.RegisterScore(_Ball.transform.position);
		}
	}
	void OnCollisionStay(Collision collisionInfo)
	{
		if (collisionInfo.collider.gameObject == _Ball.gameObject)
		{
			_Manager.RegisterScore(_Ball.transform.position);
		}
	}
}
