/*
 * Moves a highlight cursor over a fixed set of BaseButtons. Start numbers the buttons and parks
 * the cursor on the first one. Each Update, Fire1 calls the current button's OnPress and then
 * OnPressRelease, stick or d-pad input moves the cursor one button per push, and the selected
 * button's scale pulses. SelectButtonInDir picks the nearest button lying roughly in the pushed
 * direction, and each move clears the Triggered flag of the button left behind.
 */
using UnityEngine;

public class MenuSelecter : MonoBehaviour {

	public BaseButton[] _Buttons;
	
	BaseButton _currentButton;
	
	MenuSoundEffects _sounds;
	
	public int GetCurrentButtonIndex()
	{
		return _currentButton.buttonIndex;
	}
	
	// Use this for initialization
	void Start () {
		// Needs at least one button; the cursor starts on the first one, offset 0.1 along the
		// world forward axis.
		_currentButton = _Buttons[0];
		transform.position = _currentButton.transform.position + Vector3.forward * 0.1f;
		
		_sounds = GameObject.FindObjectOfType(typeof(MenuSoundEffects)) as MenuSoundEffects;
		
		for (int i=0; i<_Buttons.Length; i++)
		{
			// Buttons are numbered by their array position, which GetCurrentButtonIndex reports
			// back.
			_Buttons[i].buttonIndex = i;
		}
	}
	
	/// <summary>
	/// True only while no direction is held, so a held stick or d-pad moves the cursor by one
	/// button per push.
	/// </summary>
	bool _reset = true;
	
	float _menuTime = 0.0f;	
	
	// Update is called once per frame
	void Update () {
		//Unselect previous
		_currentButton.Selected = false;
		
		BaseButton oldButton = _currentButton;
		
		_menuTime += MenuTime.deltaTime;
		
		// Wraps the pulse clock at 2π to keep the value small.
		if (_menuTime > Mathf.PI * 2.0f){
			_menuTime = 0.0f;	
		}
		
		
		if (Input.GetButtonDown("Fire1"))
		{
			_currentButton.OnPress();
			// Both press handlers run in the same frame; the select sound plays once per button
			// until the cursor moves, because Triggered is cleared on the button left behind.
			_currentButton.OnPressRelease();
			
			if (_sounds != null &&_currentButton.Triggered == false)
			{
				_currentButton.Triggered = true;
				_sounds.PlaySelect();
			}
		}
		
		if (Input.GetAxisRaw("Horizontal") > 0.1f || Input.GetAxis("DPadX") > 0.1f)
		{
			if (_reset)
			{
				SelectButtonInDir(Vector3.right);
				
				
			}
			_reset = false;
		}
		else if(Input.GetAxisRaw("Horizontal") < -0.1f || Input.GetAxis("DPadX") < -0.1f)
		{
			if (_reset)
			{
				SelectButtonInDir(Vector3.left);
				
				
			}
			_reset = false;
		}
		else if(Input.GetAxisRaw("Vertical") > 0.1f || Input.GetAxis("DPadY") > 0.1f)
		{
			if (_reset)
			{
				SelectButtonInDir(Vector3.up);
				
				
			}
			_reset = false;
		}
		else if(Input.GetAxisRaw("Vertical") < -0.1f || Input.GetAxis("DPadY") < -0.1f)
		{
			if (_reset)
			{
				SelectButtonInDir(Vector3.down);
				
			}
			_reset = false;
		}
		else
		{
			_reset = true;
		}
		
		//Reset scale for all buttons
		for (int j=0; j<_Buttons.Length; j++)
		{
			_Buttons[j].transform.localScale = _Buttons[j].OriginalScale;
		}
		
		if (_currentButton != null)
		{
			// Pulse factor swings between 1.0 and 1.2 around 1.1, applied to the button's original
			// scale.
			float s = 1.1f + 0.1f * Mathf.Sin(_menuTime * 7.0f);
			Vector3 scale = _currentButton.OriginalScale * s;
			_currentButton.transform.localScale = scale;
		}
		
		if (oldButton != _currentButton)
		{
			oldButton.Triggered = false;
		}
		
		//Set new one as selected
		_currentButton.Selected = true;
	}
	
	void SelectButtonInDir(Vector3 dir)
	{
		BaseButton oldButton = _currentButton;
		
		Transform trn = this.transform;
		// Maps the screen direction onto the selector's own axes, so navigation follows the menu's
		// orientation.
		dir = trn.right * dir.x + trn.up * dir.y + trn.forward * dir.z;
		
		
		Vector3 pos = this.transform.position;
		
		BaseButton nextButton = _currentButton;
		
		// If no button passes the direction test, nextButton stays the current one and no
		// navigation sound plays.
		float candidateDist = 9999999.0f;
		
		for (int i=0; i<_Buttons.Length; i++)
		{
			Vector3 buttonPos = _Buttons[i].transform.position;
			
			Vector3 vecToButton = buttonPos - pos;
			
			float Dist = vecToButton.magnitude;
			
			// Skips the current button and any button at the cursor's own position, whose
			// zero-length vector has no direction.
			if (Dist < 1e-09 || _Buttons[i] == _currentButton)
			{
				continue;
			}
			
			vecToButton.Normalize();
			
			// A dot above 0.5 keeps buttons within 60° of the direction: pushing right, a button
			// at (1,1) gives 0.707 and qualifies, while one at (1,2) gives 0.447 and is rejected.
			// Among the buttons that qualify, the nearest one wins.
			if (Vector3.Dot(vecToButton,dir) > 0.5f)
			{
				if (Dist < candidateDist)
				{
					candidateDist = Dist;
					nextButton = _Buttons[i];
				}
			}	
		}
		
		_currentButton = nextButton;
		this.transform.position = _currentButton.transform.position;
		
		if (oldButton != _currentButton && _sounds != null)
		{
			_sounds.PlayNav();
		}
	}

}
