/*
 * Static match settings and join and team state, shared by everything that reads them for as long
 * as the program runs. Slot 0 starts joined. Init resets only the join flags. ResetConfigData
 * restores the win counts and toggles but leaves joins, teams, BigShips and the required team
 * sizes untouched.
 */
using UnityEngine;

public class MultiPlayerStaticData
{
	public static bool[] PlayersJoined = new bool[]{true, false, false, false};
	public static int[] PlayerTeams = new int[4];

	public static bool AutoAI = true;
	public static bool AddSideResistance = false;

	public static int NumLapsToWin = 3;
	public static int NumPointsToWin = 5;
	public static int NumPopToWin = 10;

	public static int BigShips = 0; //0 = small; 1 = big; 2 = double sized blue,a nd normal red

	public static int MatchTime = 99;
	public static bool EnablePickups = true;

	public static int RequiredTeams = 2;
	public static int RequiredPlayersPerTeam = 2;


	public static bool MoreThanOnePlayer()
	{
		// Slot 0 is ignored, so this is true when any of slots 1 to 3 has joined.
		return PlayersJoined[1] || PlayersJoined[2] || PlayersJoined[3];
	}

	public static void Init()
	{
		PlayersJoined = new bool[]{true, false, false, false};
	}

	public static void ResetConfigData()
	{
		NumLapsToWin = 3;
		NumPointsToWin = 5;
		NumPopToWin = 10;

		AutoAI = true;
		AddSideResistance = false;
		MatchTime = 99;
		EnablePickups = true;
	}

	public static int NumPlayersJoined()
	{
		int result = 0;
		for(int i = 0; i < PlayersJoined.Length; i++)
		{
			if(PlayersJoined[i])
				result++;
		}
		return result;
	}

	/// <summary>
	/// Maps a zero-based rank among joined slots to its slot index; with joins {T,F,T,T}, N of 0, 1
	/// and 2 give 0, 2 and 3, and N of 3 logs and returns 3.
	/// </summary>
	public static int GetNthPlayerID(int N)
	{
		int Nth = 0;
		for(int i = 0; i < PlayersJoined.Length; i++)
		{
			if(PlayersJoined[i])
			{
				if(Nth == N)
					return i;
				Nth++;
			}
		}
		Debug.Log("bad things happenign in player setup");
		return N;
	}

	/// <summary>
	/// Counts every slot whose team matches, joined or not; PlayerTeams defaults to 0, so unjoined
	/// slots count toward team 0.
	/// </summary>
	public static int NumPlayersOnTeam(int team)
	{
		int result = 0;
		for(int i = 0; i < PlayersJoined.Length; i++)
		{
			if(PlayerTeams[i] == team)
			result++;
		}
		return result;
	}

}
