/*
 * Shows one player's dodgeball score or ball count as text, and clears it when PlayerID is not
 * below the current player count, so unused player slots stay blank.
 */
using UnityEngine;

public class MPScore : MonoBehaviour {

	public int PlayerID;
	public enum DataType { eScore, eBalls }
	public DataType _type;
	TextMesh _text;
	
	// Use this for initialization
	void Start () {
		_text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (_type == DataType.eScore)
		{			
			if (DodgeBallManager.GetNumPlayers() > PlayerID)
			{
				// PlayerID is zero-based but shown one-based, so player 0 appears as the localized
				// abbreviation, then "1: " and the score.
				_text.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.PLAYER_ABRV) + (PlayerID + 1).ToString() + ": " + DodgeBallManager.GetScore(PlayerID).ToString();
			}
			else
			{
				_text.text = string.Empty;
			}
		}
		
		if (_type == DataType.eBalls)
		{
			if (DodgeBallManager.GetNumPlayers() > PlayerID)
			{
				_text.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Balls) + DodgeBallManager.GetNumBalls(PlayerID);
			}
			else
			{
				_text.text = string.Empty;
			}
		}
	}
}
