/*
 * Fixes the frame rate and physics step at 60 Hz, then initialises, loads and re-saves progress.
 */
using UnityEngine;

public class Initialise : MonoBehaviour 
{
	void Awake() 
	{
		Application.targetFrameRate = 60;
		Time.fixedDeltaTime = (1.0f / 60.0f);
		
		LevelUnlockLogic.Init();
		LevelUnlockLogic.Load();
		
		LevelUnlockLogic.Save();
	}

	void Update()
	{
	}
}
