/*
 * Each frame, looks up the gold, silver or bronze time for the current level of _levelType and
 * writes it into this object's TextMesh.
 */
using UnityEngine;

public class RequireTimeValueDisplay : MonoBehaviour
{
public enum awardType {gold, silver, bronze};
	public GameLevelType _levelType;	
	public awardType type;
	
	private TextMesh text;
	// Use this for initialization
	void Start ()
	{
		text = this.GetComponent<TextMesh>();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		float medalTime = 0.0f;
		switch( type )
		{
		case awardType.gold :
			  medalTime = LevelUnlockLogic.GetGoldLevelTime(LevelUnlockLogic.GetCurrentLevel(_levelType), _levelType);			
			break;
		case awardType.silver :
			  medalTime = LevelUnlockLogic.GetSilverLevelTime(LevelUnlockLogic.GetCurrentLevel(_levelType), _levelType);
			break;
		case awardType.bronze :
			  medalTime = LevelUnlockLogic.GetBronzeLevelTime(LevelUnlockLogic.GetCurrentLevel(_levelType), _levelType);
			break;
		}

		// Times above 990 show as "--"; any other time is truncated toward zero, so 45.8 shows as
		// "45".
		if(medalTime > 990.0f)
		{
			text.text = "--";
		}
		else
		{
			text.text = ""+((int)medalTime);
		}
		
	}
}
