using UnityEngine;

public class NextLevelButton : BaseButton 
{
	public GameLevelType _levelType;

	// Use this for initialization
	void Start () 
	{
		BaseInit();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// Valid only if names are loaded, the next index is below maxLevels (29) and that level is
	/// unlocked.
	/// </summary>
	bool IsNextLevelValid()
	{
		bool doesValidLevelExist =	LevelUnlockLogic.LevelNames != null 
									&& LevelUnlockLogic.GetCurrentLevel(_levelType)+1 < LevelUnlockLogic.maxLevels
									&& LevelUnlockLogic.IsLevelUnlocked(LevelUnlockLogic.GetCurrentLevel(_levelType)+1, _levelType);

		return doesValidLevelExist;
	}


	public override void OnPressRelease()
	{
		//load next level
		if(IsNextLevelValid())
		{
			// Progress is saved before the current level index moves on.
			LevelUnlockLogic.Save();

			int newLevel = LevelUnlockLogic.GetCurrentLevel(_levelType)+1;
			LevelUnlockLogic.SetCurrentLevel(newLevel, _levelType);
			// LevelNames is indexed by level number.
			Application.LoadLevel(LevelUnlockLogic.LevelNames[newLevel]);
		}
	}


}
