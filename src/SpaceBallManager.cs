/*
 * Runs a space ball match: it seats ships to player IDs, counts down the clock and keeps
 * per-player scores. scores, gameTime and teamIDs are static, so they outlive this component
 * across scene loads until Reset or an expired clock clears them. Goals call GoalScored, which
 * raises newRound. The other methods answer queries from the AI, the score display and the camera.
 */
using UnityEngine;



public class SpaceBallManager : MonoBehaviour
{
	public float MaxGameTime = 100.0f;
	public SpaceBallGoal[] Goals;
	public Transform SpaceBall;
	[HideInInspector]
	public bool newRound;
	/// <summary>
	/// Indexed by player ID, not by team; GetScoreByTeam reads one team member's entry.
	/// </summary>
	public static int[] scores = new int[4];
	
	private static bool scoresSetup = false;
	public static float gameTime = 0.0f;
	static int[] teamIDs = { -1, -1, -1, -1 };
	private LevelLogic _Logic;

	public SpaceShip[] Players;
	SpaceShip[] _AvailableShips;
	public static void Reset()
	{
		scoresSetup = false;
		scores = new int[4];
	}

	// Use this for initialization
	void Start () 
	{
		_Logic = FindObjectOfType<LevelLogic>();
		MaxGameTime = MultiPlayerStaticData.MatchTime;
		// GetFreeShip nulls a slot as it hands that ship out, so each ship is seated at most once.
		_AvailableShips = new SpaceShip[4];
		for (int i = 0; i < Players.Length; i++)
		{
			_AvailableShips[i] = Players[i];
		}

		// A match that ran out of time left its score for the post game screen; the next one starts afresh.
		if (gameTime <= 0f)
			Reset();

		// If scoresSetup is already true, a reloaded scene keeps the previous scores and the
		// remaining time.
		if (scoresSetup == false)
		{
			scores = new int[4];
			scoresSetup = true;
			gameTime = MaxGameTime;
		}

		bool[] unfilledPlayers = {true,true,true,true};

		// Setup players from JoinIDs
		for (int i = 0; i < MultiPlayerStaticData.PlayersJoined.Length; i++)
		{
			// A joined player on a team takes the first free ship of that team; if the team has
			// none left (PlayerTeams is never set, so all are team 0), the first free ship.
			if (MultiPlayerStaticData.PlayersJoined[i] && MultiPlayerStaticData.PlayerTeams[i] != -1) // On a team
			{
				int Team = MultiPlayerStaticData.PlayerTeams[i];

				SpaceShip thisShip = GetFreeShip(Team);
				// -10 is the wildcard team, which GetFreeShip matches against any ship.
				if (thisShip == null) thisShip = GetFreeShip(-10);
				thisShip.PlayerID = i;
				unfilledPlayers[i] = false;
				thisShip.RefreshPlayerID();
			}
		}

		// For example, if players 0 and 2 were seated above, the next two free ships get IDs 1 and
		// 3. A ship left over when no ID is unseated is still taken, so the loop ends.
		for(SpaceShip freeShip = GetFreeShip(-10); freeShip != null; freeShip = GetFreeShip(-10))
		{
			for (int i = 0; i < unfilledPlayers.Length; i++)
			{
				if (unfilledPlayers[i])
				{
					freeShip.PlayerID = i;
					freeShip.RefreshPlayerID();
					unfilledPlayers[i] = false;
					break;
				}
			}
		}

		// Only the IDs seated this round have a team; the others stay -1.
		teamIDs = new int[] { -1, -1, -1, -1 };
		for (int i = 0; i < Players.Length; i++)
		{
			teamIDs[Players[i].PlayerID] = Players[i].TeamID;
		}

		if (MultiPlayerStaticData.BigShips > 0)
		{
			for (int i = 0; i < Players.Length; i++)
			{
				Players[i].transform.localScale = Vector3.one * 1.75f;
			}
		}
	}

	private SpaceShip GetFreeShip(int team)
	{
		for (int i = 0; i < _AvailableShips.Length; i++)
		{
			if (_AvailableShips[i] != null && (_AvailableShips[i].TeamID == team || team == -10))
			{
				SpaceShip shipToReturn = _AvailableShips[i];
				_AvailableShips[i] = null;
				return shipToReturn;
			}
		}
		return null;
	}



	// Update is called once per frame
	void Update ()
	{
		// The clock only runs while input is unlocked. It is held at zero once it runs out, which
		// the expiry check in Start relies on.
		if (!_Logic.IsInputLocked())
			gameTime -= Time.deltaTime;

		if (gameTime < 0.0f)
		{
			gameTime = 0.0f;
		}
	}

	public static int GetPlayerTeam(int player)
	{
		return teamIDs[player];
	}

	public int GetScoreByTeam(int team)
	{
		// Team mates gain points together in GoalScored, so the first owner's count stands for the
		// team.
		int PlayerID = Goals[team].Players[0].PlayerID;
		return scores[PlayerID];
	}

	public void GoalScored(SpaceBallGoal goal)
	{
		// For example, a goal owned by IDs 0 and 1 adds one to scores[2] and scores[3].
		for (int i = 0; i < scores.Length; i++)
		{
			bool isTeam = false;
			for (int l = 0; l < goal.Players.Length; l++)
			{
				if (goal.Players[l].PlayerID == i)
				{
					isTeam = true;
				}
			}
			if (!isTeam)
			{
				scores[i]++;
			}
		}
		newRound = true;
	}

	public SpaceBallGoal FindClosestGoal(int playerID)
	{
		// Skips goals the asking player owns and returns the remaining goal nearest the ball by
		// squared distance. If every goal is skipped, Goals[0] is returned.
		float Closest = 10000000000.0f;
		SpaceBallGoal ClosestGoal = Goals[0];
		int count = 0;
		for (int i = 0; i < Goals.Length; i++)
		{
			bool matchPlayerID = false;
			int j = 0;
			for (j = 0; j < Goals[i].Players.Length;j++)
			{
				if (Goals[i].Players[j].PlayerID == playerID)
				{
					matchPlayerID = true;
				}
			}
			if (matchPlayerID)
				continue;

			Vector3 pos = SpaceBall.transform.position - Goals[i].transform.position;
			if (pos.sqrMagnitude < Closest)
			{
				Closest = pos.sqrMagnitude;
				ClosestGoal = Goals[i];
				count = i;
			}
		}
		
			
			return ClosestGoal;
		
	}

	public Vector3 GetActionCentre()
	{
		Vector3 ActionCentre;
		float minX = SpaceBall.transform.position.x;
		float maxX = SpaceBall.transform.position.x;
		float minY = SpaceBall.transform.position.y;
		float maxY = SpaceBall.transform.position.y;
		for(int i = 0; i < Players.Length; i++)
		{
			minX = Mathf.Min( Players[i].transform.position.x,minX);
			maxX = Mathf.Max( Players[i].transform.position.x,maxX);
			minY = Mathf.Min( Players[i].transform.position.y, minY);
			maxY = Mathf.Max( Players[i].transform.position.y, maxY);
		}

		// Centre of the x/y box around the ball and all ships: with the ball at x 0 and ships at x
		// -10 and 30, the centre x is 10.
		ActionCentre = new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0.0f);
		return ActionCentre;
	}

	public SpaceShip FindTeamMate(int team,int playerID)
	{
		for (int i = 0; i < Players.Length; i++)
		{
			if (Players[i].PlayerID != playerID && Players[i].TeamID == team)
			{
				return Players[i];
			}
		}
		return null;
	}
}
