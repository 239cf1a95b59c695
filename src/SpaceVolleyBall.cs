using UnityEngine;

/// <summary>
/// The volley ball, moved by its Rigidbody. It falls along the level's gravity centre like the
/// characters do, except while kinematic: the manager holds it that way for a serve.
/// </summary>
public class SpaceVolleyBall : MonoBehaviour
{
	GravityCentre _GravCentre;
	Rigidbody _Body;

	// Use this for initialization
	void Start () 
	{
		_GravCentre = FindObjectOfType<GravityCentre>();
		_Body = GetComponent<Rigidbody>();
	}
	
	void FixedUpdate () 
	{
		// Same pull as the characters and dodgeballs: 32 against GravDir, the local up.
		if (!_Body.isKinematic)
			_Body.AddForce(-32 * _GravCentre.GravDir(transform.position));
	}
}
