using UnityEngine;

public class ReflectionCam : MonoBehaviour
{
    public Camera sourceCamera;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Copies the source camera pose every frame; any offset must come from a parent.
        transform.rotation = sourceCamera.transform.rotation;
        transform.position = sourceCamera.transform.position;
	}
}
