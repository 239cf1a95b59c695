/*
 * Drives an on-screen cursor that orbits a root transform and switches between mouse and pad
 * control. Each Update reads the scaled mouse axes. While mouse mode is off, the cursor waits
 * until the movement is large enough. While it is on, the cursor samples the mouse buttons and
 * turns mouse mode off again on Fire1 or stick input. The root is a GolfBall found in the scene if
 * there is one, otherwise the CopyParent child of the character whose PlayerID is 0. The cursor is
 * held between 5 and 10 units from the root, faces away from it, and exposes its scaled offset as
 * X and Y.
 */
using UnityEngine;

public class MouseInputSystem : MonoBehaviour
{
	public Transform MouseGraphic;
	public Transform RootPos;

	LevelLogic _logic;

	bool MouseInputActive;
	public float sensitivity = 0.25f;

	/// <summary>
	/// Offset from the root carried between frames, so the cursor follows the root as it moves; the
	/// starting one unit up is pushed out to 5 by the minimum range.
	/// </summary>
	Vector3 PrevRel = Vector3.up;

	public float X;
	public float Y;

	[HideInInspector]
	public bool LeftMouse;
	[HideInInspector]
	public bool RightMouse;

	public bool LeftAxis;
	public bool RightAxis;

	/// <summary>
	/// Gates LeftMouse so that a left button held through the intro does not count until it is
	/// released; nothing shown here sets it back to false.
	/// </summary>
	bool SafeButtons;

	void Start () 
	{
		RootPos = null;
		_logic = FindObjectOfType<LevelLogic>();
	}

	public bool IsMouseActive()
	{
		return MouseInputActive;
	}

	void SetActivity(bool mouse)
	{
		if(mouse != MouseInputActive)
		{
			if(mouse)
				MouseGraphic.gameObject.SetActive(true);
			else
				MouseGraphic.gameObject.SetActive(false);
			MouseInputActive = mouse;
		}
	}


	void Update () 
	{	
		float MouseX = sensitivity * Input.GetAxis("MouseX");
		float MouseY = sensitivity * Input.GetAxis("MouseY");

		if(_logic.IsIntroActive() == false)
		{
			if(Input.GetMouseButton(0) == false)
			{
				SafeButtons = true;
			}
		}

		if(MouseInputActive == false)
		{
			// Movement above 0.5 either way after sensitivity turns mouse mode on. With
			// sensitivity 0.25 the raw axis must exceed 2. While inactive the cursor is not moved
			// at all.
			if(Mathf.Abs(MouseX) > 0.5f || Mathf.Abs(MouseY) > 0.5f)
			{
				SetActivity(true);
			}
			else
			{
				return;
			}
		}
		else
		{
			
			// LeftMouse stays false until SafeButtons has been set after the intro.
			LeftMouse  = Input.GetMouseButton(0) && SafeButtons;
			RightMouse = Input.GetMouseButton(1);


			// Fire1, or a stick pushed past 0.1 either way on an enabled axis, hands control back
			// to the pad.
			if(Input.GetButton("Fire1"))
			{
				SetActivity(false);
			}

			if(RightAxis)
			{
				if(Mathf.Abs(Input.GetAxis("Horizontal2")) > 0.1f || Mathf.Abs(Input.GetAxis("Vertical2")) > 0.1f)
				{
					SetActivity(false);
				}
			}

			if(LeftAxis)
			{
				if(Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f || Mathf.Abs(Input.GetAxis("Vertical")) > 0.1f)
				{
					SetActivity(false);
				}
			}
		}

		//work out where to place the mouse cursor
		if(FindObjectOfType<GolfBall>())
		{
			Transform golfball = FindObjectOfType<GolfBall>().transform;
			if(golfball)
			{
				RootPos = golfball;
			}
		}
		else
		{
			if(RootPos == null)
			{
				CharacterController2D[] characters = FindObjectsOfType<CharacterController2D>();
				for(int i = 0; i < characters.Length; i++)
				{
					if(characters[i].PlayerID == 0)
					{
						RootPos = characters[i].GetComponentInChildren<CopyParent>().transform;
					}
				}
			}
		}

		// The position is rebuilt from the root plus last frame's offset, then this frame's mouse
		// motion is added, so moving the root never leaves the cursor behind.
		MouseGraphic.position = RootPos.position + PrevRel;
		MouseGraphic.position += Vector3.right * MouseX + Vector3.up * MouseY;

		Vector3 rel = MouseGraphic.position - RootPos.position;
		rel.z = 0;

		// Example: an offset of (12,0) becomes (10,0); an offset of (2,0) is pushed out to (5,0),
		// so the magnitude ends between 5 and 10.
		float maxRange = 10;
		if(rel.magnitude > maxRange)
		{
			rel = rel.normalized * maxRange;
			MouseGraphic.position = RootPos.position + rel;
		}

		float minRange = 5;
		if(rel.magnitude < minRange)
		{
			rel = rel.normalized * minRange;
			MouseGraphic.position = RootPos.position + rel;
		}

		if(rel.magnitude > 0)
		{
			Quaternion rot = Quaternion.LookRotation(Vector3.forward, rel.normalized);
			MouseGraphic.rotation = rot;
		}
		// Dividing by maxRange keeps X and Y within -1..1; an offset of (6,8) gives X 0.6 and Y
		// 0.8.
		X = rel.x / maxRange;
		Y = rel.y / maxRange;
		PrevRel = rel;

		
	}
}
