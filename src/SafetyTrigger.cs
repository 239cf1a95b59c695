/*
 * On contact with an object on the "Ignore Raycast" layer, tells the PingPongRotator on this
 * object to swing away from that collider's position.
 */
using UnityEngine;

public class SafetyTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collisionInfo) 
	{
		if (collisionInfo.collider.transform.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast"))
		{
			GetComponent<PingPongRotator>().PingAwayFromPoint(collisionInfo.collider.transform.position);
		}
	}

	/// <summary>
	/// Repeats the push on every physics step while the contact lasts, not just on the first touch.
	/// </summary>
	void OnCollisionStay(Collision collisionInfo) 
	{
		if (collisionInfo.collider.transform.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast"))
		{
			GetComponent<PingPongRotator>().PingAwayFromPoint(collisionInfo.collider.transform.position);
		}
	}
}
