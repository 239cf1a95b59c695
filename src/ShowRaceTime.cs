/*
 * Shows the last race time as whole seconds and two-digit hundredths. It reads RocketRaceManager
 * for eRocketRace and LegsRacingManager for any other type.
 */
using UnityEngine;

public class ShowRaceTime : MonoBehaviour
{
	public GameLevelType _type = GameLevelType.eRace;
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_type == GameLevelType.eRocketRace)
		{
			float time = RocketRaceManager.lastRaceTime;
			int intTime = Mathf.FloorToInt(time);
			// 12.345 gives intTime 12 and pTime 1234 - 1200 = 34, shown as "12.34". The time is
			// cut off, not rounded.
			int pTime =  Mathf.FloorToInt(time * 100) - (intTime * 100);
        
			GetComponent<TextMesh>().text = (LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Time) + intTime) + "." + pTime.ToString("00");
		}
		else
		{
			float time = LegsRacingManager.lastRaceTime;
			int intTime = Mathf.FloorToInt(time);
			int pTime =  Mathf.FloorToInt(time * 100) - (intTime * 100);
        
			GetComponent<TextMesh>().text = (LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Time) + intTime) + "." + pTime.ToString("00");
		}
	}
}
