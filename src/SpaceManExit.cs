using UnityEngine;

public class SpaceManExit : MonoBehaviour
{

	bool exitActive = false;
	// Use this for initialization
	void Start()
	{
	}

	public void Trigger()
	{
		exitActive = true;
		// Detached so moving the old parent no longer carries it along.
		transform.parent = null;
	}
	// Update is called once per frame
	void Update()
	{
		if (exitActive)
		{
			// Per-frame steps, so the speed depends on frame rate.
			transform.position += -Vector3.up * 0.1f + -Vector3.forward * 0.5f;
		}
	}
}
