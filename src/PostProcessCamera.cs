using UnityEngine;

public class PostProcessCamera : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Forces a square viewport aspect regardless of screen size.
		this.GetComponent<Camera>().aspect = 1.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
