/*
 * Samples one player's input each time Update is called, reading the axis and button names in that
 * player's row of InputMappings and exposing them as public fields. GatedJump and GatedFly are
 * true only on the first frame a button is pressed. While _locked is set, every output is forced
 * to zero or false. After unlocking, X and Jump stay suppressed until Fire1 is released, so a
 * press held over from the lock does not count as a new jump.
 */
using UnityEngine;

public class controls {
	/// <summary>
	/// Each value is used as a column index into InputMappings, so its order must match the
	/// columns.
	/// </summary>
	enum eInputNames {
		eFire1,
		eFire2,
		eRBumper,
		eLBumper,
		eHorizontal,
		eHorizontal2,
		eVertical,
		eVertical2,
		ePadHorizontal,
		ePadVertical,
		eTrigger
	};
	public controls()
	{
		_CameraOffset = Vector3.zero;
	}
	
	public float X;
	public float Y;
	public bool Jump, Fly;
	public bool _locked = false;
	public bool GatedJump;
	bool prevJump = false;
	public bool GatedFly;
	bool prevFly = false;
	bool PrevLocked = false;
	public Vector3 _CameraOffset;
	/// <summary>
	/// Selects the InputMappings row, so it must be 0 to 3.
	/// </summary>
	public int PlayerID;
	public bool Throw;
	/// <summary>
	/// Each string must name an axis or button that exists in the project's input settings, or
	/// Unity's Input calls fail for that name.
	/// </summary>
	string[,] InputMappings = {
		{	"Fire1",	 		//eFire1,
			"Fire2",			//eFire2,
			"RBumber",			//eRBumper,
			"LBumber",		//eLBumper,
			"Horizontal",		//eHorizontal,
			"Horizontal2",		//eHorizontal2,
			"Vertical",		//eVertical,
			"Vertical2",		//eVertical2,
			"DPadP1X",
			"DPadP1Y",
			"P1Trigger"
		},
		{	"P2Fire1",	 		//eFire1,
			"P2Fire2",			//eFire2,
			"P2RBumber",			//eRBumper,
			"P2LBumber",		//eLBumper,
			"P2Horizontal",		//eHorizontal,
			"P2Horizontal2",	//eHorizontal2,
			"P2Vertical",		//eVertical,
			"P2Vertical2",		//eVertical2,
			"DPadP2X",
			"DPadP2Y",
			"P2Trigger"
		},
		{	"P3Fire1",	 		//eFire1,
			"P3Fire2",			//eFire2,
			"P3RBumber",			//eRBumper,
			"P3LBumber",		//eLBumper,
			"P3Horizontal",		//eHorizontal,
			"P3Horizontal2",	//eHorizontal2,
			"P3Vertical",		//eVertical,
			"P3Vertical2",		//eVertical2,
			"DPadP3X",
			"DPadP3Y",
			"P3Trigger"
		},
		{	"P4Fire1",	 		//eFire1,
			"P4Fire2",			//eFire2,
			"P4RBumber",			//eRBumper,
			"P4LBumber",		//eLBumper,
			"P4Horizontal",		//eHorizontal,
			"P4Horizontal2",		//eHorizontal2,
			"P4Vertical",		//eVertical,
			"P4Vertical2",		//eVertical2,
			"DPadP4X",
			"DPadP4Y",
			"P4Trigger"
		}
	};
	
	
	
	public void Update()
	{
		if (_locked) {
			PrevLocked = true;
			X =0.0f;
			Y =0.0f;
			Jump = false;
			Fly = false;
			GatedJump = false;
			GatedFly = false;
			Throw = false;
			return;
		} else {
			// While Fire1 is still held after an unlock, only X and Jump are cleared; the other
			// fields keep the values written during the lock.
			if(PrevLocked){
				if(Input.GetButton(InputMappings[PlayerID,(int)eInputNames.eFire1])) {	//LockButton
					PrevLocked = true;
					X =0.0f;
					Jump = false;
					return;
				}else {
					PrevLocked = false;
				}
			}
		}
		
		X = Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eHorizontal]);
		
		// The second stick's two axes become a camera offset, with z at 0.
		_CameraOffset = new Vector3(Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eHorizontal2]), Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eVertical2]));
		
		
		
		// Stick and pad are doubled and summed, then clamped, so half deflection already gives
		// full speed; for example stick 0.3 plus pad 0.4 gives 1.4, which clamps to 1.
		X = 2*Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eHorizontal]);
		X +=2* Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.ePadHorizontal]);
		
		X = Mathf.Clamp(X, -1.0f, 1.0f);
		
		Y = 2*Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eVertical]);
		Y +=2* Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.ePadVertical]);
		Y = Mathf.Clamp(Y, -1.0f, 1.0f);
		Jump = Input.GetButton(InputMappings[PlayerID,(int)eInputNames.eFire1]) || Input.GetButton(InputMappings[PlayerID,(int)eInputNames.eLBumper]);
		// Fly holds while Fire2 is down or the trigger axis is past 0.5.
		Fly = Input.GetButton(InputMappings[PlayerID,(int)eInputNames.eFire2]) || Input.GetAxis(InputMappings[PlayerID,(int)eInputNames.eTrigger]) >0.5f;
		
		GatedJump = false;
		// Rising edge only: a press held for three frames gives true, false, false.
		if (Jump == true && prevJump == false) {
			GatedJump = true;
		}
		prevJump = Jump;
		
		GatedFly = false;
		if (Fly == true && prevFly == false) {
			GatedFly = true;
		}
		prevFly = Fly;
		
		Throw = Input.GetButton(InputMappings[PlayerID,(int)eInputNames.eRBumper]);
		
	}
}
