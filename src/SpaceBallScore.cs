using UnityEngine;

public class SpaceBallScore : MonoBehaviour
{

	public int PlayerID = 0;
	TextMesh _text;
	SpaceBallManager _manager;
	// Use this for initialization
	void Start () 
	{
		_text = GetComponent<TextMesh>();
		_manager = FindObjectOfType<SpaceBallManager>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		_text.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Team) + (PlayerID + 1) + ": " + _manager.GetScoreByTeam(PlayerID);
	}
}
