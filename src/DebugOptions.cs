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
		bool check11 = (_Controls.X < -0.1f && prevX > -0.1f);
		bool check12 = (_Controls.X > 0.1f && prevX < 0.1f);

	


		// Each step expects a left (check11) or right (check12) flick, and a wrong flick drops
		// back to state 0. The sequence is L R L L R R L L L R R, then R or L picks the action.
		switch(_State)
		{
		case 0:
			if(check11)
				_State = 1;
			break;
		case 1:
			if(check12)
				_State = 2;
			if(check11)
				_State = 0;
			break;
		case 2:
			if( check11)
				_State = 3;
			if( check12)
				_State = 0;
			break;
		case 3:
			if( check11)
				_State = 4;
			if( check12)
				_State = 0;
			break;
		case 4:
			if( check12)
				_State = 5;
			if( check11)
				_State = 0;
			break;
		case 5:
			if( check12)
				_State = 6;
			if( check11)
				_State = 0;
			break;
		case 6:
			if( check11)
				_State = 7;
			if( check12)
				_State = 0;
			break;
		case 7:
			if( check11)
				_State = 8;
			if( check12)
				_State = 0;
			break;
		case 8:
			if( check11)
				_State = 9;
			if( check12)
				_State = 0;
			break;
		case 9:
			if( check12)
				_State = 10;
			if( check11)
				_State = 0;
			break;
		case 10:
			if( check12)
				_State = 11;
			if( check11)
				_State = 0;
			break;
		case 11:
			if( check12)
				_State = 12;
			if( check11)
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
