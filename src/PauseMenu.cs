/*
 * Opens and closes the pause menu on the Menu button. Opening happens only when
 * LevelLogic.CanPause allows it, while closing always happens, and each pairs with Pause or
 * UnPause. ForceOff closes the menu from code and does nothing if it is already closed, so UnPause
 * is not called twice.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	public Transform MenuBG;


	bool _MenuOn;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetButtonDown("Menu"))
		{
			if(_MenuOn == false)
			{
				if(FindObjectOfType<LevelLogic>().CanPause())
				{
					MenuBG.gameObject.SetActive(true);
					_MenuOn = true;
					FindObjectOfType<LevelLogic>().Pause();
				}
			}
			else if(_MenuOn == true)
			{
				MenuBG.gameObject.SetActive(false);
				_MenuOn = false;
				FindObjectOfType<LevelLogic>().UnPause();
			}
		}
	}

	public void ForceOff()
	{
		if(_MenuOn == true)
		{
			MenuBG.gameObject.SetActive(false);
			_MenuOn = false;
			FindObjectOfType<LevelLogic>().UnPause();
		}
	}
}
