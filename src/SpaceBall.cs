using UnityEngine;

public class SpaceBall : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Small random offset so each kickoff does not start from the exact same spot.
		Vector3 tempPos = transform.position;
		tempPos.x += Random.Range(-0.2f,0.2f);
		tempPos.y += Random.Range(-0.2f, 0.2f);
		transform.position = tempPos;
	}
	
	// Update is called once per frame
	void Update () {
		Rigidbody thisBody = GetComponent<Rigidbody>();
		// Per-frame damping, so the slowdown depends on frame rate: at 60 fps about 26% of speed
		// is lost each second.
		thisBody.velocity *= 0.995f;
	}
}
