using UnityEngine;

public class CopyParent : MonoBehaviour {
	public Transform parent = null;
	Quaternion localRot = new Quaternion();
	Vector3 localPos = new Vector3();

	// Use this for initialization
	void Start () {
		if(parent){
			transform.position = parent.position;
			transform.rotation = parent.rotation;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Copying in LateUpdate picks up the parent's pose after its own Update has moved it this
	/// frame.
	/// </summary>
	void LateUpdate(){
		if(parent){
			transform.position = parent.position;
			transform.rotation = parent.rotation;
		}
	}
}
