using UnityEngine;

/// <summary>
/// Counts the balloons each leg player pops and brings popped balloons back into play, so a match
/// can always reach MultiPlayerStaticData.NumPopToWin.
/// </summary>
public class BalloonPopManager : MonoBehaviour
{
	/// <summary>
	/// Seconds a popped balloon stays away before it floats back in from where it started.
	/// </summary>
	const float BalloonReturnTime = 2.0f;

	/// <summary>
	/// Static so the post-game screen can still read them after the arena is gone; indexed by
	/// PlayerID, 0 to 3.
	/// </summary>
	static int[] scores = new int[4];

	LegsBalloon[] _Balloons;
	Vector3[] _StartPositions;
	float[] _PoppedTimers;

	/// <summary>
	/// True once any player has popped NumPopToWin balloons.
	/// </summary>
	public bool GameOver
	{
		get { return scores[GetWinner()] >= MultiPlayerStaticData.NumPopToWin; }
	}

	//Resets the scores for a new match
	public static void Reset()
	{
		scores = new int[4];
	}

	// Use this for initialization
	void Start ()
	{
		// Every arena load is a new match: there are no rounds, so nothing carries over.
		Reset();

		_Balloons = FindObjectsOfType<LegsBalloon>();
		_StartPositions = new Vector3[_Balloons.Length];
		_PoppedTimers = new float[_Balloons.Length];
		for (int i = 0; i < _Balloons.Length; i++)
		{
			_StartPositions[i] = _Balloons[i].transform.position;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A popped balloon has deactivated itself; after BalloonReturnTime it comes back at its
		// start point. The timer runs on game time, so it waits while paused.
		for (int i = 0; i < _Balloons.Length; i++)
		{
			if (_Balloons[i] == null || _Balloons[i].gameObject.activeSelf)
			{
				continue;
			}

			_PoppedTimers[i] += Time.deltaTime;
			if (_PoppedTimers[i] >= BalloonReturnTime)
			{
				_PoppedTimers[i] = 0.0f;
				_Balloons[i].transform.position = _StartPositions[i];
				_Balloons[i].gameObject.SetActive(true);
			}
		}
	}

	public void BalloonCollected(MrLegController player)
	{
		// Pops after the match is decided (during the results fade) no longer count.
		if (player == null || GameOver)
		{
			return;
		}

		scores[player.PlayerID]++;
	}

	public static int GetScore(int playerID)
	{
		return scores[playerID];
	}

	/// <summary>
	/// The player with the most pops, 0-based; ties go to the lowest PlayerID.
	/// </summary>
	public static int GetWinner()
	{
		int highestScore = -1;
		int highestPlayerID = 0;
		for (int n = 0; n < scores.Length; n++)
		{
			if (scores[n] > highestScore)
			{
				highestScore = scores[n];
				highestPlayerID = n;
			}
		}
		return highestPlayerID;
	}
}
