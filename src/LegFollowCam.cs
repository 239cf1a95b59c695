using UnityEngine;

public class LegFollowCam : MonoBehaviour {

	public Transform target;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Closes 10% of the gap each frame, holding 40 units back along -Z from the target.
		transform.position = Vector3.Lerp(transform.position, target.position - Vector3.forward * 40, 0.1f);
	}
}
