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
	
	public override void OnPressRelease()
	{
	}
	// Update is called once per frame
	void Update () 
	{
	}
}
