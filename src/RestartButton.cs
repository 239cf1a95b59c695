using UnityEngine;

public class RestartButton : BaseButton
{
// Use this for initialization
	void Start ()
	{
		this.BaseInit();
	}
	
	public override void OnPress()
	{
		base.OnPress();
		// Resets level data before reloading the same scene, so it does not carry over.
		GameObject.FindObjectOfType<LevelLogic>().ResetLevelData();
		Application.LoadLevel(Application.loadedLevel);

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
