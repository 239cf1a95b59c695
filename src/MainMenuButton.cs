using UnityEngine;

public class MainMenuButton : BaseButton {
	
	// Use this for initialization
	void Start () {
		BaseInit();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	
	/// <summary>
	/// Saves unlock progress before leaving, since loading Init discards this scene.
	/// </summary>
	public override void OnPressRelease ()
	{
		LevelUnlockLogic.Save();
		Application.LoadLevel("Init");
	}
}
