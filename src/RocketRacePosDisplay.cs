/*
 * Shows one player's place each frame as the manager's zero-based rank plus one over the number of
 * ships.
 */
using UnityEngine;

public class RocketRacePosDisplay : MonoBehaviour
{
	private RocketRaceManager _Manager;
	public int playerID;
	void Start()
	{
		_Manager = FindObjectOfType(typeof(RocketRaceManager)) as RocketRaceManager;
	}
	
	void Update()
	{
		GetComponent<TextMesh>().text =   (LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Pos) + (RocketRaceManager.GetPos(playerID) + 1 )) + "/" + _Manager._Players.Length;
	}
	
}
