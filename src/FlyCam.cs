using UnityEngine;

/// <summary>
/// Mouse-look camera that always drifts forward 0.1 units per frame.
/// </summary>
public class FlyCam : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		UnityEngine.Screen.fullScreen = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Quaternion nextRotation = transform.rotation;

		//mouse look
		nextRotation =  Quaternion.AngleAxis(Input.mousePosition.x *0.5f, new Vector3(0.0f, 1.0f, 0.0f))*Quaternion.AngleAxis((Input.mousePosition.y -Screen.height*0.5f)*0.5f,new Vector3(1.0f,0.0f,0.0f));
		
		transform.rotation = nextRotation;

		Vector3 pos = transform.position;
		pos += transform.forward*0.1f;
		transform.position = pos;
	}
}
