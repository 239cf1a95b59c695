/*
 * Text label for one player slot on a join screen. Start loads localised strings, resets every
 * slot's join flag through MultiPlayerStaticData.Init, and shows the first flash. Every FlashTime
 * seconds, Update alternates the label between the join prompt and either AI or Off, depending on
 * AutoAI. Pressing the slot's fire button marks the slot joined in the shared static data; after
 * that the label reads Human and ShowFlashInfo leaves it unchanged.
 */
using UnityEngine;

public class MultiPlayerJoinButton : MonoBehaviour
{
	public float FlashTime;
	bool _state;

	string AIText;
	string JoinText;
	string HumanText;
	string OffText;

	float _flashTimer = 1;

	public int PlayerID;

	// Use this for initialization
	void Start ()
	{
		AIText = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.AI);
		JoinText = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.A_TO_JOIN);
		HumanText = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Human);
		OffText = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Off);

		MultiPlayerStaticData.Init();

		_flashTimer = FlashTime;
		ShowFlashInfo();
	}

	void Update()
	{
		_flashTimer -= Time.deltaTime;
		if(_flashTimer < 0)
		{
			ShowFlashInfo();
			_flashTimer = FlashTime;
		}

		if(PlayerButtonPressed())
		{
			// A slot only ever becomes joined here; nothing in this class clears it.
			MultiPlayerStaticData.PlayersJoined[PlayerID] = true;
		}

		if(MultiPlayerStaticData.PlayersJoined[PlayerID])
		{
			GetComponent<TextMesh>().text = HumanText;	
		}
	}

	bool PlayerButtonPressed()
	{
		bool isPressed = false;
		// IDs 0 to 3 map to Fire1 through P4Fire1; any other ID never reads as pressed.
		switch(PlayerID)
		{
		case 0:
			isPressed = Input.GetButton("Fire1");
			break;
		case 1:
			isPressed = Input.GetButton("P2Fire1");
			break;
		case 2:
			isPressed = Input.GetButton("P3Fire1");
			break;
		case 3:
			isPressed = Input.GetButton("P4Fire1");
			break;
		}
		return isPressed;
	}

	void ShowFlashInfo()
	{
		if(MultiPlayerStaticData.PlayersJoined[PlayerID])
			return;
		// _state starts false, so the first call shows the join prompt, the next shows AI or Off,
		// and so on.
		if(_state)
		{
			if(MultiPlayerStaticData.AutoAI)
			{
				GetComponent<TextMesh>().text = AIText;
			}
			else
			{
				GetComponent<TextMesh>().text = OffText;
			}
		}
		else
		{
			GetComponent<TextMesh>().text = JoinText;
		}
		_state = !_state;
	}
}
