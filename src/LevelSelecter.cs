/*
 * Runs a front-end level picker shown as a TextMesh. Start fills levels with localized display
 * names for the game mode in _type, restores the last chosen index from LevelUnlockLogic and hands
 * levelFiles over as the scene names. Next and Prev move levelID with wraparound. Update shows
 * levels[levelID], stores the choice back and shows the padlock object only while that level is
 * locked. Pressing on an unlocked level moves FrontEndLogic to its exit state, and once that
 * becomes exit-complete, DoLevelLoading has a ScreenLoader load levelFiles[levelID], so levels and
 * levelFiles are parallel arrays sharing one index.
 */
using UnityEngine;

public class LevelSelecter : BaseButton {

	/// <summary>
	/// Game mode this picker serves; it selects the name table in Start and is passed with every
	/// LevelUnlockLogic call, so each mode keeps its own current level and unlock state.
	/// </summary>
	public GameLevelType _type;
	/// <summary>
	/// First LevelLock found in the scene at Start; it may be null, and Update checks for that
	/// before toggling it.
	/// </summary>
	LevelLock padLock;
	/// <summary>
	/// Found at Start; a null value is allowed and only silences the select sound.
	/// </summary>
	MenuSoundEffects _sounds;
	/// <summary>
	/// Shared front-end state: OnPress writes the exit state, and DoLevelLoading waits for the
	/// exit-complete state before loading.
	/// </summary>
	public FrontEndLogic logic;
	/// <summary>
	/// Index into both levels and levelFiles; it must stay below levels.Length because Update reads
	/// levels[levelID] every frame.
	/// </summary>
	public int levelID;
	
	/// <summary>
	/// Display names shown in the TextMesh; Start overwrites entries for the known modes, and the
	/// array's Length is the wrap bound for Next and Prev.
	/// </summary>
	public string[] levels = new string[]{string.Empty};
	/// <summary>
	/// Scene names for each index, filled in the Inspector; entry i must belong to the same level
	/// as levels[i].
	/// </summary>
	public string[] levelFiles = new string[]{string.Empty};
	
	
	// Use this for initialization
	void Start () {
		
		// Golf is the only mode that reallocates the array, to exactly 8 courses, so Next and Prev
		// wrap after the eighth course whatever size the Inspector gave.
		if (_type == GameLevelType.eLevelGolf)
		{			
			levels = new string[8];
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course1);;
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course2);;
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course3);;
			levels[3] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course4);;
			levels[4] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course5);;
			levels[5] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course6);;
			levels[6] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course7);;
			levels[7] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_GOLF_Course8);;
		}
		
		// The remaining modes write into the existing array in place, so the Inspector must size
		// it to cover every index written, 22 entries here; any entries past those keep their
		// Inspector text and are still reachable through Next and Prev.
		if (_type == GameLevelType.eLevelLegs)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Tutorial);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Pointless_bridge);
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Walk_in_the_park);
			levels[3] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Strange_cube);
			levels[4] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_The_Piano);
			levels[5] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_GraveYard);
			levels[6] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Alien_Moons);
			levels[7] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Lifted);
			levels[8] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Playground);
			levels[9] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_the_warehouse);
			levels[10] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_jumpy_boing_boing);
			levels[11] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Dizzy);
			levels[12] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_The_saws);
			levels[13] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Swingy_Circle);
			levels[14] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Pier_pressure);
			levels[15] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Cross_Saw);
			levels[16] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Triangle);
			levels[17] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_the_belts);
			levels[18] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Worm_food);
			levels[19] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Water_park);
			levels[20] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_sawn);
			levels[21] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Finale);
		}
		
		// This mode writes 29 names, indices 0 to 28, so levels needs at least 29 entries.
		if (_type == GameLevelType.eLevelMan)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Tutorial);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_First_Moon);
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Desert_Island);
			levels[3] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Inside_Outside);
			levels[4] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_zig_zag);
			levels[5] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_castles_in_the_sky);
			levels[6] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_many_moons);
			levels[7] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_tick_tock);
			levels[8] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_The_Corners);
			levels[9] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_train_to_nowhere);
			levels[10] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_binary_system);
			levels[11] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_space_station_1);
			levels[12] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Around_we_go);
			levels[13] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_alignment);
			levels[14] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_room_of_doom);
			levels[15] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Absurd_squashy_things);
			levels[16] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_discs_of_doom);
			levels[17] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_happy_planet);
			levels[18] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_water_world);
			levels[19] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_swingers);
			levels[20] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_grinder);
			levels[21] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_three_rings);
			levels[22] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_spin_and_swing);
			levels[23] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Crossed);
			levels[24] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Massive_saw);
			levels[25] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Lets_Fly);
			levels[26] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_rings_of_death);
		   levels[27] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Space_station_of_doom);
			levels[28] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_The_Finale);
		}
		
		// This mode writes 22 names, indices 0 to 21.
		if (_type == GameLevelType.eLevelRocket)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Tutorial);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_happy_island);
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_little_planet);
			levels[3] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_little_system);
			levels[4] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_The_Pyramid);
			levels[5] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_In_the_loop);
			levels[6] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Asteroid);
			levels[7] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_crushing_cubes);
			levels[8] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_spinny_system);
			levels[9] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_the_darkness);
			levels[10] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_The_docks);
			levels[11] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_the_cave);
			levels[12] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Ballooney);
			levels[13] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Wind_Machine);
			levels[14] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Piston_Room);
			levels[15] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Disc_of_death);
			levels[16] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Inside_the_machine);
			levels[17] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Metal_Planet);
			levels[18] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_The_water_City);
			levels[19] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Sawn_Up);
			levels[20] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Labyrinth);
			levels[21] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Finale);
		}
		// Arena modes use short lists: three arenas here and for dodge ball, four tracks for
		// rocket race, three for space ball and two for volley ball.
		if ( _type == GameLevelType.eBalloonPop)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_BP_Ring);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_BP_Octogon);
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_BP_Square);
		}

		if ( _type == GameLevelType.eLevelDodgeBall)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_GD_Arena1);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_GD_Arena2);
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_GD_Arena3);
		}	

		if ( _type == GameLevelType.eRocketRace)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_RR_Track1);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_RR_Track2);
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_RR_Track3);
			levels[3] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_RR_Track4);

		}
		
		if ( _type == GameLevelType.eSpaceBall)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_RB_1ON1);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_RB_1On1On1);
			levels[2] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_RB_2On2);
		}
		
		if ( _type == GameLevelType.eVolleyBall)
		{
			levels[0] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_SV_1ON1);
			levels[1] = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.ARENANAME_SV_2ON2);
		}
		
		BaseInit();
		
		padLock = GameObject.FindObjectOfType(typeof(LevelLock)) as LevelLock;
		
		// Restores the previously chosen level for this mode; the returned value must lie below
		// levels.Length, since Update indexes levels with it.
		levelID = LevelUnlockLogic.GetCurrentLevel(_type);
		
		// Saves unlock progress, then publishes levelFiles on LevelUnlockLogic as the list of
		// scene names.
		LevelUnlockLogic.Save();
		LevelUnlockLogic.LevelNames = levelFiles;
		
		_sounds = GameObject.FindObjectOfType(typeof(MenuSoundEffects)) as MenuSoundEffects;
	}
	
	/// <summary>
	/// Plays the select sound and starts the front-end exit only when the shown level is unlocked;
	/// for a locked level only the BaseButton handling runs. Update calls this on each Fire1 press.
	/// </summary>
	public override void OnPress()
	{
		base.OnPress();
		
		if (LevelUnlockLogic.IsLevelUnlocked(levelID, _type))
		{
			//Play the sound + set the flags
			if ((logic.state == FrontEndLogic.FrontEndState.eFrontendRun) && _sounds != null)
			{
				// Reached only while the front end is still in its run state, so a later press
				// after the exit has started plays no sound, though the exit state below is set
				// again.
				_sounds.PlaySelect();	
			}
			
			
			// Loading does not happen here; DoLevelLoading acts only after FrontEndLogic has moved
			// on to the exit-complete state.
			logic.state = FrontEndLogic.FrontEndState.eFrontendExit;
		}
	}
	
	/// <summary>
	/// Steps to the following level with wraparound: with 8 golf courses, levelID 7 becomes 8,
	/// which equals levels.Length, so it resets to 0. Locked levels are still reachable so the
	/// padlock can be shown for them.
	/// </summary>
	public void Next()
	{
		levelID++;
		
		if (levelID >= levels.Length)
		{
			levelID = 0;
		}
	}
	
	/// <summary>
	/// Steps back with wraparound: from 0 it drops to -1 and resets to levels.Length - 1, which is
	/// 7 for the 8 golf courses.
	/// </summary>
	public void Prev()
	{
		levelID--;
		
		if (levelID < 0)
		{
			levelID = levels.Length - 1;
		}
	}
	// Update is called once per frame
	void Update () {		
		// Fire1 is read here directly, so this picker reacts to the button on its own each frame.
		if (Input.GetButtonDown("Fire1"))
		{
			OnPress();
		}
		
		// Writes the current choice back every frame, so LevelUnlockLogic reflects any Next or
		// Prev change by the next Update.
		LevelUnlockLogic.SetCurrentLevel(levelID, _type);
		
		// Needs a TextMesh on the same object; the name is refreshed every frame, so Next and Prev
		// show at once.
		gameObject.GetComponent<TextMesh>().text = levels[levelID];
		
		// Uses the same unlock check as OnPress: the padlock object is hidden for unlocked levels
		// and shown for locked ones.
		if (LevelUnlockLogic.IsLevelUnlocked(levelID, _type))
		{
			if (padLock != null)
			{
				padLock.gameObject.SetActive(false);
			}
			
		}
		else
		{
			if (padLock != null)
			{
				padLock.gameObject.SetActive(true);
			}
			
		}
		
		// Runs last, after this frame's choice has been stored.
		DoLevelLoading();
	}
	
	/// <summary>
	/// Checked every frame; in the exit-complete state it stores the level again and asks the first
	/// ScreenLoader found in the scene to load the scene name at levelFiles[levelID].
	/// </summary>
	void DoLevelLoading()
	{
		//Check for level loading (need to wait on sounds before we go)
		if (logic.state == FrontEndLogic.FrontEndState.eFrontendExitComplete )
		{
			LevelUnlockLogic.SetCurrentLevel(levelID, _type);
			ScreenLoader _loader = GameObject.FindObjectOfType(typeof(ScreenLoader)) as ScreenLoader;
			_loader.LoadScreen(levelFiles[levelID]);
		}
	}
}
