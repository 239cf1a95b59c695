/*
 * Static score state that lasts across scene loads: a table of 19 holes by 4 players, the current
 * hole ID, and the loaded scene name as the card name. Start and ForceReInit do the same reset: if
 * the stored hole is below MinHoleStart or ForceReset is set, the hole becomes MinHoleStart and
 * every score is zeroed. Otherwise progress is kept.
 */
using UnityEngine;

public class GolfScoringSystem : MonoBehaviour
{
	public int MinHoleStart;

	static int CurrentHoleID = 0;

	/// <summary>
	/// Indexed [hole, player], with holes 0–18 and players 0–3.
	/// </summary>
	static int[,] Scores = new int[19, 4];
	
	static string currentCardName = string.Empty;
	
	public static int FinalStrokeCount = 0;
	public static int FinalParCount = 0;

	public static int NumPlayers = 1;

	public static void SetScore(int player, int Score, int Hole)
	{
		Scores[Hole, player] = Score;
	}


	public static void SetCourse(int courseID)
	{
	}

	public static void SetHoleID(int hole)
	{
		CurrentHoleID = hole;
	}

	public static int GetScoreForHole(int player, int hole)
	{
		return Scores[hole, player];
	}

	public static void IncrementHoleID()
	{
		CurrentHoleID++;
	}

	public static int GetHoleID()
	{
		return CurrentHoleID;
	}

	public static string GetCardName()
	{
		return currentCardName;
	}

	public bool ForceReset = false;

	void Start ()
	{	
		Debug.Log("starting scoring system");
		// Example: with MinHoleStart 1 the first load sees 0 and resets to 1. Later loads see 1 or
		// more and keep the scores.
		if (CurrentHoleID < MinHoleStart || ForceReset)
		{
			CurrentHoleID = MinHoleStart;
			
			// Set Scores in here
			for (int i = 0; i < 19; ++i)
			{
				Scores[i, 0] = 0;
				Scores[i, 1] = 0;
				Scores[i, 2] = 0;
				Scores[i, 3] = 0;
			}
		}
		
		currentCardName = Application.loadedLevelName;
	}
	
	public void ForceReInit()
	{
		if (CurrentHoleID < MinHoleStart || ForceReset)
		{
			CurrentHoleID = MinHoleStart;
			
			// Set Scores in here
			for (int i = 0; i < 19; ++i)
			{
				Scores[i, 0] = 0;
				Scores[i, 1] = 0;
				Scores[i, 2] = 0;
				Scores[i, 3] = 0;
			}
		}
		
		currentCardName = Application.loadedLevelName;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
