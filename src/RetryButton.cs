using UnityEngine;

public class RetryButton : BaseButton
{
 	public GameLevelType _levelType;

	// Use this for initialization
	void Start ()
	{
		this.BaseInit();
	}
	
	// Update is called once per frame
	void Update ()
	{
		

	}
	
	public override void OnPressRelease()
	{
		// Saves progress before reloading the current level by name.
		LevelUnlockLogic.Save();
		int levelToBoot = LevelUnlockLogic.GetCurrentLevel(_levelType);
		LevelUnlockLogic.SetCurrentLevel(levelToBoot, _levelType );
		Application.LoadLevel(LevelUnlockLogic.LevelNames[levelToBoot]);

	}
}
