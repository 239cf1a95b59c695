/*
 * Places an arrow pointing at the GolfHole. The hole is projected into _golfCamera's viewport and
 * remapped to -1..1. It is then scaled to sit just inside the screen edges, placed 5 units in
 * front of the camera and turned toward the hole. The arrow hides when the hole already lies
 * within those margins.
 */
using UnityEngine;

public class GolfFlagHint : MonoBehaviour {

	GolfHole _golfHole;
	
	public Camera _golfCamera;
	// Use this for initialization
	void Start () {
		_golfHole = FindObjectOfType<GolfHole>();
	
	}
	
	// Update is called once per frame
	void Update () {
		PlaceTowardFlag();
	}

	void PlaceTowardFlag()
	{
		Vector3 cameraPos = _golfCamera.transform.position;
		Vector3 offpos = _golfHole.transform.position - cameraPos;
		
		Vector3 finalPos = _golfCamera.WorldToViewportPoint(cameraPos + offpos);
		float multiplierX = 1;
		float multiplierY = 1;
		
		
		// Maps viewport 0..1 to -1..1 around the screen centre.
		finalPos *= 2;
		finalPos -= Vector3.one;
		
		// Each multiplier scales that axis to ±0.9 (x) or ±0.95 (y). For x = 1.8 it is 0.5, and
		// taking the smaller of the two keeps both axes inside. An axis at exactly 0 keeps 1.
		if (finalPos.x > 0)
		{
			multiplierX = 0.9f / finalPos.x;
		}
		else if (finalPos.x < 0)
		{
			multiplierX = -0.9f / finalPos.x;
		}
		
		if (finalPos.y > 0)
		{
			multiplierY = 0.95f / finalPos.y;	
		}
		else if (finalPos.y < 0)
		{
			multiplierY = -0.95f / finalPos.y;
		}
		
		// A point behind the camera is mirrored so the arrow points to the correct side.
		if (finalPos.z <= 0)
		{			
			finalPos = -finalPos;
		}
		
		float multiplier = 0;
		if (multiplierX < multiplierY)
		{
			multiplier = multiplierX;
		}
		else
		{
			multiplier = multiplierY;
		}
		
		// Example: x = 0.5 and y = 0.2 give 1.8 and 4.75. The smaller, 1.8, is above 0.99, so the
		// hole is on screen and the arrow hides.
		if (multiplier > 0.99f)
		{
			GetComponent<MeshRenderer>().enabled = false;
		}
		else
		{
			GetComponent<MeshRenderer>().enabled = true;
		}
		
		finalPos *= multiplier;
		
		finalPos += Vector3.one;
		
		finalPos *= 0.5f;
		
		Quaternion rot = Quaternion.LookRotation(_golfCamera.transform.forward, offpos);
		
		transform.rotation = rot;
		transform.position = _golfCamera.ViewportToWorldPoint(finalPos);
		
		Vector3 dir = transform.position - _golfCamera.transform.position;
		dir.Normalize();
		// Keeps the arrow at a fixed 5 units from the camera along that screen direction.
		transform.position = _golfCamera.transform.position + dir * 5f;
		
	}
}
