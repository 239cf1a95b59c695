using UnityEngine;

public class LevelLock : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {

        // Turns one degree per frame, so the speed depends on frame rate.
        transform.Rotate(new Vector3(0,1,0));
	}
}
