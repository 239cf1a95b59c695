/*
 * Runs a small front-end state machine and shows up to three medal markers for the current level
 * of _type. Enter moves to Run on its first frame, Run holds timer at zero, and Exit moves to
 * ExitComplete. After a game, the markers are set once from the time of the run just played.
 * Otherwise they are read again from saved progress every frame.
 */
using UnityEngine;

public class FrontEndLogic : MonoBehaviour
{
	public enum FrontEndState
	{
		eFrontendEnter,
		eFrontendRun,
		eFrontendExit,
		eFrontendExitComplete,
	}

	public GameLevelType _type;

	public FrontEndState state;

	public bool PostGame;

	public GameObject DiamondA;
	public GameObject DiamondB;
	public GameObject DiamondC;

	private bool Done;

	private float timer;

	// Use this for initialization
	void Start()
	{
		state = FrontEndState.eFrontendEnter;

		// DiamondA alone gates all three markers; they stay hidden until Update sets them.
		if(DiamondA)
		{
			DiamondA.SetActive(false);
			DiamondB.SetActive(false);
			DiamondC.SetActive(false);
		}

		Done = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(state)
		{
			case FrontEndState.eFrontendEnter:
			{
				UpdateLevelStart();
				
				break;
			}
			case FrontEndState.eFrontendRun:
			{
				UpdateLevelRun();
				
				break;
				
			}
			case FrontEndState.eFrontendExit:
			{
				UpdateLevelEnd();
				
				break;
			}


			
			
		}

		// True on every frame when not post-game, but only on the first frame after a game,
		// because Done is set below and never cleared in this class.
		if(!Done || !PostGame)
		{
			if(PostGame)
			{
				if(DiamondA)
				{
					// Post-game checks pass lastLevelTime, so the markers show the medals earned
					// by the run just finished.
					if(LevelUnlockLogic.HasWonBronze(LevelUnlockLogic.GetCurrentLevel(_type),
					                                 _type,
					                                 LevelUnlockLogic.lastLevelTime)
					   )
					{
						DiamondA.SetActive(true);
					}
					else
					{
						DiamondA.SetActive(false);
					}
					
					if(LevelUnlockLogic.HasWonSilver(LevelUnlockLogic.GetCurrentLevel(_type),
					                                 _type,
					                                 LevelUnlockLogic.lastLevelTime)
					   )
					{
						DiamondB.SetActive(true);
					}
					else
					{
						DiamondB.SetActive(false);
					}
					if(LevelUnlockLogic.HasWonGold(LevelUnlockLogic.GetCurrentLevel(_type),
					                                _type,
					                                LevelUnlockLogic.lastLevelTime)
					   )
					{
						DiamondC.SetActive(true);
					}
					else
					{
						DiamondC.SetActive(false);
					}
		
				}

			}
			else
			{
				if(DiamondA)
				{
					if(LevelUnlockLogic.HasWonBronze(LevelUnlockLogic.GetCurrentLevel(_type),
					                                 _type)
					   )
					{
						DiamondA.SetActive(true);
					}
					else
					{
						DiamondA.SetActive(false);
					}
					
					if(LevelUnlockLogic.HasWonSilver(LevelUnlockLogic.GetCurrentLevel(_type),
					                                 _type)
					   )
					{
						DiamondB.SetActive(true);
					}
					else
					{
						DiamondB.SetActive(false);
					}
					if(LevelUnlockLogic.HasWonGold(LevelUnlockLogic.GetCurrentLevel(_type),
					                               _type)
					   )
					{
						DiamondC.SetActive(true);
					}
					else
					{
						DiamondC.SetActive(false);
					}
					
				}
			}


			Done = true;
		}

		
	}
	
	void UpdateLevelStart()
	{

		
		state = FrontEndState.eFrontendRun;

	}
	void UpdateLevelRun()
	{
		timer = 0.0f;
	}

	void UpdateLevelEnd()
	{
		
		
		state = FrontEndState.eFrontendExitComplete;
	}
}
