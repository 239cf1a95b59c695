using UnityEngine;


public class DodgeBallManager : MonoBehaviour 
{
	public DodgeBall[] Dodgeballs;
	public GameCharacter[] Players;
	
	/// <summary>
	/// Static so scores survive a scene reload; ball counts are rebuilt every Start.
	/// </summary>
	static int[] numBalls;
	static int[] scores;
	static bool scoresSetup;

	// Use this for initialization
	void Start () 
	{
		int initialBalls = 3;
		numBalls = new int[Players.Length];
		
		// reset scores?
		if (!scoresSetup)
		{
			scores = new int[Players.Length];
		}
		scoresSetup = true;
		
		for (int i=0; i<Players.Length; ++i)
		{
			numBalls[i] = initialBalls;	
		}

	}

	//Resets player control scores when scene restarted
	public static void Reset() {
		scoresSetup = false;
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public static int GetNumBalls(GameCharacter player)
	{
		return numBalls[player.PlayerID];
	}

	public static int GetNumBalls(int playerID)
	{
		return numBalls[playerID];
	}

	public void PlayerHit(DodgeBall ball, GameCharacter player)
	{
	    // Kill may not take effect (e.g. shield), so scoring only happens when the player ended up
	    // dead.
	    player.Kill();

		// add to score?
		if (!player.alive)
		{
			// Hitting yourself costs a point; otherwise the thrower gains one.
			if (player == ball.Owner)
			{
				scores[player.PlayerID]--;
			}
			else
			{
				scores[ball.Owner.PlayerID]++;
			}
		}
	}

	public static int GetNumPlayers()
	{
		return scores.Length;
	}
	
	public static int GetScore(int playerID)
	{

		return scores[playerID];
	}


	public void BallCollected(DodgeBall ball, GameCharacter player)
	{
		// Each player holds at most 10 balls; at the cap the ball stays on the ground.
		if(numBalls[player.PlayerID] <10)
		{
			// for this ball allocate to this player
			for (int i=0; i<Dodgeballs.Length; ++i)
			{
				if (Dodgeballs[i] == ball)
				{
					numBalls[player.PlayerID]++;
					ball.ballState =DodgeBall.DodgeBallState.eBallInactive;
				}
			}
		}
	}

	public bool RequestThrow(GameCharacter player)
	{
		if (numBalls[player.PlayerID] > 0)
		{
			// we are allowed to activate an "unused ball"
			return true;
		}

		return false;
	}

	public void ThrowBall(Vector3 vel, Vector3 from, GameCharacter player)
	{
		// is it the controllers responsibilty to determine when we can throw?
		if (numBalls[player.PlayerID] > 0)
		{
			numBalls[player.PlayerID]--;
			// Assumes an inactive ball exists once a count is above zero; null would throw here.
			DodgeBall ball = GetInactiveBall();
			ball.Throw(vel, from, player);
		}
	}

	public Vector3 GetActionCentre()
	{
		Vector3 ActionCentre = Vector3.zero;

		Bounds bounds = new Bounds(Vector3.zero , Vector3.zero);
		for (int i=0; i<Players.Length; ++i)
		{
			bounds.Encapsulate(Players[i].transform.position);
			ActionCentre += Players[i].transform.position;
		}

		// ActionCentre is not returned; the result is the centre of the bounds, which also include
		// the origin.
		ActionCentre *= Players.Length;

		return bounds.center;
	}

	DodgeBall GetInactiveBall()
	{
		for (int i=0; i<Dodgeballs.Length; ++i)
		{
			if (Dodgeballs[i].ballState == DodgeBall.DodgeBallState.eBallInactive)
			{
				// found one!
				return Dodgeballs[i];
			}
		}
		
		return null;
	}

}
