using UnityEngine;

/// <summary>
/// Stretches the x scale so the backdrop fills the camera's width at any aspect ratio.
/// </summary>
public class ScaleByAspect: MonoBehaviour {
    public Camera OutPutCam;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        float AspectRatio = OutPutCam.aspect;

        // Width follows height times aspect / 1.3919, e.g. a 16:9 view (1.778) with y = 10 gives x
        // ≈ 12.77.
        transform.localScale = new Vector3(transform.localScale.y * AspectRatio / 1.3919f, transform.localScale.y, 1.0f); //1.39 is the designed scene aspect
    }
}
