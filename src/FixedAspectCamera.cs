using UnityEngine;

/// <summary>
/// Holds no behaviour; the fields are never set or read.
/// </summary>
public class FixedAspectCamera : MonoBehaviour {

	float _width;
	float _height;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
