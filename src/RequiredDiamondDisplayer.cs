/*
 * While the diamonds earned so far for _type are fewer than the current level requires, shows a
 * localised win text, the required count and a unit word at the starting position. Otherwise it
 * clears the text and moves 1000 units along z.
 */
using UnityEngine;

public class RequiredDiamondDisplayer : MonoBehaviour
{
	public Transform background;
	
	public GameLevelType _type;
	
	/// <summary>
	/// Start replaces these initial values with positions based on the object's own position.
	/// </summary>
	private Vector3 nearPos = new Vector3(0.1103122f, -2.910762f, 1.0f);
	private Vector3 awayPos = new Vector3(0.0f, 0.2f, 1000.0f);

	// Use this for initialization
	void Start ()
	{
		nearPos = transform.position;
		awayPos = transform.position + new Vector3(0.0f,0.0f,1000.0f);

	}
	
	// Update is called once per frame
	void Update ()
	{

		int requiredStars = LevelUnlockLogic.GetRequiredDiamonds(LevelUnlockLogic.GetCurrentLevel(_type), _type);
		if ( requiredStars > LevelUnlockLogic.NumDiamondsSoFar(_type)  )
		{
			// The unit word defaults to stars; legs levels use planets and rocket levels use
			// fireworks. For example, with 5 required and 3 earned, the count 5 appears between
			// the win text and the unit.
			string starsStr = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Stars);
			
			if ( _type == GameLevelType.eLevelLegs )
			{
				starsStr = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Planets);
			}
			if ( _type == GameLevelType.eLevelRocket )
			{
				starsStr = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.FireWorks);
			}
			
			this.GetComponent<TextMesh>().text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Win) + requiredStars + starsStr;

			transform.position = nearPos;
		}
		else
		{
			this.GetComponent<TextMesh>().text = string.Empty;
			transform.position = awayPos;
		}
	}
}
