/*
 * Tracks race progress per seat. PlayerTriggeredCheckPoint accepts only the next expected
 * checkpoint and counts a lap on each pass of checkpoint 0. Every frame Update ranks players by a
 * progress value built from laps, checkpoints and distance to the next checkpoint. It stores each
 * player's place in a static array that GetPos exposes, and copies the game timer into
 * lastRaceTime.
 */
using UnityEngine;

public class LegsRacingManager : MonoBehaviour
{
	public int TargetLaps = 3;

	public MrLegController[] _Players;
	public LegsRaceCheckPoint[] _CheckPoints;

	private int[] _PlayerLaps;
	private int[] _PlayersNextCheckpoint;

	/// <summary>
	/// Static so GetPos and GetNumPlayers work without an instance; Start replaces it.
	/// </summary>
	private static int[] _PlayerPositions;

	bool raceOver;
	public static float lastRaceTime;

	private GameTimer gameTimer;

	// Use this for initialization
	void Start ()
	{
		TargetLaps = MultiPlayerStaticData.NumLapsToWin;
		raceOver = false;

		_PlayersNextCheckpoint = new int[_Players.Length];
		_PlayerLaps = new int[_Players.Length];

		_PlayerPositions = new int[_Players.Length];

		for (int i = 0; i < _PlayersNextCheckpoint.Length; ++i) {
			_PlayerPositions[i] = 0;
			_PlayersNextCheckpoint[i] = 0;
			// Laps start at -1, so the first pass of checkpoint 0 brings them to 0 and the lap
			// display shows 1.
			_PlayerLaps[i] = -1;
		}

		gameTimer = FindObjectOfType<GameTimer>();
	}

	public void PlayerTriggeredCheckPoint(MrLegController player, LegsRaceCheckPoint checkpoint)
	{
		// These arrays go by seat, the leg's place in _Players; its PlayerID is the pad that steers it.
		int seat = System.Array.IndexOf(_Players, player);
		int nextCheckpointIdx = _PlayersNextCheckpoint[seat];
		if (_CheckPoints [nextCheckpointIdx] == checkpoint) {
			
			if(nextCheckpointIdx == 0)
			{
				_PlayerLaps[seat]++;
				// Laps reach TargetLaps on pass number TargetLaps+1 of checkpoint 0; with 3 laps,
				// that is the fourth pass.
				if(_PlayerLaps[seat] >= TargetLaps)
				{
					Debug.Log ("raceOver override");
					raceOver = true;
				}
			}
			
			// Wraps so that after the last checkpoint, checkpoint 0 is expected again.
			_PlayersNextCheckpoint[seat] = (nextCheckpointIdx+1)%_CheckPoints.Length;
		}
	}

	public int GetLap(int playerID)
	{
		return _PlayerLaps [playerID];
	}

	/// <summary>
	/// Example with 4 checkpoints and 3 laps, on lap 1 with checkpoint 2 next: 1/3 + 2/12 = 0.5,
	/// plus up to 1/12 as the gap from checkpoint 1 to 2 closes. When checkpoint 0 is next, it
	/// counts as all checkpoints done.
	/// </summary>
	private float GetPlayerT(int playerID)
	{
		float playerT = ((float)_PlayerLaps [playerID]/TargetLaps);

		int numCP = _PlayersNextCheckpoint [playerID];
		if (numCP == 0) {
			numCP = _CheckPoints.Length;
		}

		playerT += (float)numCP / (_CheckPoints.Length * TargetLaps);

		float dist = (_Players[playerID].transform.position - _CheckPoints[_PlayersNextCheckpoint[playerID]].transform.position).magnitude;

		int lastCP = _PlayersNextCheckpoint[playerID] - 1;
		if(lastCP < 0)
		{
			lastCP += _CheckPoints.Length;
		}
		float fullDist = (_CheckPoints[lastCP].transform.position - _CheckPoints[_PlayersNextCheckpoint[playerID]].transform.position).magnitude;

		playerT += (fullDist - dist) / (_CheckPoints.Length * TargetLaps * fullDist);
		return playerT;
	}

	void UpdatePlayerPositions()
	{
		float[] playerTs = new float[_Players.Length];
		for (int i = 0; i < _Players.Length; ++i) {
			playerTs[i] = GetPlayerT(i);
		}

		int[] playerPositions = new int[_Players.Length];
		// Sorts by repeatedly taking the highest remaining value and marking it -1000000 so it is
		// skipped next time. Ties go to the lower index.
		for (int i = 0; i < _Players.Length; ++i) {
			int bestPlayer = 0;
			float bestPlayerT = -10000;
			for (int j = 0; j < _Players.Length; ++j) {
				if(playerTs[j] > bestPlayerT)
				{
					bestPlayerT = playerTs[j];
					bestPlayer = j;
				}
			}
			playerPositions[i] = bestPlayer;
			playerTs[bestPlayer] = -1000000;
		}
		for (int i = 0; i < _Players.Length; ++i) {
			// Inverts the order: playerPositions lists players by place, and _PlayerPositions
			// gives each player its place, with 0 as first.
			_PlayerPositions[ playerPositions[i] ] = i;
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
		return _PlayerPositions [playerID];
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdatePlayerPositions ();

		lastRaceTime = gameTimer.timer;
	}
}
