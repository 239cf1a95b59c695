/*
 * Shows one player's lap on a TextMesh each frame as the manager's lap count plus one over the
 * target.
 */
using UnityEngine;

public class RocketRaceLapDisplay : MonoBehaviour {

	private RocketRaceManager _Manager;
	public int playerID;
	// Use this for initialization
	void Start () {
		_Manager = FindObjectOfType(typeof(RocketRaceManager)) as RocketRaceManager;
	}
	
	// Update is called once per frame
	void Update () {
		// Laps start at -1, so a ship shows 0 before crossing the start line. With 3 target laps,
		// a count of 3 gives 4, which is more than 3, so the finished text shows.
		if (_Manager.GetLap(playerID) + 1> _Manager.TargetLaps)
		{
			GetComponent<TextMesh>().text = LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Finished);
			
		}
		else
		{
			GetComponent<TextMesh>().text = (LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Lap) +(_Manager.GetLap(playerID) + 1)) + "/" + _Manager.TargetLaps;
		}
	}
}
