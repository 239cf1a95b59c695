using UnityEngine;

public class RightWayUp : MonoBehaviour
{
	GravityCentre _gravCentre;

	// Use this for initialization
	void Start ()
	{
		// Found once at start; reorients to the floor every frame.
		_gravCentre = GameObject.FindObjectOfType<GravityCentre>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		_gravCentre.OrientToFloor(this.gameObject);
	}
}
