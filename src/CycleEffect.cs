using UnityEngine;

public class CycleEffect : MonoBehaviour {
	/// <summary>
	/// state is never read or changed, so Update does nothing.
	/// </summary>
	CustomEffect3 effect;
	int state = 0;
	// Use this for initialization
	void Start () {
		effect = GetComponent<CustomEffect3>();
	}
	
	// Update is called once per frame
	void Update () {

	}
}
