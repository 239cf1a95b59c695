using UnityEngine;

public class DebugOptions : MonoBehaviour {

	controls _Controls;
	public bool _forceReset = false;
	public static bool CheatModeActive = false;

	int _State = 0;

	float prevX;

	void Awake()
	{
		// Set in the inspector to wipe saved progress before any Start runs.
		if(_forceReset)
		{
			LevelUnlockLogic.NewGame();
			LevelUnlockLogic.Init();
		}
	}

	void Start () {
		_Controls = new controls();

	}
	
	// Update is called once per frame
	void Update () {
	
		_Controls.Update();

		// Edge triggers: true only on the frame X crosses past ±0.1, so holding the stick counts
		// once.
		bool flickLeft = (_Controls.X < -0.1f && prevX > -0.1f);
		bool flickRight = (_Controls.X > 0.1f && prevX < 0.1f);

	


		// Each step expects a left (flickLeft) or right (flickRight) flick, and a wrong flick drops
		// back to state 0. The sequence is L R L L R R L L L R R, then R or L picks the action.
		switch(_State)
		{
		case 0:
			if(flickLeft)
				_State = 1;
			break;
		case 1:
			if(flickRight)
				_State = 2;
			if(flickLeft)
				_State = 0;
			break;
		case 2:
			if( flickLeft)
				_State = 3;
			if( flickRight)
				_State = 0;
			break;
		case 3:
			if( flickLeft)
				_State = 4;
			if( flickRight)
				_State = 0;
			break;
		case 4:
			if( flickRight)
				_State = 5;
			if( flickLeft)
				_State = 0;
			break;
		case 5:
			if( flickRight)
				_State = 6;
			if( flickLeft)
				_State = 0;
			break;
		case 6:
			if( flickLeft)
				_State = 7;
			if( flickRight)
				_State = 0;
			break;
		case 7:
			if( flickLeft)
				_State = 8;
			if( flickRight)
				_State = 0;
			break;
		case 8:
			if( flickLeft)
				_State = 9;
			if( flickRight)
				_State = 0;
			break;
		case 9:
			if( flickRight)
				_State = 10;
			if( flickLeft)
				_State = 0;
			break;
		case 10:
			if( flickRight)
				_State = 11;
			if( flickLeft)
				_State = 0;
			break;
		case 11:
			if( flickRight)
				_State = 12;
			if( flickLeft)
				_State = 13;
			break;

		// Waits until X is exactly 0, then wipes progress and quits.
		case 12:
	
			if(_Controls.X == 0.0f)
			{
				LevelUnlockLogic.NewGame();
				Application.Quit();
				_State = 0;
			}
			break;
		// Turns on cheat mode and unlocks every level, then starts the sequence over.
		case 13:
				CheatModeActive = true;
				LevelUnlockLogic.UnlockAllLevels();
				_State = 0;
				break;
		}

		prevX = _Controls.X;
	}
}
