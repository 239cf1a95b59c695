/*
 * Lets a selected menu button change one multiplayer setting with left and right input. Start
 * copies the stored setting into value. Each Update while Selected moves value one step per push,
 * then clamps or wraps it and writes it straight back to MultiPlayerStaticData.
 */
using UnityEngine;

public class MPConfigValue : BaseButton {
	
	public enum MPOptionType { PointsToWin, NumLaps, AIToggle, MatchTime, SideForce, Pickups, PopsToWin, ShipSize };
	public MPOptionType _Type;
	
	/// <summary>
	/// Gives one step per push: it is set only when input sits inside the ±0.1 dead zone and is
	/// cleared after each step, so a held direction changes value once. It starts false, so input
	/// must rest once before the first step.
	/// </summary>
	bool gate = false;
	
	int value = 1;
	
	// Use this for initialization
	void Start () {
		
		if (_Type == MPOptionType.PointsToWin)
		{
			value = MultiPlayerStaticData.NumPointsToWin;
		}
		
		if (_Type == MPOptionType.PopsToWin)
		{
			value = MultiPlayerStaticData.NumPopToWin;
		}
		
		if (_Type == MPOptionType.NumLaps)
		{
			value = MultiPlayerStaticData.NumLapsToWin;
		}
		
		if (_Type == MPOptionType.AIToggle)
		{
			value = (MultiPlayerStaticData.AutoAI == false) ? 0 : 1;
		}
		
		if (_Type == MPOptionType.MatchTime)
		{
			// Match time is kept as 30-second steps, so 90 seconds gives 3; integer division drops
			// remainders, so 100 seconds also gives 3.
			value = MultiPlayerStaticData.MatchTime / 30;
		}
		
		if (_Type == MPOptionType.SideForce)
		{
			value = (MultiPlayerStaticData.AddSideResistance == false) ? 0 : 1;
		}
		
		if (_Type == MPOptionType.Pickups)
		{
			value = (MultiPlayerStaticData.EnablePickups == false) ? 0 : 1;
		}
		
		if (_Type == MPOptionType.ShipSize)
		{
			value = MultiPlayerStaticData.BigShips;
		}
		
			
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Selected)
		{
			//Value controls
			if (Input.GetAxis("Horizontal") < -0.1f || Input.GetAxis("DPadX") < -0.1f)
			{
				if (gate)
				{
					value--;
					gate = false;
				}
			}
			else 
			if (Input.GetAxis("Horizontal") > 0.1f || Input.GetAxis("DPadX") > 0.1f)
			{
				if (gate)
				{
					value++;
					gate = false;
				}
			}
			else
			{
				gate = true;
			}
	
			//Range Checks for range types
			if (_Type == MPOptionType.PointsToWin)
			{
				// Clamping and storing run on every selected frame, not only on change, so the
				// stored count always ends up within 1 to 10.
				value = Mathf.Clamp(value, 1, 10);
				MultiPlayerStaticData.NumPointsToWin = value;
			}
			
			if (_Type == MPOptionType.PopsToWin)
			{
				value = Mathf.Clamp(value, 1, 10);
				MultiPlayerStaticData.NumPopToWin = value;
			}
			
			if (_Type == MPOptionType.NumLaps)
			{
				value = Mathf.Clamp(value, 1, 9);
				MultiPlayerStaticData.NumLapsToWin = value;
			}
			
			//Binary Bools
			if (_Type == MPOptionType.AIToggle)
			{
				// Toggles wrap both ways: from 0 a left push gives -1, which becomes 1; from 1 a
				// right push gives 2, and 2 % 2 is 0, so either direction flips the setting.
				if (value < 0)
				{
					value = 1;
				}
			
				value = value % 2;
				MultiPlayerStaticData.AutoAI = (value <= 0) ? false : true;
			}
			
			if (_Type == MPOptionType.MatchTime)
			{
				//Range validation
				value = Mathf.Clamp(value, 1, 5);
				
				// Steps 1 to 5 store 30 to 150 seconds; for example, step 3 writes 90.
				MultiPlayerStaticData.MatchTime = value * 30;
			}
			
			if (_Type == MPOptionType.SideForce)
			{
				if (value < 0)
				{
					value = 1;
				}
			
				value = value % 2;
				MultiPlayerStaticData.AddSideResistance = (value <= 0) ? false : true;
			}
			
			if (_Type == MPOptionType.Pickups)
			{
				if (value < 0)
				{
					value = 1;
				}
			
				value = value % 2;
				MultiPlayerStaticData.EnablePickups = (value <= 0) ? false : true;
			}
			
			if (_Type == MPOptionType.ShipSize)
			{
				if (value < 0)
				{
					value = 1;
				}
			
				value = value % 2;
				MultiPlayerStaticData.BigShips = value;
			}
		}
	}
}
