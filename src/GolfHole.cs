/*
 * Each frame, any ball within 1 unit is snapped into the hole, stopped, flagged at rest and in the
 * hole, and reported to GolfLogic.
 */
using UnityEngine;

public class GolfHole : MonoBehaviour {

	GolfBall[] balls;
	GolfLogic _manager;
	
	void Start () {
		_manager = FindObjectOfType<GolfLogic>();
		balls = _manager.GetAllBalls();
	}
	
	void Update() {
		for (int i = 0; i < balls.Length; ++i)
		{
			GolfBall ball = balls[i];
			if ((ball.transform.position - transform.position).magnitude < 1)
			{
				ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
				ball.transform.position = transform.position;
				ball.AtRest = true;
				ball.InHole = true;
				ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
				// Called on every frame the ball stays here; GolfLogic plays the clap only the
				// first time.
				_manager.HoleCompleted(ball.playerID);
			}
		}
	}
}
