using UnityEngine;

public class QuitAppButton : BaseButton
{
// Use this for initialization
void Start ()
{
	this.BaseInit();
	
}

// Update is called once per frame
void Update ()
{

	// Escape on release quits, the same as pressing the button.
	if(Input.GetKeyUp(KeyCode.Escape))
	{
		this.OnPressRelease();
	}

	
}

public override void OnPressRelease()
{
	Application.Quit();
}

}
