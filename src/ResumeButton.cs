using UnityEngine;

public class ResumeButton : BaseButton
{
	// Use this for initialization
	void Start ()
	{
		this.BaseInit();
	}
	
	public override void OnPress()
	{
		base.OnPress();
		// Assumes a PauseMenu is present in the scene.
		GameObject.FindObjectOfType<PauseMenu>().ForceOff();

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
