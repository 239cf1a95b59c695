/*
 * Keeps all progress for three level tracks in static arrays. Init sets per-level thresholds and
 * diamond requirements, UnlockLevel updates best times, and the summed diamond results decide
 * which levels open. The medal queries compare a best or given time against the stored thresholds,
 * and a zero gold time gives the medal automatically once any time is recorded. Saving and loading
 * store only best times, tried-mode flags, volumes and completion flags, guarded by a marker key
 * and a checksum of truncated times plus 123. Thresholds are never stored, so Init has to run
 * before Load on every start.
 */
using UnityEngine;

public class LevelUnlockLogic
{
	/// <summary>
	/// Each array is indexed by level ID, and the eLevelMan, eLevelLegs and eLevelRocket cases in
	/// every method pick one of these three. No method checks the ID against the array length, so
	/// an ID outside 0 to count minus one throws.
	/// </summary>
	private static LevelInfo[] UnlockedLevels = new LevelInfo[maxLevels];
	private static LevelInfo[] UnlockedLegsLevels = new LevelInfo[maxLegsLevels];
	private static LevelInfo[] UnlockedRocketLevels = new LevelInfo[maxRocketLevels];

	public static string[] LevelNames = {""};

	/// <summary>
	/// These counts size the arrays and bound every loop: 29 + 22 + 22 = 73 levels, which is the
	/// number of best times each save path writes and sums.
	/// </summary>
	public const int maxLevels = 29;
	public const int maxLegsLevels = 22;
	public const int maxRocketLevels = 22;

	/// <summary>
	/// Rebuilds every track from scratch. Each entry is reset and locked, then only index 0 is
	/// unlocked. Load afterwards overwrites the best times, so the startup order Init, Load, Save
	/// keeps the thresholds set here and the times read from storage.
	/// </summary>
	static public void Init()
	{
		gameCompleted = 0;
		gameCompletedLegs = 0;
		gameCompletedRocket = 0;

		for ( int i = 0; i < maxLevels; ++i )
		{
			UnlockedLevels[i].Init();
			UnlockedLevels[i].Locked = true;
		}

		UnlockedLevels[0].Locked = false;
		// The first and last entries of each track pass 999 for all three time arguments. The
		// levels between them use smaller values for the first two.
		UnlockedLevels[0].Setup( 999.0f, 999.0f, 999.0f, 0 );

		// =========================== CAN.I.KEEP IT SETTINGS 
		UnlockedLevels[1].Setup( 25.0f, 50.0f, 999.0f, 3 );
		UnlockedLevels[2].Setup( 15.0f, 40.0f, 999.0f, 4 );
		UnlockedLevels[3].Setup( 20.0f, 45.0f, 999.0f, 5 );
		UnlockedLevels[4].Setup( 20.0f, 45.0f, 999.0f, 6 );
		
		UnlockedLevels[5].Setup( 30.0f, 55.0f, 999.0f, 7 );
		UnlockedLevels[6].Setup( 25.0f, 50.0f, 999.0f, 8 );		
		UnlockedLevels[7].Setup( 14.0f, 25.0f, 999.0f, 9 );
		UnlockedLevels[8].Setup( 20.0f, 40.0f, 999.0f, 10 );
		
		UnlockedLevels[9].Setup( 21.0f, 60.0f, 999.0f, 12 );
		UnlockedLevels[10].Setup( 40.0f, 60.0f, 999.0f, 14 );
		UnlockedLevels[11].Setup( 30.0f, 55.0f, 999.0f, 16 );
		UnlockedLevels[12].Setup( 25.0f, 45.0f, 999.0f, 18 );
		
		UnlockedLevels[13].Setup( 12.0f, 20.0f, 999.0f, 20 );
		UnlockedLevels[14].Setup( 20.0f, 30.0f, 999.0f, 22 );
		UnlockedLevels[15].Setup( 30.0f, 50.0f, 999.0f, 24 );
		UnlockedLevels[16].Setup( 20.0f, 45.0f, 999.0f, 26 ); 
		
		UnlockedLevels[17].Setup( 30.0f, 55.0f, 999.0f, 28 ); 
		UnlockedLevels[18].Setup( 30.0f, 55.0f, 999.0f, 30 ); 
		UnlockedLevels[19].Setup( 10.0f, 15.0f, 999.0f, 32 ); 
		UnlockedLevels[20].Setup( 15.0f, 40.0f, 999.0f, 34 );
		
		UnlockedLevels[21].Setup( 18.0f, 30.0f, 999.0f, 36 );
		UnlockedLevels[22].Setup( 35.0f, 60.0f, 999.0f, 38 );
		UnlockedLevels[23].Setup( 29.0f, 50.0f, 999.0f, 40 );
		UnlockedLevels[24].Setup( 45.0f, 65.0f, 999.0f, 45 );
		
		UnlockedLevels[25].Setup( 25.0f, 65.0f, 999.0f, 50 );
		UnlockedLevels[26].Setup( 55.0f, 85.0f, 999.0f, 55 );
		UnlockedLevels[27].Setup( 25.0f, 45.0f, 999.0f, 60 );
		UnlockedLevels[28].Setup( 999.0f, 999.0f, 999.0f, 65 );
		
		for ( int i = 0; i < maxLegsLevels; ++i )
		{
			UnlockedLegsLevels[i].Init();
			UnlockedLegsLevels[i].Locked = true;
		}
		
		UnlockedLegsLevels[0].Locked = false;
		UnlockedLegsLevels[0].Setup( 999.0f, 999.0f, 999.0f, 0 );

		// =========================== LEGWORK SETTINGS 
		UnlockedLegsLevels[1].Setup( 20.0f, 35.0f, 999.0f, 3 );
		UnlockedLegsLevels[2].Setup( 18.0f, 40.0f, 999.0f, 4 );
		UnlockedLegsLevels[3].Setup( 35.0f, 45.0f, 999.0f, 5 );
		UnlockedLegsLevels[4].Setup( 999.0f, 999.0f, 999.0f, 6 );

		UnlockedLegsLevels[5].Setup( 16.0f, 35.0f, 999.0f, 7 );
		UnlockedLegsLevels[6].Setup( 34.0f, 55.0f, 999.0f, 8 );
		UnlockedLegsLevels[7].Setup( 25.0f, 45.0f, 999.0f, 9 );
		UnlockedLegsLevels[8].Setup( 20.0f, 40.0f, 999.0f, 10 );

		UnlockedLegsLevels[9].Setup( 23.0f, 45.0f, 999.0f, 11 );
		UnlockedLegsLevels[10].Setup( 30.0f, 50.0f, 999.0f, 12 );
		UnlockedLegsLevels[11].Setup( 33.0f, 55.0f, 999.0f, 14 );
		UnlockedLegsLevels[12].Setup( 12.0f, 35.0f, 999.0f, 16 );
		
		UnlockedLegsLevels[13].Setup( 21.0f, 40.0f, 999.0f, 18 );
		UnlockedLegsLevels[14].Setup( 12.0f, 30.0f, 999.0f, 20 );
		UnlockedLegsLevels[15].Setup( 17.0f, 35.0f, 999.0f, 22 );
		UnlockedLegsLevels[16].Setup( 25.0f, 45.0f, 999.0f, 24 );
		
		UnlockedLegsLevels[17].Setup( 10.0f, 30.0f, 999.0f, 26 );
		UnlockedLegsLevels[18].Setup( 22.0f, 40.0f, 999.0f, 30 );
		UnlockedLegsLevels[19].Setup( 29.0f, 50.0f, 999.0f, 35 );
		UnlockedLegsLevels[20].Setup( 26.0f, 45.0f, 999.0f, 40 );

		UnlockedLegsLevels[21].Setup( 999.0f, 999.0f, 999.0f, 50 );

		
		for ( int i = 0; i < maxRocketLevels; ++i )
		{
			UnlockedRocketLevels[i].Init();
			UnlockedRocketLevels[i].Locked = true;
		}
		
		UnlockedRocketLevels[0].Locked = false;
		UnlockedRocketLevels[0].Setup( 999.0f, 999.0f, 999.0f, 0 );
		// =========================== GRAVITY SETTINGS 
		UnlockedRocketLevels[1].Setup( 14.0f, 35.0f, 999.0f, 3 );
		UnlockedRocketLevels[2].Setup( 17.0f, 35.0f, 999.0f, 4 );
		UnlockedRocketLevels[3].Setup( 24.0f, 45.0f, 999.0f, 5 );
		UnlockedRocketLevels[4].Setup( 20.0f, 40.0f, 999.0f, 6 );
		
		UnlockedRocketLevels[5].Setup( 35.0f, 55.0f, 999.0f, 7 );
		UnlockedRocketLevels[6].Setup( 22.0f, 45.0f, 999.0f, 8 );
		UnlockedRocketLevels[7].Setup( 41.0f, 65.0f, 999.0f, 9 );
		UnlockedRocketLevels[8].Setup( 31.0f, 50.0f, 999.0f, 10 );
		
		UnlockedRocketLevels[9].Setup( 31.0f, 50.0f, 999.0f, 11 );
		UnlockedRocketLevels[10].Setup( 30.0f, 50.0f, 999.0f, 12 );
		UnlockedRocketLevels[11].Setup( 28.0f, 50.0f, 999.0f, 14 );
		UnlockedRocketLevels[12].Setup( 19.0f, 40.0f, 999.0f, 16 );
		
		UnlockedRocketLevels[13].Setup( 33.0f, 50.0f, 999.0f, 18 );
		UnlockedRocketLevels[14].Setup( 34.0f, 55.0f, 999.0f, 20 );
		UnlockedRocketLevels[15].Setup( 25.0f, 45.0f, 999.0f, 22 );
		UnlockedRocketLevels[16].Setup( 18.0f, 40.0f, 999.0f, 24 );
		
		UnlockedRocketLevels[17].Setup( 32.0f, 50.0f, 999.0f, 26 );
		UnlockedRocketLevels[18].Setup( 36.0f, 55.0f, 999.0f, 30 );
		UnlockedRocketLevels[19].Setup( 17.0f, 40.0f, 999.0f, 35 );
		UnlockedRocketLevels[20].Setup( 59.0f, 80.0f, 999.0f, 40 );
		
		UnlockedRocketLevels[21].Setup( 999.0f, 999.0f, 999.0f, 50 );
		
	}

	/// <summary>
	/// Indexed by (int)levelType, so every GameLevelType value passed to SetCurrentLevel or
	/// GetCurrentLevel must lie in 0..10, or the access throws.
	/// </summary>
	static private int[] currentLevelID = new int[11];
	static private string currentLevelName = "";
	static public int gameCompleted = 0;
	static public int gameCompletedLegs = 0;
	static public int gameCompletedRocket = 0;

	static public bool InvertColour = false;

	/// <summary>
	/// Written by every UnlockLevel call, whether or not the time is a new best; after
	/// UnlockAllLevels it holds 1.0.
	/// </summary>
	static public float lastLevelTime = 0.0f;

	/// <summary>
	/// Returns 0 for a level type outside the three tracks. The Gold, Silver and Bronze getters
	/// below follow the same lookup.
	/// </summary>
	static public float GetBestLevelTime( int id, GameLevelType levelType )
	{
		float ret = 0;

		switch ( levelType )
		{
			case GameLevelType.eLevelMan:
			ret = UnlockedLevels[id].BestTime;
			break;

			case GameLevelType.eLevelLegs:
			ret = UnlockedLegsLevels[id].BestTime;
			break;

			case GameLevelType.eLevelRocket:
			ret = UnlockedRocketLevels[id].BestTime;
			break;
		}

		return ret;
	}
	static public float GetGoldLevelTime( int id, GameLevelType levelType )
	{
		float ret = 0;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = UnlockedLevels[id].GoldTime;
			break;
			
		case GameLevelType.eLevelLegs:
			ret = UnlockedLegsLevels[id].GoldTime;
			break;
			
		case GameLevelType.eLevelRocket:
			ret = UnlockedRocketLevels[id].GoldTime;
			break;
		}
		return ret;
	}
	static public float GetSilverLevelTime( int id, GameLevelType levelType )
	{
		float ret = 0;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = UnlockedLevels[id].SilverTime;
			break;
			
		case GameLevelType.eLevelLegs:
			ret = UnlockedLegsLevels[id].SilverTime;
			break;
			
		case GameLevelType.eLevelRocket:
			ret = UnlockedRocketLevels[id].SilverTime;
			break;
		}
		return ret;
	}
	static public float GetBronzeLevelTime( int id, GameLevelType levelType )
	{
		float ret = 0;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = UnlockedLevels[id].BronzeTime;
			break;
			
		case GameLevelType.eLevelLegs:
			ret = UnlockedLegsLevels[id].BronzeTime;
			break;
			
		case GameLevelType.eLevelRocket:
			ret = UnlockedRocketLevels[id].BronzeTime;
			break;
		}
		return ret;
	}

	/// <summary>
	/// Keeps one current ID per level type, so each track remembers its own last chosen level.
	/// </summary>
	static public void SetCurrentLevel( int id, GameLevelType levelType )
	{
		currentLevelID[(int)levelType] = id;
	}
	static public int GetCurrentLevel( GameLevelType levelType )
	{
		return currentLevelID[(int)levelType];
	}
	
	static public void SetCurrentLevelName( string name )
	{
		currentLevelName = name;
	}
	static public string GetCurrentLevelName()
	{
		return currentLevelName;
	}

	/// <summary>
	/// Decides openness only from the diamond total. The level's RequiredDiamonds is compared with
	/// NumDiamondsSoFar for the same track, and the Locked flag is never read. For example, a
	/// requirement of 5 with 4 diamonds gives false, while 5 diamonds gives true.
	/// </summary>
	static public bool IsLevelUnlocked( int ID, GameLevelType levelType )
	{
		bool ret = false;

		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			// NumDiamondsSoFar walks the whole track on each call, so testing every level of a
			// 29-level track makes 29 × 29 GetResult calls.
			ret = (UnlockedLevels[ID].RequiredDiamonds <= NumDiamondsSoFar( GameLevelType.eLevelMan ));
			break;
			
		case GameLevelType.eLevelLegs:
			ret = (UnlockedLegsLevels[ID].RequiredDiamonds <= NumDiamondsSoFar( GameLevelType.eLevelLegs ));
			break;

		case GameLevelType.eLevelRocket:
			ret = (UnlockedRocketLevels[ID].RequiredDiamonds <= NumDiamondsSoFar( GameLevelType.eLevelRocket ));
			break;
		
		// Any other level type counts as open.
		default:
			ret = true;
			break;
		}

		
		return ret;
	}

	/// <summary>
	/// Records the finished time, keeps the lower of old and new best, and clears Locked for that
	/// level.
	/// </summary>
	static public void UnlockLevel( int ID, float time, GameLevelType levelType )
	{
		LevelUnlockLogic.lastLevelTime = time;

		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			// Only a strictly lower time replaces the best. With a best of 30, a run of 35 leaves
			// 30 and a run of 25 stores 25. The 9999 written by NewGame is beaten by any time
			// below it.
			if ( UnlockedLevels[ID].BestTime > time )
			{
				UnlockedLevels[ID].BestTime = time;
			}
			// Locked is cleared on every call, even when the time is not an improvement.
			UnlockedLevels[ID].Locked = false;
			break;
			
		case GameLevelType.eLevelLegs:
			if ( UnlockedLegsLevels[ID].BestTime > time )
			{
				UnlockedLegsLevels[ID].BestTime = time;
			}
			UnlockedLegsLevels[ID].Locked = false;
			break;
			
		case GameLevelType.eLevelRocket:
			if ( UnlockedRocketLevels[ID].BestTime > time )
			{
				UnlockedRocketLevels[ID].BestTime = time;
			}
			UnlockedRocketLevels[ID].Locked = false;
			break;
		}
	}

	/// <summary>
	/// Passes a time of 1.0 to each of the 73 levels, so each best becomes 1.0 unless it is already
	/// lower. It then sets all three completion flags to 1.
	/// </summary>
	static public void UnlockAllLevels()
	{
		for ( int i = 0; i < maxLevels; ++i )
		{
			UnlockLevel( i, (1.0f), GameLevelType.eLevelMan );
		}
		
		for ( int i = 0; i < maxLegsLevels; ++i )
		{
			UnlockLevel( i, (1.0f), GameLevelType.eLevelLegs );
		}
		
		for ( int i = 0; i < maxRocketLevels; ++i )
		{
			UnlockLevel( i, (1.0f), GameLevelType.eLevelRocket );
		}

		gameCompleted = 1;
		gameCompletedLegs = 1;
		gameCompletedRocket = 1;
	}

	/// <summary>
	/// Returns 0 for level types outside the three tracks.
	/// </summary>
	static public int GetRequiredDiamonds( int ID, GameLevelType levelType )
	{
		int sum = 0;

		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			sum = UnlockedLevels[ID].RequiredDiamonds;
			break;
			
		case GameLevelType.eLevelLegs:
			sum = UnlockedLegsLevels[ID].RequiredDiamonds;
			break;
			
		case GameLevelType.eLevelRocket:
			sum = UnlockedRocketLevels[ID].RequiredDiamonds;
			break;
		}
		

		return sum;
	}
	
	/// <summary>
	/// Adds GetResult over every entry of the chosen track, locked or not. An unrecognised level
	/// type gives 0.
	/// </summary>
	static public int NumDiamondsSoFar( GameLevelType levelType )
	{
		int sum = 0;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			for ( int i = 0; i < LevelUnlockLogic.UnlockedLevels.Length; ++i ) 
			{
				sum += LevelUnlockLogic.UnlockedLevels[i].GetResult();
			}
			break;
			
		case GameLevelType.eLevelLegs:
			for ( int i = 0; i < LevelUnlockLogic.UnlockedLegsLevels.Length; ++i ) 
			{
				sum += LevelUnlockLogic.UnlockedLegsLevels[i].GetResult();
			}
			break;
						
		case GameLevelType.eLevelRocket:
			for ( int i = 0; i < LevelUnlockLogic.UnlockedRocketLevels.Length; ++i )
			{
				sum += LevelUnlockLogic.UnlockedRocketLevels[i].GetResult();
			}
			break;
		}

		return sum;
	}





	/// <summary>
	/// A medal needs BestTime strictly below the threshold, so a best equal to GoldTime does not
	/// count.
	/// </summary>
	static public bool HasWonGold( int ID, GameLevelType levelType )
	{
		bool ret = false;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = (LevelUnlockLogic.UnlockedLevels[ID].BestTime < LevelUnlockLogic.UnlockedLevels[ID].GoldTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLevels[ID].BestTime < 9998.0f )
			{
				// The 9998 bound separates real times from the 9999 written by NewGame and by a
				// failed checksum, so the zero-gold rule applies only after a real time exists.
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelLegs:
			ret = (LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelRocket:
			ret = (LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
		}

		return ret;
	}
	
	/// <summary>
	/// Uses the same strict comparison against SilverTime. The override still tests GoldTime, so a
	/// level whose gold time is 0 reports silver as won once its best is below 9998, whatever
	/// SilverTime holds.
	/// </summary>
	static public bool HasWonSilver( int ID, GameLevelType levelType )
	{
		bool ret = false;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = (LevelUnlockLogic.UnlockedLevels[ID].BestTime < LevelUnlockLogic.UnlockedLevels[ID].SilverTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelLegs:
			ret = (LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < LevelUnlockLogic.UnlockedLegsLevels[ID].SilverTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelRocket:
			ret = (LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < LevelUnlockLogic.UnlockedRocketLevels[ID].SilverTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
		}
		
		return ret;
	}

	/// <summary>
	/// Compares against BronzeTime, with the same GoldTime-based override as the silver check.
	/// </summary>
	static public bool HasWonBronze( int ID, GameLevelType levelType )
	{
		bool ret = false;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = (LevelUnlockLogic.UnlockedLevels[ID].BestTime < LevelUnlockLogic.UnlockedLevels[ID].BronzeTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelLegs:
			ret = (LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < LevelUnlockLogic.UnlockedLegsLevels[ID].BronzeTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelRocket:
			ret = (LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < LevelUnlockLogic.UnlockedRocketLevels[ID].BronzeTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
		}
		
		return ret;
	}




	/// <summary>
	/// These overloads judge a supplied time instead of the stored best. The zero-gold override
	/// still reads the stored BestTime, so in that case the time argument has no effect.
	/// </summary>
	static public bool HasWonGold( int ID, GameLevelType levelType, float time )
	{
		bool ret = false;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = (time < LevelUnlockLogic.UnlockedLevels[ID].GoldTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelLegs:
			ret = (time < LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelRocket:
			ret = (time < LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Compares the supplied time with SilverTime; the override is the same as in the gold
	/// overload.
	/// </summary>
	static public bool HasWonSilver( int ID, GameLevelType levelType, float time )
	{
		bool ret = false;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = (time < LevelUnlockLogic.UnlockedLevels[ID].SilverTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelLegs:
			ret = (time < LevelUnlockLogic.UnlockedLegsLevels[ID].SilverTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelRocket:
			ret = (time < LevelUnlockLogic.UnlockedRocketLevels[ID].SilverTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Compares the supplied time with BronzeTime; the override is the same as in the gold
	/// overload.
	/// </summary>
	static public bool HasWonBronze( int ID, GameLevelType levelType, float time )
	{
		bool ret = false;
		
		switch ( levelType )
		{
		case GameLevelType.eLevelMan:
			ret = (time < LevelUnlockLogic.UnlockedLevels[ID].BronzeTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelLegs:
			ret = (time < LevelUnlockLogic.UnlockedLegsLevels[ID].BronzeTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedLegsLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedLegsLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
			
		case GameLevelType.eLevelRocket:
			ret = (time < LevelUnlockLogic.UnlockedRocketLevels[ID].BronzeTime);
			// If the gold time is 0 and has any time set, this is from the level select
			if ( LevelUnlockLogic.UnlockedRocketLevels[ID].GoldTime == 0.0f && LevelUnlockLogic.UnlockedRocketLevels[ID].BestTime < 9998.0f )
			{
				ret = true;
			}
			break;
		}
		
		return ret;
	}






	// For saving
	static public void Save()
	{
		// Sums best times track by track and returns before writing if the running total is zero
		// or negative, so a table of all-zero times never overwrites stored progress.
		// AlternateSave repeats the same test itself.
		float TimeCheck = 0.0f;
		
		for ( int i = 0; i < maxLevels; ++i )
			TimeCheck += UnlockedLevels[i].BestTime;
		
		// Later checks use the cumulative total, so once the first track sums above zero they fail
		// only if negative times pull it back down.
		if ( TimeCheck <= 0.0f )
			return;
		
		for ( int i = 0; i < maxLegsLevels; ++i )
			TimeCheck += UnlockedLegsLevels[i].BestTime;
		
		if ( TimeCheck <= 0.0f )
			return;
		
		for ( int i = 0; i < maxRocketLevels; ++i )
			TimeCheck += UnlockedRocketLevels[i].BestTime;
		
		if ( TimeCheck <= 0.0f )
			return;

		AlternateSave();
	}

	/// <summary>
	/// Writes the same data as AlternateSave into Unity's PlayerPrefs under key names ending in
	/// _Backup, with no zero-total guard, then calls PlayerPrefs.Save. LoadBackup reads these keys,
	/// but Load does not call LoadBackup.
	/// </summary>
	static public void SaveBackup()
	{
		string SaveName = "_Backup";
		// LoadBackup reads nothing unless this key holds 12345.
		PlayerPrefs.SetInt( ("PerfectUniverseV3" + SaveName), 12345 );

		int TimeCheck = 0;
		for ( int i = 0; i < maxLevels; i++ )
		{
			PlayerPrefs.SetFloat( ("Level" + SaveName + i), UnlockedLevels[i].BestTime );
			// Each time is truncated to int before summing. For example, bests of 30.7 and 9999.0
			// add 30 + 9999 = 10029. With all 73 levels at 9999 the total is 729927, well inside
			// int range.
			TimeCheck += (int)UnlockedLevels[i].BestTime;
		}
		for ( int i = 0; i < maxLegsLevels; i++ )
		{
			PlayerPrefs.SetFloat( ("LevelLegs" + SaveName + i), UnlockedLegsLevels[i].BestTime );
			TimeCheck += (int)UnlockedLegsLevels[i].BestTime;
		}
		for ( int i = 0; i < maxRocketLevels; i++ )
		{
			PlayerPrefs.SetFloat( ("LevelRocket" + SaveName + i), UnlockedRocketLevels[i].BestTime );
			TimeCheck += (int)UnlockedRocketLevels[i].BestTime;
		}
		
		// Reads 10 entries, so ShowIfNew.GameModeTried needs at least 10.
		for ( int i = 0; i < 10; i++ )
		{
			PlayerPrefs.SetInt( ("ModeTried" + SaveName + i), ShowIfNew.GameModeTried[i] ? 1 : 0 );
		}
		
		PlayerPrefs.SetFloat( ("Music" + SaveName), GameOptions.MusicVol );
		PlayerPrefs.SetFloat( ("Sound" + SaveName), GameOptions.SoundVol );
		PlayerPrefs.SetInt( ("GameCompleted" + SaveName), gameCompleted );
		PlayerPrefs.SetInt( ("GameCompletedLegs" + SaveName), gameCompletedLegs );
		PlayerPrefs.SetInt( ("GameCompletedRocket" + SaveName), gameCompletedRocket );
		
		// The same 123 offset is added on load, so the stored value matches only if the key names
		// and the truncation stay identical on both sides.
		TimeCheck += 123;
		
		PlayerPrefs.SetInt( ("TimeCheck" + SaveName), TimeCheck );
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Main save path, reached through Save. It writes to PreviewLabs.PlayerPrefs under unsuffixed
	/// key names.
	/// </summary>
	static public void AlternateSave()
	{
		float TimeCheck = 0.0f;
		
		for ( int i = 0; i < maxLevels; ++i )
			TimeCheck += UnlockedLevels[i].BestTime;
		
		if ( TimeCheck <= 0.0f )
			return;
		
		for ( int i = 0; i < maxLegsLevels; ++i )
			TimeCheck += UnlockedLegsLevels[i].BestTime;
		
		if ( TimeCheck <= 0.0f )
			return;
		
		for ( int i = 0; i < maxRocketLevels; ++i )
			TimeCheck += UnlockedRocketLevels[i].BestTime;
		
		if ( TimeCheck <= 0.0f )
			return;

		// LoadAlternate reads nothing unless this key holds 12345.
		PreviewLabs.PlayerPrefs.SetInt( "PerfectUniverseV3" , 12345 );

		int SaveTimeCheck = 0;
		for ( int i = 0; i < maxLevels; i++ )
		{
			PreviewLabs.PlayerPrefs.SetFloat( ("Level" + i), UnlockedLevels[i].BestTime );
			// This is the same truncated checksum as SaveBackup. If it is changed without changing
			// LoadAlternate, every load sees a mismatch and resets progress.
			SaveTimeCheck += (int)UnlockedLevels[i].BestTime;
		}
		for ( int i = 0; i < maxLegsLevels; i++ )
		{
			PreviewLabs.PlayerPrefs.SetFloat( ("LevelLegs" + i), UnlockedLegsLevels[i].BestTime );
			SaveTimeCheck += (int)UnlockedLegsLevels[i].BestTime;
		}
		for ( int i = 0; i < maxRocketLevels; i++ )
		{
			PreviewLabs.PlayerPrefs.SetFloat( ("LevelRocket" + i), UnlockedRocketLevels[i].BestTime );
			SaveTimeCheck += (int)UnlockedRocketLevels[i].BestTime;
		}

		for ( int i = 0; i < 10; i++ )
		{
			PreviewLabs.PlayerPrefs.SetInt( "ModeTried" + i, ShowIfNew.GameModeTried[i] ? 1 : 0 );
		}

		PreviewLabs.PlayerPrefs.SetFloat( "Music", GameOptions.MusicVol );
		PreviewLabs.PlayerPrefs.SetFloat( "Sound", GameOptions.SoundVol );	
		PreviewLabs.PlayerPrefs.SetInt( "GameCompleted", gameCompleted );
		PreviewLabs.PlayerPrefs.SetInt( "GameCompletedLegs", gameCompletedLegs );
		PreviewLabs.PlayerPrefs.SetInt( "GameCompletedRocket", gameCompletedRocket );
		
		SaveTimeCheck += 123;
		
		PreviewLabs.PlayerPrefs.SetInt( "TimeCheck", SaveTimeCheck );

		// Flush is called once, after every key has been set.
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	
	
	// For loading
	static public void Load()
	{
		// Only the PreviewLabs store is read at startup; the _Backup keys in Unity's PlayerPrefs
		// are left alone here.
		LoadAlternate();
	}
	
	static public void LoadBackup()
	{
		string SaveName = "_Backup";
		// Mirrors LoadAlternate for the _Backup keys. Without the marker it changes nothing, and
		// the values set by Init stay.
		if ( PlayerPrefs.HasKey( "PerfectUniverseV3" + SaveName ) && PlayerPrefs.GetInt( "PerfectUniverseV3" + SaveName ) == 12345)
		{
			int TimeCheck = 0;
			for ( int i = 0; i < maxLevels; i++ )
			{
				UnlockedLevels[i].BestTime = PlayerPrefs.GetFloat( "Level" + SaveName + i );
				TimeCheck += (int)UnlockedLevels[i].BestTime;
			}
			for ( int i = 0; i < maxLegsLevels; i++ )
			{
				UnlockedLegsLevels[i].BestTime = PlayerPrefs.GetFloat( "LevelLegs" + SaveName + i );
				TimeCheck += (int)UnlockedLegsLevels[i].BestTime;
			}
			for ( int i = 0; i < maxRocketLevels; i++ )
			{
				UnlockedRocketLevels[i].BestTime = PlayerPrefs.GetFloat( "LevelRocket" + SaveName + i );
				TimeCheck += (int)UnlockedRocketLevels[i].BestTime;
			}
			for ( int i = 0; i < 10; i++ )
			{
				ShowIfNew.GameModeTried[i] = (PlayerPrefs.GetInt( "ModeTried" + SaveName + i ) > 0);
			}
			GameOptions.MusicVol = PlayerPrefs.GetFloat( "Music" + SaveName );
			GameOptions.SoundVol = PlayerPrefs.GetFloat( "Sound" + SaveName );	
			gameCompleted = PlayerPrefs.GetInt( "GameCompleted" + SaveName );
			gameCompletedLegs = PlayerPrefs.GetInt( "GameCompletedLegs" + SaveName );
			gameCompletedRocket = PlayerPrefs.GetInt( "GameCompletedRocket" + SaveName );
			
			TimeCheck += 123;
			
			int TimeCheckLoad = PlayerPrefs.GetInt( "TimeCheck" + SaveName );
			// On a mismatch, best times go back to 9999, volumes to 1 and completion flags to 0,
			// while the ModeTried flags just loaded are kept. If every loaded time truncates to 0,
			// the sum is exactly 123 and the check is skipped whatever the stored value is.
			if ( TimeCheck != TimeCheckLoad && TimeCheck > 123 )
			{
				for ( int i = 0; i < maxLevels; i++ )
				{
					UnlockedLevels[i].BestTime = 9999.0f;
				}
				for ( int i = 0; i < maxLegsLevels; i++ )
				{
					UnlockedLegsLevels[i].BestTime = 9999.0f;
				}
				for ( int i = 0; i < maxRocketLevels; i++ )
				{
					UnlockedRocketLevels[i].BestTime = 9999.0f;
				}

				GameOptions.MusicVol = 1.0f;
				GameOptions.SoundVol = 1.0f;
				
				gameCompleted = 0;
				gameCompletedLegs = 0;
				gameCompletedRocket = 0;
			}
		}
	}
	
	static public void LoadAlternate()
	{
		// If the marker is missing or not 12345, nothing is changed, so the values left by Init
		// remain in place.
		if ( PreviewLabs.PlayerPrefs.HasKey( "PerfectUniverseV3" ) && PreviewLabs.PlayerPrefs.GetInt( "PerfectUniverseV3" ) == 12345)
		{
			int TimeCheck = 0;

			for ( int i = 0; i < maxLevels; i++ )
			{
				UnlockedLevels[i].BestTime = PreviewLabs.PlayerPrefs.GetFloat( "Level" + i );
				// For example, 9999.0 on all 73 levels gives 729927, and 729927 + 123 = 730050
				// must equal the stored TimeCheck.
				TimeCheck += (int)UnlockedLevels[i].BestTime;
			}
			for ( int i = 0; i < maxLegsLevels; i++ )
			{
				UnlockedLegsLevels[i].BestTime = PreviewLabs.PlayerPrefs.GetFloat( "LevelLegs" + i );
				TimeCheck += (int)UnlockedLegsLevels[i].BestTime;
			}
			for ( int i = 0; i < maxRocketLevels; i++ )
			{
				UnlockedRocketLevels[i].BestTime = PreviewLabs.PlayerPrefs.GetFloat( "LevelRocket" + i );
				TimeCheck += (int)UnlockedRocketLevels[i].BestTime;
			}

			for ( int i = 0; i < 10; i++ )
			{
				ShowIfNew.GameModeTried[i] = (PreviewLabs.PlayerPrefs.GetInt( "ModeTried" + i ) > 0);
			}

			GameOptions.MusicVol = PreviewLabs.PlayerPrefs.GetFloat( "Music" );
			GameOptions.SoundVol = PreviewLabs.PlayerPrefs.GetFloat( "Sound" );	
			gameCompleted = PreviewLabs.PlayerPrefs.GetInt( "GameCompleted" );
			gameCompletedLegs = PreviewLabs.PlayerPrefs.GetInt( "GameCompletedLegs" );
			gameCompletedRocket = PreviewLabs.PlayerPrefs.GetInt( "GameCompletedRocket" );
			
			TimeCheck += 123;
			
			int TimeCheckLoad = PreviewLabs.PlayerPrefs.GetInt( "TimeCheck" );
			// A mismatch resets times, volumes and completion flags as LoadBackup does. The second
			// condition skips the reset when every loaded time truncates to 0.
			if ( TimeCheck != TimeCheckLoad && TimeCheck > 123 )
			{
				for ( int i = 0; i < maxLevels; i++ )
				{
					UnlockedLevels[i].BestTime = 9999.0f;
				}
				for ( int i = 0; i < maxLegsLevels; i++ )
				{
					UnlockedLegsLevels[i].BestTime = 9999.0f;
				}
				for ( int i = 0; i < maxRocketLevels; i++ )
				{
					UnlockedRocketLevels[i].BestTime = 9999.0f;
				}

				GameOptions.MusicVol = 1.0f;
				GameOptions.SoundVol = 1.0f;
				
				gameCompleted = 0;
				gameCompletedLegs = 0;
				gameCompletedRocket = 0;
			}
		}
	}

	/// <summary>
	/// Resets best times to the 9999 sentinel and clears the tried-mode and completion flags.
	/// Locked flags, thresholds and lastLevelTime are left as they are.
	/// </summary>
	static public void NewGame()
	{
		for ( int i = 0; i < maxLevels; ++i )
		{
			UnlockedLevels[i].BestTime = 9999.0f;
		}
		for ( int i = 0; i < maxLegsLevels; ++i )
		{
			UnlockedLegsLevels[i].BestTime = 9999.0f;
		}
		for ( int i = 0; i < maxRocketLevels; ++i )
		{
			UnlockedRocketLevels[i].BestTime = 9999.0f;
		}
		for ( int i = 0; i < 10; ++i )
		{
			ShowIfNew.GameModeTried[i] = false;
		}
		
		gameCompleted = 0;
		gameCompletedLegs = 0;
		gameCompletedRocket = 0;
		
		// Save runs before DeleteAll. The reset values pass the positive-total guard (73 × 9999)
		// and are written through AlternateSave, and only then is Unity's PlayerPrefs store
		// cleared.
		Save();
		
		PlayerPrefs.DeleteAll();
	}
}
