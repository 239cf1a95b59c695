/*
 * Drives a computer volleyball character. Update builds movement, jump, throw and camera values
 * from the ball. GetAIControls copies them into the character's input unless a human holds that
 * slot or input is locked.
 */
using UnityEngine;

public class SpaceVolleyAI : BaseManAI
{

	SpaceVolleyManager _manager;
	CharacterController2D ourPlayer;
	CharacterController2D[] allCharacters;


	GravityCentre GravCentre;
	// Use this for initialization
	void Start () 
	{
		GravCentre = FindObjectOfType<GravityCentre>(); 
		allCharacters = FindObjectsOfType<CharacterController2D>();
		ourPlayer = GetComponent<CharacterController2D>();
		_manager = FindObjectOfType<SpaceVolleyManager>();
	}

	public override void GetAIControls(ref controls _InOutControls)
	{
		if (MultiPlayerStaticData.PlayersJoined[_InOutControls.PlayerID] || _InOutControls._locked)
			return;

		_controls.PlayerID = _InOutControls.PlayerID;
		_InOutControls.X = _controls.X;
		_InOutControls.Y = _controls.Y;
		_InOutControls.Jump = _controls.Jump;
		_InOutControls._CameraOffset = _controls._CameraOffset;
		_InOutControls.Throw = _controls.Throw;
	
	}
	// Update is called once per frame
	void Update () 
	{
		Vector3 ball = _manager.GetBallPos();
		bool left = false;
		// Opposite x signs put the ball on the other side of x = 0, and the AI then shadows the
		// mirrored position; otherwise it aims where the ball will be 0.2 s ahead.
		if (transform.position.x * ball.x < 0)
		{
			ball.x = -ball.x;
		}
		else
		{
			
			Vector3 vel = _manager.GetBallVel();
			ball = ball  + vel * 0.2f;
		}


		
		Vector3 ballVel = _manager.GetBallVel();
		
		_controls.Throw = true;
		_controls.Jump = false;
		Vector3 Dir = ball-transform.position;
		bool leaveToTeamMate = false;
		GameCharacter teamMate = _manager.GetTeamMate(ourPlayer);
		if(teamMate)
		{
			Vector3 teamMateDist = teamMate.transform.position - ball;
			float dist = teamMateDist.sqrMagnitude;
			float dist2 = Dir.sqrMagnitude;
			// These are squared distances: if the team mate is nearer the ball, this character
			// stands still.
			if(dist < dist2)
				leaveToTeamMate = true;
		}

		Vector3 GravDir = GravCentre.GravDir(transform.position);
		Vector3 posOnBall = _manager.GetBallPos() - transform.position;
		if(leaveToTeamMate)
		{
			_controls.X = 0;
			_controls.Y = 0;
		}
		else
		{
			// The character jumps when the ball moves toward it, is within 20 units and is more
			// than 35 from the origin.
			if(Vector3.Dot(ballVel,-Dir) > 0 && Dir.magnitude < 20 && ball.magnitude > 35)
			{
				_controls.Jump = true;
			}
			else
			{
				_controls.Jump = false;
			}
			Dir.Normalize();
			// Removing the gravity component leaves a direction along the ground.
			Dir -= Vector3.Dot(GravDir,Dir) * GravDir;
			Dir.Normalize();
			if(left)
			{
				Dir = -Dir;
			}
			_controls.X = Dir.x;
			_controls.Y = Dir.y;
		}

		Vector3 GDir = GravCentre.GravDir(ball);
		Vector3 DownDir = Vector3.Cross(GDir,Vector3.forward);
		DownDir.Normalize();
		Vector3 CameraDir = Vector3.zero;
		if (ball.y * ball.x < 0)
		{
			// no flip
		}
		else
		{ // ball.y*ball.x >= 0 flip
			DownDir = -DownDir;
		}
		
		CameraDir = (DownDir + GravDir * 0.2f).normalized;
		if (ourPlayer.IsServing())
		{
			// While serving, the camera offset is lengthened by 1.35.
			CameraDir *= 1.35f;
		}
		_controls._CameraOffset = CameraDir;
	}
}
