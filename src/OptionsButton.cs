using UnityEngine;

public class OptionsButton : BaseButton 
{
	// Use this for initialization
	void Start () 
	{
		BaseInit();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}


	public override void OnPressRelease()
	{
		// The scene must be listed in the build settings to load by name.
		Application.LoadLevel("OptionsScreen");
	}
}
