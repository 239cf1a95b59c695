using UnityEngine;

public class PlayerDisplay : MonoBehaviour
{
	GolfLogic _manager;
	// Use this for initialization
	void Start ()
	{
		_manager = FindObjectOfType<GolfLogic>();
	}

	// Update is called once per frame
	void Update ()
	{
		// Shows the 1-based current player, so index 0 shows 1.
		GetComponent<TextMesh>().text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Player) + " " + (_manager.GetCurrentPlayer()+1).ToString();
	}
}
