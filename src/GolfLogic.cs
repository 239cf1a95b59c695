/*
 * Holds turn and club state for up to four players: stroke counts and hole-done flags indexed by
 * player ID, the selected club index into ClubNames and ClubPowers, and the player whose ball and
 * controller are active. After each stroke reported by GolfController, the count rises. With more
 * than one joined player, the joined player farthest from the hole gets the turn. HoleCompleted
 * ends the hole through LevelLogic once every joined player is in.
 */
using UnityEngine;

public class GolfLogic : MonoBehaviour {

	public GolfBall[] _Balls;
	public GolfController[] _Players;
	
	int[] strokeCount = new int[4];
	bool[] holeComplete = new bool[4];
	int _club;
	int _currentPlayer;

	public string[] ClubNames = new string[] {string.Empty,};
	
	PlayerDisplay _playerDisplay;

	public float[] ClubPowers;

	// returns balls active in current stage.
	public GolfBall[] GetAllBalls()
	{
		return _Balls;
	}

	public int GetCurrentPlayer()
	{
		return _currentPlayer;
	}

	public GolfBall GetBall(int playerID)
	{
		return _Balls[playerID];
	}
	
	public void NextClub()
	{
		// Wraps around. With three clubs, 2 becomes 0; in PrevClub, 0 becomes -1 and then 2.
		_club ++;
		_club %= ClubNames.Length;
	}
	
	public void PrevClub()
	{
		_club --;
		if (_club < 0)
		{
			_club += ClubNames.Length ;
		}
	}
	
	public string GetClubName()
	{
		return ClubNames[_club];
	}
	
	public float GetClubPower()
	{
		return ClubPowers[_club];
	}

	/// <summary>
	/// Only a strictly greater distance replaces the choice, so ties keep the lower ID. If no
	/// joined ball is farther than 0, player 0 is returned. A ball in the hole sits at about 0.
	/// </summary>
	int FindFurthestPlayerID()
	{
		float maxDist = 0;
		int curID = 0;
		GolfHole hole = FindObjectOfType<GolfHole>();
		for (int i = 0; i < _Balls.Length; ++i)
		{
			if (MultiPlayerStaticData.PlayersJoined[i])
			{		
				Vector3 dir = hole.transform.position - _Balls[i].transform.position;
				float dist = dir.magnitude;
				if (dist > maxDist)
				{
					maxDist = dist;
					curID = i;
				}
			}
		}
		
		return curID;
	}

	/// <summary>
	/// Deactivates every ball and controller, then reactivates one pair. SetBall restarts the
	/// ball's bounce-sound delay.
	/// </summary>
	void SwapToPlayer(int playerID)
	{
		_currentPlayer = playerID;
		
		for (int i = 0; i < _Balls.Length; ++i)
		{
			_Balls[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < _Players.Length; ++i)
		{
			_Players[i].gameObject.SetActive(false);
		}
		
		_Players[playerID].gameObject.SetActive(true);
		_Balls[playerID].gameObject.SetActive(true);
		_Balls[playerID].SetBall();
	}

	public void StrokeComplete()
	{
		strokeCount[_currentPlayer] ++;
		
		if (MultiPlayerStaticData.NumPlayersJoined() > 1)
		{
			int nextPlayer = FindFurthestPlayerID();
			SwapToPlayer(nextPlayer);
			// Shows the player display only if the new player still has to play.
			if (!IsHoleCompleted(nextPlayer))
				_playerDisplay.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The stroke about to be taken, counted from 1.
	/// </summary>
	public int GetCurrentStroke(int playerID)
	{	
		return strokeCount[playerID] + 1;
	}

	public int GetStrokesSoFar(int playerID)
	{
		return strokeCount[playerID];
	}

	void Start () {
		ClubNames[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Wood);
		ClubNames[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Iron);
		ClubNames[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Putter);
		_playerDisplay = FindObjectOfType<PlayerDisplay>();
	}

	public void HoleCompleted(int playerID)
	{
		if (!holeComplete[playerID])
		{
			FindObjectOfType<SoundEffects>().PlaySound(SoundEffects.SoundEffect.Clap);
		}

		holeComplete[playerID] = true;

		bool allcomplete = true;

		for (int i = 0; i < holeComplete.Length; ++i)
		{
			// Players who have not joined do not block completion.
			if (!holeComplete[i] && MultiPlayerStaticData.PlayersJoined[i])
			{
				allcomplete = false;
			}
		}

		if (allcomplete)
		{
			FindObjectOfType<LevelLogic>().FinishGolfHole();
		}

	}

	public bool IsHoleCompleted(int playerID)
	{
		return holeComplete[playerID];
	}

	void Update () {
	
	}
}
