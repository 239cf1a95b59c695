/*
 * Places a shadow quad on the ground under ShadowOwner each LateUpdate, turned along the line
 * between its feet and faded with height.
 */
using System;
using UnityEngine;

public class DropShadow : MonoBehaviour 
{
	public Transform ShadowOwner;
	public Transform ShadowOwnerFootR;
	public Transform ShadowOwnerFootL;

	GravityCentre GravCentre;
	Material ShadowMat;
	public float Offset = 0f;
	// Use this for initialization
	void Start () 
	{
		gameObject.SetActive(false);
		GravCentre = FindObjectOfType<GravityCentre>();
		ShadowMat = GetComponent<MeshRenderer>().sharedMaterial;
	}


	bool CanBeSeenFromCamera(Vector3 fromPos)
	{
		Vector3 camPos = Camera.main.transform.position;
		Vector3 dirToCam = camPos - fromPos;

		float dist = dirToCam.magnitude;
		dirToCam.Normalize();
		Ray dirToCamRay = new Ray(fromPos, dirToCam);

		RaycastHit info;
		if(Physics.Raycast(dirToCamRay, out info, dist))
		{
			// cant be seen scrub this
			return false;
		}

		return true;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		Vector3 position = ShadowOwner.transform.position;
		// The negated GravDir is the direction DodgeBall pushes its thrown balls, toward the
		// ground.
		Vector3 gravDir = - GravCentre.GravDir(position);

		position += gravDir * (2.5f + Offset);

		Ray ray = new Ray(position, gravDir);

		RaycastHit info;
		float maxTest = 7f;
		
		// Needs a hit within 7 units whose normal faces against gravDir by more than 0.7 (about 45
		// degrees from upright) and a clear line to the camera; otherwise alpha is set to zero.
		if (Physics.Raycast(ray, out info, maxTest) && (Vector3.Dot(info.normal, gravDir) < -0.7f) && CanBeSeenFromCamera(info.point) )
		{

			// The foot line loses its component along the owner's up axis, so the shadow lies flat
			// on the surface.
			Vector3 dirToFeet = ShadowOwnerFootR.transform.position - ShadowOwnerFootL.transform.position;

			// make perpendicular to gravity
			dirToFeet -= Vector3.Dot(ShadowOwner.transform.up, dirToFeet) *ShadowOwner.transform.up;
			dirToFeet.Normalize();

			transform.position = position;
			transform.position = transform.position + info.distance * gravDir;

			// Calculate Look and Up vector
			Vector3 lookDir = dirToFeet.normalized;
			Vector3 upDir = Vector3.Cross(info.normal, lookDir);
			upDir.Normalize();
			lookDir = Vector3.Cross(upDir, info.normal);

			Quaternion look = Quaternion.LookRotation(lookDir, info.normal);

			transform.rotation = look;

			// set alpha
			float alpha = ((maxTest - info.distance)/maxTest);
			// Fades linearly with hit distance: 0 gives alpha 1, 3.5 gives 0.5 and 7 gives 0.
			ShadowMat.SetColor("_LightColour0", new Color(0f,0f,0f,alpha));
		}
		else
		{
			ShadowMat.SetColor("_LightColour0", new Color(0f,0f,0f,0f));
		}
	}
}
