using UnityEngine;

public class LegsRaceLapDisplay : MonoBehaviour {

	private LegsRacingManager _Manager;
	public int playerID;

	// Use this for initialization
	void Start () {
		_Manager = FindObjectOfType<LegsRacingManager> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Laps start at -1, so this reads 0/N until the first pass through checkpoint 0.
		GetComponent<TextMesh> ().text = "Lap: " + (_Manager.GetLap (playerID) +1 ) + "/" + _Manager.TargetLaps;
	}
}
