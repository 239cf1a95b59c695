using UnityEngine;

public class SkyBox : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// LateUpdate runs after cameras move this frame, so the sky stays centred on the camera.
		// Camera.main needs a camera tagged MainCamera.
		transform.position = Camera.main.transform.position;
	}
}
