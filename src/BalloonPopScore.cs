using UnityEngine;

/// <summary>
/// Shows one player's balloon pops. LegsPlayerConfig swaps playerID so the label follows the
/// joined pad.
/// </summary>
public class BalloonPopScore : MonoBehaviour
{

	public int playerID = 0;
	TextMesh _text;

	// Use this for initialization
	void Start () 
	{
		_text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// playerID is 0-based but shown 1-based, e.g. slot 0 shows as player 1.
		_text.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.PLAYER_ABRV) + (playerID + 1) + ": " + BalloonPopManager.GetScore(playerID);
	}
}
