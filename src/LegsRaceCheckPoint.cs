using UnityEngine;

public class LegsRaceCheckPoint : MonoBehaviour
{
	private LegsRacingManager _Manager;

	// Use this for initialization
	void Start ()
	{
		_Manager = FindObjectOfType<LegsRacingManager> ();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnTriggerEnter(Collider collider)
	{
		// Only leg colliders count; the manager ignores checkpoints hit out of order.
		LegsCollisionLink playerCollider = collider.GetComponent<LegsCollisionLink> ();
		if (playerCollider) {
			_Manager.PlayerTriggeredCheckPoint (playerCollider._Controller, this);
		}
	}
}
