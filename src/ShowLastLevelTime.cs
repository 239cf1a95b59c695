using UnityEngine;

public class ShowLastLevelTime : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// Set once in Start, from the raw seconds value with no rounding.
		GetComponent<TextMesh>().text = "Time: " + LevelUnlockLogic.lastLevelTime;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
