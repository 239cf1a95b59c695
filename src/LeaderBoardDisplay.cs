/*
 * Shows one level's leaderboard as five rows of rank, time and name on 3D text meshes, and lets
 * the player browse with stick, D-pad and a button. Each frame Update reads input through
 * CheckInput and compares level, rank offset and view mode with last frame's values. On any change
 * it blanks the rows and flags a refresh. A flagged refresh goes to the shared LeaderBoards helper
 * at most once every two seconds, and the flag clears only when the helper accepts it. While
 * nothing is pending and the helper is idle, the rows are rewritten from the helper's entry buffer
 * every frame.
 */
using UnityEngine;
using Steamworks;

/// <summary>
/// Relies on a LeaderBoards component being in the scene when Start runs, because Update and
/// UpdateTextMeshes call it every frame.
/// </summary>
public class LeaderBoardDisplay : MonoBehaviour
{
	/// <summary>
	/// Rows map to buffer slots by number: slot 0 of the helper fills Rank1, Time1 and Name1, and
	/// slot 4 fills the fifth row.
	/// </summary>
	public TextMesh Rank1;
	public TextMesh Rank2;
	public TextMesh Rank3;
	public TextMesh Rank4;
	public TextMesh Rank5;
	
	public TextMesh Time1;
	public TextMesh Time2;
	public TextMesh Time3;
	public TextMesh Time4;
	public TextMesh Time5;	
	
	public TextMesh Name1;
	public TextMesh Name2;
	public TextMesh Name3;
	public TextMesh Name4;
	public TextMesh Name5;
	
	/// <summary>
	/// Shows _LevelNames[_CurrentLevelID] and is rewritten on every Update.
	/// </summary>
	public TextMesh LevelName;

	public MeshRenderer Hints;
	public Material Mat1;
	public Material Mat2;

	/// <summary>
	/// CheckInput switches these along with the view mode. HintTrans1 is active in the friends view
	/// and HintTrans2 in the global around-user view. Neither is set until the first toggle.
	/// </summary>
	public GameObject HintTrans1;
	public GameObject HintTrans2;
	
	
	/// <summary>
	/// Chooses which localised name list Start fills and which leaderboard family the helper is
	/// asked for. eLevelLegs, eLevelMan and eLevelRocket are handled.
	/// </summary>
	public GameLevelType _Type;
	/// <summary>
	/// Sized in the Inspector. Start writes indices 0 to 19 for the Legs and Rocket types and 0 to
	/// 26 for Man, so it needs at least that many slots. Its length also sets where CheckInput
	/// wraps.
	/// </summary>
	public string[] _LevelNames;

	/// <summary>
	/// Index into _LevelNames and into the helper's per-family leaderboard name arrays. CheckInput
	/// wraps it at both ends.
	/// </summary>
	public int _CurrentLevelID = 0;
	/// <summary>
	/// Moves the fetched five-row window along the board. Update resets it to 0 whenever the level
	/// or view mode changes.
	/// </summary>
	public int _CurrentRankOffset;
	
	/// <summary>
	/// Starts at -1 so the first Update sees a change and schedules the first fetch.
	/// </summary>
	private int prevLevelID = -1;
		
	/// <summary>
	/// Last frame's offset and view mode, compared in Update to detect changes.
	/// </summary>
	private int prevOffset;
	/// <summary>
	/// Starts in the global around-user view. Fire3 swaps it with the friends view.
	/// </summary>
	private ELeaderboardDataRequest _ViewMode = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
	private ELeaderboardDataRequest prevViewMode = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;

	
	private LeaderBoards _LeaderboardHelper;
	
	/// <summary>
	/// Seconds built up since the last request was sent. It starts at 0, so even the first request
	/// waits the full two seconds.
	/// </summary>
	private float safeDelay = 0.0f;
	
	/// <summary>
	/// True while the shown data is stale. It clears only when the helper accepts a request.
	/// </summary>
	private bool RefreshRequired = false;	
	/// <summary>
	/// Edge gate for axis input: one step per push. It re-arms only when every axis is back inside
	/// the dead zone.
	/// </summary>
	private bool gate = false;
	
	/// <summary>
	/// Finds the helper and fills _LevelNames with localised titles for the current _Type. For any
	/// other type the array keeps its Inspector values.
	/// </summary>
	void Start ()
	{
		_LeaderboardHelper = FindObjectOfType<LeaderBoards>();
			if (_Type==GameLevelType.eLevelLegs)
		{
				_LevelNames[0] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Pointless_bridge);
				_LevelNames[1] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Walk_in_the_park);
				_LevelNames[2] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Strange_cube);
				_LevelNames[3] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_The_Piano);
				_LevelNames[4] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_GraveYard);
				_LevelNames[5] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Alien_Moons);
				_LevelNames[6] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Lifted);
				_LevelNames[7] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Playground);
				_LevelNames[8] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_the_warehouse);
				_LevelNames[9] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_jumpy_boing_boing);
				_LevelNames[10] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Dizzy);
				_LevelNames[11] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_The_saws);
				_LevelNames[12] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Swingy_Circle);
				_LevelNames[13] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Pier_pressure);
				_LevelNames[14] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Cross_Saw);
				_LevelNames[15] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Triangle);
				_LevelNames[16] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_the_belts);
				_LevelNames[17] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Worm_food);
				_LevelNames[18] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_Water_park);
				_LevelNames[19] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_ML_sawn);	
		}
		if (_Type==GameLevelType.eLevelMan)
			{
				_LevelNames[0] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_First_Moon);
				_LevelNames[1] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Desert_Island);
				_LevelNames[2] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Inside_Outside);
				_LevelNames[3] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_zig_zag);
				_LevelNames[4] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_castles_in_the_sky);
				_LevelNames[5] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_many_moons);
				_LevelNames[6] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_tick_tock);
				_LevelNames[7] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_The_Corners);
				_LevelNames[8] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_train_to_nowhere);
				_LevelNames[9] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_binary_system);
				_LevelNames[10] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_space_station_1);
				_LevelNames[11] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Around_we_go);
				_LevelNames[12] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_alignment);
				_LevelNames[13] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_room_of_doom);
				_LevelNames[14] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Absurd_squashy_things);
				_LevelNames[15] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_discs_of_doom);
				_LevelNames[16] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_happy_planet);
				_LevelNames[17] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_water_world);
				_LevelNames[18] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_swingers);
				_LevelNames[19] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_the_grinder);
				_LevelNames[20] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_three_rings);
				_LevelNames[21] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_spin_and_swing);
				_LevelNames[22] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Crossed);
				_LevelNames[23] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Massive_saw);
				_LevelNames[24] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Lets_Fly);
				_LevelNames[25] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_rings_of_death);
				_LevelNames[26] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_PM_Space_station_of_doom);
			}	
		if (_Type==GameLevelType.eLevelRocket)
			{
				_LevelNames[0] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_happy_island);
				_LevelNames[1] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_little_planet);
				_LevelNames[2] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_little_system);
				_LevelNames[3] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_The_Pyramid);
				_LevelNames[4] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_In_the_loop);
				_LevelNames[5] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Asteroid);
				_LevelNames[6] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_crushing_cubes);
				_LevelNames[7] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_spinny_system);
				_LevelNames[8] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_the_darkness);
				_LevelNames[9] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_The_docks);
				_LevelNames[10] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_the_cave);
				_LevelNames[11] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Ballooney);
				_LevelNames[12] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Wind_Machine);
				_LevelNames[13] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Piston_Room);
				_LevelNames[14] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Disc_of_death);
				_LevelNames[15] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Inside_the_machine);
				_LevelNames[16] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Metal_Planet);
				_LevelNames[17] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_The_water_City);
				_LevelNames[18] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Sawn_Up);
				_LevelNames[19] =LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.LEVELNAME_SL_Labyrinth);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		float waitTime = 2.0f;
		
			// Runs before CheckInput, so after a level change the new name appears one frame
			// later.
			LevelName.text = _LevelNames[_CurrentLevelID];
		CheckInput();
		if (prevLevelID!=_CurrentLevelID || prevOffset!=_CurrentRankOffset || _ViewMode!=prevViewMode)
		{	
			// Changing the level or the view starts the new board at the default window. Changing
			// only the offset keeps the new offset.
			if (prevLevelID!=_CurrentLevelID || _ViewMode!=prevViewMode)
			{
				_CurrentRankOffset = 0;			
			}
			
			// Placeholders stay in the rows until a refreshed download has completed.
			emptyTextBoxes();
			
			Debug.Log ("requesting data a");
						
			RefreshRequired = true;
			
		}
		
		// While the helper is idle, the rows are redrawn every frame from its last data. They stay
		// blank while a refresh waits to be sent or the helper is still working on it.
		if (!RefreshRequired && _LeaderboardHelper.IsDataReady())
		{			
			UpdateTextMeshes();
		}
		
		// The snapshot is taken after any offset reset, so the next frame does not see the reset
		// as a second change.
		prevOffset = _CurrentRankOffset;
		prevLevelID = _CurrentLevelID;
		prevViewMode = _ViewMode;
		
		// Throttles requests: nothing is sent until two seconds have built up. At 60 fps that is
		// about 120 frames, and a change made in the meantime waits, flagged, for the next window.
		if (safeDelay<waitTime)
		{
			safeDelay+=Time.deltaTime;
			return;
		}
		
		
		if (RefreshRequired)
		{
			// The timer restarts even when the busy helper refuses the request. A refused request
			// therefore stays flagged and is retried two seconds later.
			safeDelay = 0.0f;			

			if(_LeaderboardHelper.GetLeaderboardData(_Type , _CurrentLevelID,_ViewMode, _CurrentRankOffset))
			{
				Debug.Log ("requesting data");
				RefreshRequired = false;
			}
		}
		
		
	}
	
	/// <summary>
	/// Each frame only the first matching direction acts, checked in the order left, right, down,
	/// up. Either the analogue axis or the D-pad beyond ±0.1 counts.
	/// </summary>
	private void CheckInput()
	{
	if (Input.GetAxis("Horizontal")<-0.1f || Input.GetAxis("DPadX")<-0.1f)
		{
			if (gate==true)
			{
				_CurrentLevelID--;
				if (_CurrentLevelID<0)
				{
					// Wraps from the first level to the last.
					_CurrentLevelID = _LevelNames.Length-1;
				}
				gate = false;
			}
		}
		else if (Input.GetAxis("Horizontal")>0.1f || Input.GetAxis("DPadX")>0.1f)
		{
			if (gate==true)
			{
				_CurrentLevelID++;
				
				if (_CurrentLevelID>=_LevelNames.Length)
				{
					// Wraps from the last level back to the first.
					_CurrentLevelID = 0;
				}
				
				gate = false;
			}			
		}
		else if (Input.GetAxis("Vertical")<-0.1f || Input.GetAxis("DPadY")<-0.1f)
		{
			if (gate==true)
			{
				// Down raises the offset by one and up lowers it. The helper adds the offset to
				// the window it requests.
				_CurrentRankOffset++;
				gate = false;
			}
		}
		else if (Input.GetAxis("Vertical")>0.1f || Input.GetAxis("DPadY")>0.1f)
		{
			if (gate==true)
			{
				_CurrentRankOffset--;
				gate = false;
			}			
		}
		else
		{
			// Re-arms the gate only when every axis is centred.
			gate = true;
		}
	
	// Fire3 swaps between the two view modes. Update then sees the change in the same frame,
	// resets the offset and schedules a fetch.
	if (Input.GetButtonDown("Fire3"))
		{
			Debug.Log ("toggle SorteMethod");
			
			if (_ViewMode==ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
			{
				_ViewMode = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
				
				Debug.Log ("toggleA");
				HintTrans1.SetActive(true);
				HintTrans2.SetActive(false);
			}
			else 
			{
				_ViewMode = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
				Debug.Log ("toggleB");
				HintTrans1.SetActive(false);
				HintTrans2.SetActive(true);
			}
			
		}		
	}
	
	/// <summary>
	/// ".." is the placeholder for a row with no data. UpdateTextMeshes uses it too.
	/// </summary>
	private void emptyTextBoxes()
	{
			Rank1.text = "..";
			Rank2.text = "..";
			Rank3.text = "..";
			Rank4.text = "..";
			Rank5.text = "..";
					
			Time1.text = "..";
			Time2.text = "..";
			Time3.text = "..";
			Time4.text = "..";
			Time5.text = "..";
					
			Name1.text = "..";
			Name2.text = "..";
			Name3.text = "..";
			Name4.text = "..";
			Name5.text = "..";	
	}
	
	/// <summary>
	/// Formats a millisecond score as whole seconds plus a three-digit fraction. For example, 83456
	/// splits into 83 and 456 and shows as 83.456, and 5007 shows as 5.007.
	/// </summary>
	private string ConvertToTime(int timeMS)
	{
		
		int seconds = timeMS/1000;
		
		int miliseconds = timeMS - seconds*1000;
		
		return seconds.ToString() +"."+miliseconds.ToString("D3");
	}
	
	/// <summary>
	/// Copies buffer slots 0 to 4 into the rows, then blanks every row whose rank is 0. The helper
	/// zeroes ranks before each fetch, so slots the last download did not fill show as
	/// placeholders.
	/// </summary>
	private void UpdateTextMeshes()
	{
		Rank1.text = _LeaderboardHelper.GetCurrentLBRank(0).ToString();
		Rank2.text = _LeaderboardHelper.GetCurrentLBRank(1).ToString();
		Rank3.text = _LeaderboardHelper.GetCurrentLBRank(2).ToString();
		Rank4.text = _LeaderboardHelper.GetCurrentLBRank(3).ToString();
		Rank5.text = _LeaderboardHelper.GetCurrentLBRank(4).ToString();
				
		Time1.text = ConvertToTime(_LeaderboardHelper.GetCurrentLBTime(0));
		Time2.text = ConvertToTime(_LeaderboardHelper.GetCurrentLBTime(1));
		Time3.text = ConvertToTime(_LeaderboardHelper.GetCurrentLBTime(2));
		Time4.text = ConvertToTime(_LeaderboardHelper.GetCurrentLBTime(3));
		Time5.text = ConvertToTime(_LeaderboardHelper.GetCurrentLBTime(4));
				
		Name1.text = _LeaderboardHelper.GetCurrentLBName(0);
		Name2.text = _LeaderboardHelper.GetCurrentLBName(1);
		Name3.text = _LeaderboardHelper.GetCurrentLBName(2);
		Name4.text = _LeaderboardHelper.GetCurrentLBName(3);
		Name5.text = _LeaderboardHelper.GetCurrentLBName(4);
		
		// These checks run after the copy so the placeholder also overwrites any name and time
		// left from an earlier download.
		if (_LeaderboardHelper.GetCurrentLBRank(0)==0)
		{
			Rank1.text = "..";
			Time1.text = "..";
			Name1.text = "..";
		}
		if (_LeaderboardHelper.GetCurrentLBRank(1)==0)
		{
			Rank2.text = "..";
			Time2.text = "..";
			Name2.text = "..";
		}
		if (_LeaderboardHelper.GetCurrentLBRank(2)==0)
		{
			Rank3.text = "..";
			Time3.text = "..";
			Name3.text = "..";
		}
		if (_LeaderboardHelper.GetCurrentLBRank(3)==0)
		{
			Rank4.text = "..";
			Time4.text = "..";
			Name4.text = "..";
		}
		if (_LeaderboardHelper.GetCurrentLBRank(4)==0)
		{
			Rank5.text = "..";
			Time5.text = "..";
			Name5.text = "..";
		}
	}
}
