using UnityEngine;

/// <summary>
/// Runs a space volley match: two teams (CharacterController2D.TeamID 0 and 1) on either side of
/// x = 0. Each round starts with a serve and ends when the ball first touches the arena; the team
/// across the net from where it came down scores. A round over reloads the scene, so the match
/// lives in static state until Reset.
/// </summary>
public class SpaceVolleyManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by team. Static so they survive the reload between rounds.
	/// </summary>
	static int[] scores = new int[2];
	/// <summary>
	/// The team that won the last point serves the next round; team 0 opens the match.
	/// </summary>
	static int servingTeam = 0;

	/// <summary>
	/// Racket to ball distance within which a swing connects. A serve toss sits about 3.5 away.
	/// </summary>
	const float HitReach = 5f;

	CharacterController2D[] _Players;
	SpaceVolleyBall _Ball;
	Rigidbody _BallBody;
	CharacterController2D _Server;
	int _LeftTeam = 0;
	bool _Held = false;
	bool _RoundOver = false;

	public static void Reset()
	{
		scores = new int[2];
		servingTeam = 0;
	}

	// Use this for initialization
	void Start () 
	{
		// A finished match left its score for the post game screen; the next one starts afresh.
		if (MatchOver())
			Reset();

		_Players = FindObjectsOfType<CharacterController2D>();
		_Ball = FindObjectOfType<SpaceVolleyBall>();
		_BallBody = _Ball.GetComponent<Rigidbody>();

		// The team standing at negative x owns that side, the other team the positive side.
		for (int i = 0; i < _Players.Length; i++)
		{
			if (_Players[i].transform.position.x < 0)
				_LeftTeam = _Players[i].TeamID;
		}

		// The serving team's lowest PlayerID serves, with the ball held over them until it is hit.
		for (int i = 0; i < _Players.Length; i++)
		{
			if (_Players[i].TeamID == servingTeam && (_Server == null || _Players[i].PlayerID < _Server.PlayerID))
				_Server = _Players[i];
		}
		_Server.SetServing();
		_Held = true;
		_BallBody.isKinematic = true;
		HoldBall();
	}
	
	void FixedUpdate () 
	{
		HoldBall();
	}

	void HoldBall()
	{
		if (_Held)
		{
			// clamp to 2D, as the characters are
			Vector3 pos = _Server.GetServeBallPos();
			pos.z = 0f;
			_BallBody.velocity = Vector3.zero;
			_Ball.transform.position = pos;
		}
	}

	public string GetIntroText()
	{
		return scores[0] + " - " + scores[1];
	}

	public bool RoundOver()
	{
		return _RoundOver;
	}

	public bool MatchOver()
	{
		int win = MultiPlayerStaticData.NumPointsToWin;
		return scores[0] >= win || scores[1] >= win;
	}

	/// <summary>
	/// The team with the higher score, 0-based; a tie gives team 0.
	/// </summary>
	public static int GetWinner()
	{
		return (scores[1] > scores[0]) ? 1 : 0;
	}

	/// <summary>
	/// Within reach of the racket, while the rally is live; a held ball is only the server's.
	/// </summary>
	public bool CanHit(Vector3 racketPos, Vector3 dir, CharacterController2D player)
	{
		if (_RoundOver || (_Held && player != _Server))
			return false;

		return (GetBallPos() - racketPos).magnitude < HitReach;
	}

	/// <summary>
	/// A hit replaces the ball's motion: the ball leaves with the given velocity.
	/// </summary>
	public void AttemptHit(Vector3 racketPos, Vector3 velocity, CharacterController2D player)
	{
		if (!CanHit(racketPos, velocity, player))
			return;

		_Held = false;
		_BallBody.isKinematic = false;
		_BallBody.velocity = velocity;
	}

	public Vector3 GetBallPos()
	{
		return _Ball.transform.position;
	}

	public Vector3 GetBallVel()
	{
		return _BallBody.velocity;
	}

	/// <summary>
	/// The first other character on the same team, or null in a 1 on 1.
	/// </summary>
	public GameCharacter GetTeamMate(CharacterController2D player)
	{
		for (int i = 0; i < _Players.Length; i++)
		{
			if (_Players[i] != player && _Players[i].TeamID == player.TeamID)
				return _Players[i];
		}
		return null;
	}

	/// <summary>
	/// Called on every frame the ball touches the arena; only the first touch of a live rally
	/// scores, for the team across the net from where the ball came down.
	/// </summary>
	public void RegisterScore(Vector3 ballPos)
	{
		if (_RoundOver || _Held)
			return;

		int sideTeam = (ballPos.x < 0) ? _LeftTeam : 1 - _LeftTeam;
		int scoringTeam = 1 - sideTeam;
		scores[scoringTeam]++;
		servingTeam = scoringTeam;
		_RoundOver = true;
	}
}
