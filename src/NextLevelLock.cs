/*
 * Checks once at Start whether the next level of _levelType exists and is unlocked. If it does, an
 * object without a TextMesh is pushed 100 units back along z. If it does not, a TextMesh is tinted
 * grey.
 */
using UnityEngine;

public class NextLevelLock : MonoBehaviour 
{
	public GameLevelType _levelType;


	// Use this for initialization
	void Start () 
	{	
		if(IsNextLevelValid())
		{
			if(GetComponent<TextMesh>())
			{

			}
			else
			{
				transform.position -= Vector3.forward * 100;
			}
		}
		else
		{
			if(GetComponent<TextMesh>())
			{
				GetComponent<TextMesh>().color = new Color(0.5f,0.5f,0.5f);
			}
		}
	}

	bool IsNextLevelValid()
	{
		// The checks short-circuit, so a null LevelNames stops evaluation before the level index
		// is used.
		bool doesValidLevelExist =	LevelUnlockLogic.LevelNames != null 
			&& LevelUnlockLogic.GetCurrentLevel(_levelType)+1 < LevelUnlockLogic.maxLevels
				&& LevelUnlockLogic.IsLevelUnlocked(LevelUnlockLogic.GetCurrentLevel(_levelType)+1, _levelType);
		
		return doesValidLevelExist;
	}
	// Update is called once per frame
	void Update () 
	{

	}
}
