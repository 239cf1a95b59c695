using UnityEngine;

public class FlagWind : MonoBehaviour {

	GravityCentre gravCentre;

	Cloth _cloth;

	// Use this for initialization
	void Start () {
		gravCentre = FindObjectOfType<GravityCentre>();
		_cloth = GetComponent<Cloth>();

	}
	
	// Update is called once per frame
	void Update () {

		Vector3 vdown = -gravCentre.GravDir(transform.position);
		Vector3 vforward = -transform.right;

		// Pushes the cloth along gravity at 10 and along +right with a random gust between 1 and
		// 51 each frame.
		_cloth.externalAcceleration = vdown*10.0f + (-vforward*(1.0f+50.0f*Random.value));
	
	}
}
