/*
 * Writes the round score into this object's TextMesh at Start and on every enable. Three-player
 * mode reads the static scores 0 to 2; otherwise it asks the manager for teams 0 and 1.
 */
using UnityEngine;

public class RocketBallRoundEnd : MonoBehaviour
{
	public bool ThreePlayers = false;
	
	private SpaceBallManager _manager;
	
	// Use this for initialization
	void Start ()
	{
		UpdateText();
	}

	void OnEnable()
	{
		// OnEnable runs before Start, so _manager is set before the first UpdateText call.
		_manager = GameObject.FindObjectOfType<SpaceBallManager>();

		UpdateText();
	}

	void UpdateText()
	{
		if(ThreePlayers == true)
		{
			GetComponent<TextMesh>().text = SpaceBallManager.scores[0] + " : " + SpaceBallManager.scores[1]  + " : " + SpaceBallManager.scores[2];
		}
		else
		{	
			GetComponent<TextMesh>().text = _manager.GetScoreByTeam(0) + " : " + _manager.GetScoreByTeam(1);
		}
	

	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
