using UnityEngine;

public class FrontEndButton : BaseButton
{
	

	// Use this for initialization
	void Start()
	{
		BaseInit();

	}
	
	// Update is called once per frame
	void Update()
	{
	




	}

	public override void OnPressRelease()
	{
		// Returns to the main menu scene by name.
		Application.LoadLevel("FrontEnd");
	}
}
