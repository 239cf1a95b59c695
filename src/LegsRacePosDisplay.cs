using UnityEngine;

public class LegsRacePosDisplay : MonoBehaviour
{
	private LegsRacingManager _Manager;
	public int playerID;

	// Use this for initialization
	void Start ()
	{
		_Manager = FindObjectOfType<LegsRacingManager> ();
	}

	// Update is called once per frame
	void Update ()
	{
		// GetPos is 0-based with 0 leading, shown from 1 to the player count.
		GetComponent<TextMesh>().text = "Pos: " + (LegsRacingManager.GetPos(playerID)+1) + "/" + _Manager._Players.Length;
	}
}
