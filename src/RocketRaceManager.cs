/*
 * Tracks each ship's next checkpoint and lap count, ranks the ships by race progress every frame,
 * and raises a race-over flag. Checkpoints report crossings through PlayerTriggeredCheckPoint.
 * GetPlayerT turns laps, checkpoints and distance into one progress number. UpdatePlayerPositions
 * ranks those numbers into the static _PlayerPositions, which the static GetPos and GetNumPlayers
 * read. Every array is indexed by PlayerID, so Start sorts _Players so that each index matches its
 * ship's ID.
 */
using UnityEngine;

public class RocketRaceManager : MonoBehaviour
{
	public SpaceShip[] _Players;
	public RocketRaceCheckPoint[] _CheckPoints;
	public int TargetLaps = 3;
	
	int[] _PlayerLaps;
	int[] _PlayersNextCheckpoint;
	
	/// <summary>
	/// Static so that display scripts can read places without an instance. Each Start replaces the
	/// array.
	/// </summary>
	static int[] _PlayerPositions;
	
	bool raceOver;
	
	public static float lastRaceTime;
	
	GameTimer gameTimer;
	
	void Start()
	{
		LevelCPList cpListProxy = FindObjectOfType<LevelCPList>();
		if (cpListProxy)
		{
			_CheckPoints = cpListProxy.AllCheckPoints;
		}
		
		
		TargetLaps = MultiPlayerStaticData.NumLapsToWin;
		// The player config's seat swaps leave PlayerIDs out of array order; _Players[id] must be that ship.
		System.Array.Sort(_Players, (a, b) => a.PlayerID.CompareTo(b.PlayerID));
		
		raceOver = false;
		
		_PlayersNextCheckpoint = new int[_Players.Length];
        _PlayerLaps = new int[_Players.Length];
		_PlayerPositions = new int[_Players.Length];
        for (int i = 0; i < _PlayersNextCheckpoint.Length; i++)
		{
			_PlayerPositions[i] = 0;
			_PlayersNextCheckpoint[i] = 0;
			// The first crossing of checkpoint 0 brings the count to 0, so a ship is on lap 0 only
			// after passing the start line.
			_PlayerLaps[i] = -1;
		}
		
		gameTimer = FindObjectOfType<GameTimer>();
		
		
	}
	
	public void PlayerTriggeredCheckPoint(SpaceShip player, RocketRaceCheckPoint checkpoint)
	{
		int PlayerCheckPoint = _PlayersNextCheckpoint[player.PlayerID];
		// Crossings out of order are ignored. Only the expected checkpoint advances the ship, and
		// checkpoint 0 also counts a lap.
		if (_CheckPoints[PlayerCheckPoint] == checkpoint)
		{
			if (PlayerCheckPoint == 0)
			{
				_PlayerLaps[player.PlayerID]++;
				
				if (_PlayerLaps[player.PlayerID] >= TargetLaps)
				{
					Debug.Log("raceOver override");
					raceOver = true;
				}
			}
			// Wraps to 0 after the last checkpoint. With 4 checkpoints, 3 is followed by 0.
			_PlayersNextCheckpoint[player.PlayerID] = (PlayerCheckPoint+1) % _CheckPoints.Length;
		}
	}

	public int GetLap(int playerID)
	{
		return _PlayerLaps[playerID];
	}
	
	float GetPlayerT(int playerID)
	{
		// With 3 laps and 4 checkpoints, lap 1 heading for checkpoint 2 gives 1/3 + 2/12 = 0.5.
		// The distance term below then adds up to 1/12 more.
		float baseT = (float)_PlayerLaps[playerID] / TargetLaps;
		int nextCp = _PlayersNextCheckpoint[playerID];
		if (nextCp == 0)
		{
			// Heading for checkpoint 0 counts as the last stretch of the lap, not the first.
			nextCp = _CheckPoints.Length;
		}
		
		baseT += ((float)nextCp / (_CheckPoints.Length*TargetLaps));
		
		float fullDist, dist;
		
		dist = (_Players[playerID].transform.position - _CheckPoints[_PlayersNextCheckpoint[playerID]].transform.position).magnitude;

		int prevCP = _PlayersNextCheckpoint[playerID] - 1;
		if (prevCP < 0)
		{
			prevCP += _CheckPoints.Length;
		}

		fullDist = (_CheckPoints[prevCP].transform.position - _CheckPoints[_PlayersNextCheckpoint[playerID]].transform.position).magnitude;
		
		Debug.DrawLine(_CheckPoints[prevCP].transform.position, _Players[playerID].transform.position, Color.green);
		Debug.DrawLine(_CheckPoints[_PlayersNextCheckpoint[playerID]].transform.position, _Players[playerID].transform.position, Color.blue);

		// This is the fraction of the current stretch already covered. It is negative when the
		// ship is farther from the next checkpoint than the previous checkpoint is.
		baseT += (fullDist - dist) / (_CheckPoints.Length * TargetLaps * fullDist);
		
		
		
		
		return baseT;
	}


	void UpdatePlayerPositions()
	{
		float[] progress = new float[_Players.Length];
		
		// retrieve progress
		for (int n = 0; n < _Players.Length; n++)
		{
			progress[n] = GetPlayerT(n);
		}
			
		
		// sort stuffs
		int[] intermediate = new int[_Players.Length];
		// Selection sort: each pass takes the highest progress left and marks it used. Because the
		// comparison is strict, ties go to the lower index.
		for (int sortPosition = 0; sortPosition < _Players.Length; sortPosition++)
		{
			int curPos = 0;
			float curValue = -10000.0f;
			
			for (int n = 0; n < _Players.Length; n++)
			{
				if (progress[n] > curValue)
				{
					curValue = progress[n];
					curPos = n;
				}
			}
			
			intermediate[sortPosition] = curPos;
			progress[curPos] = -1000000.0f;
		}
		
		for (int n = 0; n < _Players.Length; n++)
		{
			// intermediate maps rank to player. This turns it into player to rank, with 0 as the
			// leader.
			_PlayerPositions[intermediate[n]] = n;
		}
	}
	
	public static int GetNumPlayers()
	{
		return _PlayerPositions.Length;
	}



	public bool IsRaceOver()
	{
		return raceOver;
	}

	public static int GetPos(int playerID)
	{
		return _PlayerPositions[playerID];
	}
	
	
	void Update()
	{
		UpdatePlayerPositions();
		// Static, so the last timer value is still readable after this manager is gone.
		lastRaceTime = gameTimer.timer;
	}
	
	
	
}
