using UnityEngine;

public class OptionToggle : BaseButton 
{
	public OptionType _Type;


	/// <summary>
	/// Separate type from OptionDisplay.OptionType despite matching members.
	/// </summary>
	public enum OptionType
	{
		Music,
		Sound
	}
	// Use this for initialization
	void Start () 
	{
		BaseInit();
	}
	
	/// <summary>
	/// Switches its own volume between full and off; sound is applied at once, as the sound
	/// scripts do in Start, and the save keeps both.
	/// </summary>
	public override void OnPressRelease()
	{
		if (_Type == OptionType.Music)
		{
			GameOptions.MusicVol = (GameOptions.MusicVol > 0.0f) ? 0.0f : 1.0f;
		}
		else
		{
			GameOptions.SoundVol = (GameOptions.SoundVol > 0.0f) ? 0.0f : 1.0f;
			AudioListener.volume = GameOptions.SoundVol;
		}
	}
	// Update is called once per frame
	void Update () 
	{
	}
}
