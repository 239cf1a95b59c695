using UnityEngine;

/// <summary>
/// Rebuilds the winner text every frame from the static state of the chosen game's manager.
/// </summary>
public class ShowWinningPlayer : MonoBehaviour {

	public enum GameType
	{
		eDodgeBall,
		eSpaceBall,
		eRacing,
		eSpaceVolley,
		eRocketRace,
		eBalloonPop,
	}

	public GameType _gameType;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		string playerText = LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Player)+ " ";
		string winText = " " + LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Wins);
	
		string drawText = LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Draw);
		
		string teamText = LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Team)+ " ";
		
		if (_gameType == GameType.eDodgeBall)
		{
			int numPlayers = DodgeBallManager.GetNumPlayers();
			// Strict greater-than keeps the lowest index among tied top scores; dodgeball never
			// shows a draw.
			int highestScore = -1;
			int highestPlayerID = 0;
			for (int n = 0; n < numPlayers; n++)
			{
				if (DodgeBallManager.GetScore(n) > highestScore)
				{
					highestScore = DodgeBallManager.GetScore(n);
					highestPlayerID = n;
				}
			}
			
			GetComponent<TextMesh>().text = playerText + (highestPlayerID + 1) + winText;
		}
		else if (_gameType == GameType.eRacing)
		{
			int numPlayers = LegsRacingManager.GetNumPlayers();
            int highestPos = 1000;
            // The lowest position value wins, 0 being first; positions go by seat, and seat n holds the
            // n-th joined pad. With no players the text shows player 11.
            int playerAtPos0ID = 10;
       
            for (int n = 0; n < numPlayers; n++)
            {
                if (LegsRacingManager.GetPos(n) < highestPos)
                {
                    highestPos = LegsRacingManager.GetPos(n);
                    playerAtPos0ID = n;
                }
            }
       
            GetComponent<TextMesh>().text = playerText + (MultiPlayerStaticData.GetNthPlayerID(playerAtPos0ID) + 1) + winText;
		}
		else if (_gameType == GameType.eSpaceVolley)
		{
			// GetWinner is 0-based, so the team is shown plus one.
			GetComponent<TextMesh>().text = teamText + (SpaceVolleyManager.GetWinner() + 1) + winText;
		}
        else if (_gameType == GameType.eRocketRace)
        {
            int numPlayers = RocketRaceManager.GetNumPlayers();
            int highestPos = 1000;
            int playerAtPos0ID = 10;

            // Same rule as racing: the lowest position wins, and with no players the text shows
            // player 11.
            for (int n = 0; n < numPlayers; n++)
            {
                if (RocketRaceManager.GetPos(n) < highestPos)
                {
                    highestPos = RocketRaceManager.GetPos(n);
                    playerAtPos0ID = n;
                }
            }

            GetComponent<TextMesh>().text = playerText + (playerAtPos0ID + 1) + winText;
        }
		else if (_gameType == GameType.eBalloonPop)
        {
            // GetWinner is 0-based, so the player is shown plus one.
            GetComponent<TextMesh>().text = playerText + (BalloonPopManager.GetWinner() + 1) + winText;
        }
		else
		{
			
			// Reached by eSpaceBall or any unlisted type. Only the IDs seated in a ship count (the
			// others have team -1). A draw needs every counted score equal; otherwise the winner is
			// the team of the top scorer, ties there going to the lowest ID.
			int highestScore = -1;
			int highestPlayerID = 0;
			bool draw = true;
			for (int n = 0; n < SpaceBallManager.scores.Length; n++)
			{
				if (SpaceBallManager.GetPlayerTeam(n) == -1)
					continue;
				if (highestScore != -1 && SpaceBallManager.scores[n] != highestScore)
					draw = false;
				if (SpaceBallManager.scores[n] > highestScore)
				{
					highestScore = SpaceBallManager.scores[n];
					highestPlayerID = n;
				}
			}

			if (draw)
			{
				GetComponent<TextMesh>().text = drawText;
			}
			else
			{
				GetComponent<TextMesh>().text = teamText + (SpaceBallManager.GetPlayerTeam(highestPlayerID)+1) + winText;
			}
		}
	}
}
