/*
 * Turns an object on a SpaceShip so that its up axis points along the gravity direction at its
 * position, closing half the gap each frame. It deactivates itself when the gravity multiplier is
 * 0 or less, or when the ship is dead.
 */
using UnityEngine;

public class PointInGravDir : MonoBehaviour 
{
	GravityCentre  _GravCentre;

	SpaceShip _Ship;
	// Use this for initialization
	void Start () 
	{
		_GravCentre =  FindObjectOfType<GravityCentre>();
		_Ship = GetComponentInParent<SpaceShip>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 rel = _GravCentre.GravDir(transform.position);

		if(_GravCentre.GavityMultiplier <= 0 || _Ship.alive == false)
		{
			gameObject.SetActive(false);
		}

		// This still runs in the frame of deactivation; LookRotation with forward along z and up
		// along rel turns only within the xy plane.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, rel), 0.5f);
	}
}
