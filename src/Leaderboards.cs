/*
 * Wraps Steam leaderboard lookups, score uploads and entry downloads in a polled state machine
 * that takes one request at a time. GetLeaderboardData or PushScoreData stores the target and
 * moves _State out of Ready. Update then advances the fetch or push sub-state each frame and
 * issues the lookup call. The call-result handlers move the sub-state on to the download or upload
 * step and then back to Ready. Downloaded rows land in a ten-slot buffer that the GetCurrentLB
 * getters read by index.
 */
using UnityEngine;
using Steamworks;


public class LeaderBoards : MonoBehaviour
{
	/// <summary>
	/// New requests are accepted only in Ready. A failure in any handler, or a completed download
	/// or upload, returns _State to Ready.
	/// </summary>
	enum LBSystemState
	{
		PushingData,
		FetchingData,
		Ready
	}

	/// <summary>
	/// Steps of a fetch and of a push. Each Pending state waits for a call-result handler to move
	/// it on.
	/// </summary>
	enum LBFetchState
	{
		FindLB,
		FindLBPending,
		FindData,
		FindDataPending,
		Ready
	}
	enum LBPushState
	{
		FindLB,
		FindLBPending,
		PushData,
		PushDataPending,
		Ready
	}


	private LBSystemState _State = LBSystemState.Ready;
	private LBFetchState _FetchState = LBFetchState.Ready;
	private LBPushState _PushState = LBPushState.Ready;
	
	/// <summary>
	/// Board name from GetLBName, used by both the fetch and the push paths.
	/// </summary>
	private string TargetLBName;
	private int TargetLBScore;

	/// <summary>
	/// Handle stored by OnFindLeaderboard and used by the download or upload step that follows.
	/// </summary>
	private SteamLeaderboard_t m_CurrentLeaderboard;
	private bool m_bHasCurrentLB;
	private int m_nLeaderboardEntries;
	
	/// <summary>
	/// Each CallResult is bound to its handler in OnEnable and armed with Set for one outstanding
	/// API call.
	/// </summary>
	protected CallResult<LeaderboardFindResult_t> m_LeaderBoardReceived;
	protected CallResult<LeaderboardScoreUploaded_t> m_LeaderBoardUploaded;
	
	protected CallResult<LeaderboardScoresDownloaded_t> m_LeaderBoardDownloaded;
	
	private bool bLBSet = false;
	
	/// <summary>
	/// Ten reused entries. FindLB zeroes rank and score in all of them before each fetch, and the
	/// display treats rank 0 as an empty row.
	/// </summary>
	private LeaderboardEntry_t[] m_leaderboardEntries = new LeaderboardEntry_t[10];

	/// <summary>
	/// Request type and rank offset copied from GetLeaderboardData for the download step.
	/// </summary>
	private ELeaderboardDataRequest _requestMethod;
	
	private int _CurrentRankOffset;
	
	//ensure names are the same as leaderboards
	private bool btest = true;
	private bool btest2 = true;
	private bool btest3 = true;
	/// <summary>
	/// Index i holds the board name for level i of its family. The lengths 27, 20 and 20 are the
	/// bounds IsIndexValid checks.
	/// </summary>
	private string[] PMLBNames = new string[27] 
												{ 	"LB_PM_1",
													"LB_PM_2",
													"LB_PM_3",
													"LB_PM_4",
													"LB_PM_5",
													"LB_PM_6",
													"LB_PM_7",
													"LB_PM_8",
													"LB_PM_9",
													"LB_PM_10",
													"LB_PM_11",
													"LB_PM_12",
													"LB_PM_13",
													"LB_PM_14",
													"LB_PM_15",
													"LB_PM_16",
													"LB_PM_17",
													"LB_PM_18",
													"LB_PM_19",
													"LB_PM_20",
													"LB_PM_21",
													"LB_PM_22",
													"LB_PM_23",
													"LB_PM_24",
													"LB_PM_25",
													"LB_PM_26",
													"LB_PM_27"
												};
	
	private string[] MLLBNames = new string[20] 
	{ 	
		"LB_ML_1",
		"LB_ML_2",
		"LB_ML_3",
		"LB_ML_4",
		"LB_ML_5",
		"LB_ML_6",
		"LB_ML_7",
		"LB_ML_8",
		"LB_ML_9",
		"LB_ML_10",
		"LB_ML_11",
		"LB_ML_12",
		"LB_ML_13",
		"LB_ML_14",
		"LB_ML_15",
		"LB_ML_16",
		"LB_ML_17",
		"LB_ML_18",
		"LB_ML_19",
		"LB_ML_20"
	};
	private string[] SLLBNames = new string[20] 
	{ 	
		"LB_SL_1",
		"LB_SL_2",
		"LB_SL_3",
		"LB_SL_4",
		"LB_SL_5",
		"LB_SL_6",
		"LB_SL_7",
		"LB_SL_8",
		"LB_SL_9",
		"LB_SL_10",
		"LB_SL_11",
		"LB_SL_12",
		"LB_SL_13",
		"LB_SL_14",
		"LB_SL_15",
		"LB_SL_16",
		"LB_SL_17",
		"LB_SL_18",
		"LB_SL_19",
		"LB_SL_20"
	};
	
	
	/// <summary>
	/// Keeps the object across scene loads and binds the three call-result handlers, so they exist
	/// before Update issues any call.
	/// </summary>
	void OnEnable()
	{
		DontDestroyOnLoad(gameObject);
		m_LeaderBoardReceived = CallResult<LeaderboardFindResult_t>.Create( OnFindLeaderboard );
		m_LeaderBoardUploaded = CallResult<LeaderboardScoreUploaded_t>.Create( OnUploadScore );

		m_LeaderBoardDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create( OnDownloadScore );
	}
	
	/// <summary>
	/// Does nothing until SteamManager reports it is initialised, so a request accepted before that
	/// waits.
	/// </summary>
	void Update()
	{
		if (!SteamManager.Initialized)
			return;
		
		switch(_State)
		{
		case LBSystemState.FetchingData:
			UpdateFetch();
			break;
		case LBSystemState.PushingData:
			UpdatePush();
			break;
		case LBSystemState.Ready:
			break;
		}
	}


	/// <summary>
	/// Advances one fetch step per call. Pending states only wait for a handler to change them.
	/// </summary>
	private void UpdateFetch()
	{
		switch(_FetchState)
		{
		case LBFetchState.FindLB:
			//clear out previous values
			for (int i = 0;i<10;i++)
			{
				m_leaderboardEntries[i].m_nScore = 0;
				m_leaderboardEntries[i].m_nGlobalRank = 0;
			}
			
			
			// The result arrives in OnFindLeaderboard, which moves the fetch on to FindData.
			SteamAPICall_t hFindLB = SteamUserStats.FindLeaderboard( TargetLBName );

			m_LeaderBoardReceived.Set(hFindLB);
			
			_FetchState = LBFetchState.FindLBPending;
			
			break;
		case LBFetchState.FindLBPending:
			//waiting on callback
			break;
		case LBFetchState.FindData:
			
			// Asks for the range -2 to +2 around the offset, which is five rows. For the
			// around-user request the range is relative to the player, so offset 5 asks for places
			// 3 to 7 below them. The friends request ignores the range, and OnDownloadScore picks
			// the window itself.
			SteamAPICall_t hGetLBData = SteamUserStats.DownloadLeaderboardEntries( 
			                 m_CurrentLeaderboard, _requestMethod , -2 +_CurrentRankOffset, 2+_CurrentRankOffset );
			
			m_LeaderBoardDownloaded.Set(hGetLBData);		
			
			_FetchState = LBFetchState.FindDataPending;
			break;
		case LBFetchState.FindDataPending:
			//waiting on callback
			break;
			
		case LBFetchState.Ready:

			break;
		}

	}
	private void UpdatePush()
	{
		switch(_PushState)
		{
		case LBPushState.FindLB:
			// Looks up the board by name on every push. OnFindLeaderboard then moves the push on
			// to PushData.
			SteamAPICall_t hFindLB = SteamUserStats.FindLeaderboard( TargetLBName );
			m_LeaderBoardReceived.Set(hFindLB);		
			
			_PushState = LBPushState.FindLBPending;
			
			break;
		case LBPushState.FindLBPending:
			//waiting on callback
			break;
		case LBPushState.PushData:
			
			// KeepBest leaves the stored score unless the new one is better by the board's sort
			// order. No extra details are attached.
			SteamAPICall_t hSetFinishTime = SteamUserStats.UploadLeaderboardScore( 
			                                                          m_CurrentLeaderboard,
			                                                          ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest,
			                                                          TargetLBScore, null, 0 );	
			m_LeaderBoardUploaded.Set(hSetFinishTime);		
			
			_PushState = LBPushState.PushDataPending;
			break;
		case LBPushState.PushDataPending:
			//waiting on callback
			break;
			
		case LBPushState.Ready:
			
			break;
		}
	}
	


	/// <summary>
	/// True whenever the helper is idle, including after a failed or empty request. In that case
	/// the buffer holds whatever the last step left.
	/// </summary>
	public bool IsDataReady()
	{
		return (_State == LBSystemState.Ready);
	}
	
	/// <summary>
	/// Returns false while any request runs. On acceptance the lookup is issued on a later Update.
	/// </summary>
	public bool GetLeaderboardData(GameLevelType mode, int levelIndex, ELeaderboardDataRequest requestMethod, int offset)
	{
		if (_State == LBSystemState.Ready)
		{
			TargetLBName = GetLBName(mode, levelIndex);	
			_requestMethod = requestMethod;
			_CurrentRankOffset = offset;
			_State = LBSystemState.FetchingData;
			_FetchState = LBFetchState.FindLB;
			
			return true;
		}
		else
			Debug.Log("LB Busy");
		
		return false;
	}
	/// <summary>
	/// Accepts only when idle and the index is in range for the family. Otherwise it returns false
	/// without queueing anything.
	/// </summary>
	public bool PushScoreData(GameLevelType mode, int levelIndex, int score)
	{
		if ((_State == LBSystemState.Ready) && IsIndexValid(levelIndex, mode))
		{
			TargetLBName = GetLBName(mode, levelIndex);	
			TargetLBScore = score;
			_State = LBSystemState.PushingData;
			_PushState = LBPushState.FindLB;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Valid means 0 &lt;= index &lt; the family's name count. An unknown mode leaves maxValid at
	/// 0, so every index fails.
	/// </summary>
	private bool IsIndexValid(int index, GameLevelType mode)
	{
		bool returnValue = true;
		
		if (index < 0)
		{
			returnValue = false;
		}
		
		int maxValid = 0;
		
		switch (mode)
		{
		case GameLevelType.eLevelMan:
			maxValid = PMLBNames.Length;
			break;
		case GameLevelType.eLevelLegs:
			maxValid = MLLBNames.Length;
			break;
		case GameLevelType.eLevelRocket:
			maxValid = SLLBNames.Length;
			break;
		}
		
		if (index >= maxValid)
		{
			returnValue = false;
		}
				
		return returnValue;
	}

	/// <summary>
	/// Returns "bad" for a mode outside the switch.
	/// </summary>
	private string GetLBName(GameLevelType mode, int levelIndex)
	{
		string lbName ="bad";
		switch (mode)
		{
		case GameLevelType.eLevelMan:
			lbName = PMLBNames[levelIndex];
			break;
		case GameLevelType.eLevelLegs:
			lbName = MLLBNames[levelIndex];
			break;
		case GameLevelType.eLevelRocket:
			lbName = SLLBNames[levelIndex];
			break;	
		}

		return lbName;
	}
	
	/// <summary>
	/// A missing board or an I/O failure ends the request. On success the sub-state matching _State
	/// moves on, and the handle is stored for that step.
	/// </summary>
	private void OnFindLeaderboard( LeaderboardFindResult_t pResult, bool bIOFailure )
	{
		
		if ((pResult.m_bLeaderboardFound == 0) || bIOFailure)
		{
			Debug.Log("Leaderboard could not be found\n");
			_State = LBSystemState.Ready;	
			return;
			
		}
		
		switch(_State)
		{
		case LBSystemState.FetchingData:
			_FetchState = LBFetchState.FindData;
			break;
		case LBSystemState.PushingData:
			_PushState = LBPushState.PushData;
			break;
		}

		
		m_CurrentLeaderboard = pResult.m_hSteamLeaderboard;
		m_bHasCurrentLB = true;
	}

	/// <summary>
	/// Completes a push: on success both the push sub-state and _State return to Ready.
	/// </summary>
	private void OnUploadScore( LeaderboardScoreUploaded_t pResult, bool bIOFailure )
	{
		if ((pResult.m_bSuccess == 0) || bIOFailure)
		{
			Debug.Log("Leaderboard could not be set\n");
			_State = LBSystemState.Ready;	
			return;
		}
		
		bLBSet = true;
		
		switch(_State)
		{
		case LBSystemState.FetchingData:
			_FetchState = LBFetchState.Ready;
			break;
		case LBSystemState.PushingData:
			_PushState = LBPushState.Ready;
			break;
		}
		_State = LBSystemState.Ready;
		
	}


	/// <summary>
	/// A download with no entries counts as a failure and leaves the buffer as FindLB zeroed it.
	/// </summary>
	private void OnDownloadScore( LeaderboardScoresDownloaded_t pResult, bool bIOFailure )
	{
		if ((pResult.m_cEntryCount == 0) || bIOFailure)
		{
			Debug.Log("Leaderboard data could not be found");
			_State = LBSystemState.Ready;	
			return;
		}
		
		//find yourself if you are requesting data near yourself
		if(_requestMethod == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
		{
			
			// Scans every friend entry, using slot 0 as scratch, to find the player's position. If
			// the player is absent, index stays 0.
			int index = 0;
			
			CSteamID sid = SteamUser.GetSteamID();

			for( int i = 0; i < pResult.m_cEntryCount; i++)
			{
				SteamUserStats.GetDownloadedLeaderboardEntry( pResult.m_hSteamLeaderboardEntries, i, out m_leaderboardEntries[0] , null, 0);

				if (m_leaderboardEntries[0].m_steamIDUser.m_SteamID == sid.m_SteamID)
				{
					index = i;
				}
			}
			
			// Centres a five-entry window on the user's position in the friends list, clamps it and
			// copies it to slots 0 to 4. For example, with 8 entries and the user at 6, 6-2=4 is
			// clamped to 3, covering 3 to 7.
			int safeIndex = index - 2 + _CurrentRankOffset;
			
			//make sure 5 items will be fetched
			if (safeIndex>(pResult.m_cEntryCount-5))
			{
				safeIndex = pResult.m_cEntryCount - 5;
			}
			
			//make sure requested itme isn't < 0
			if (safeIndex<0)
			{
				safeIndex = 0;
			}
			
			// The window end is clamped too. With 3 entries and the user at 0, safeIndex goes from
			// -2 to 0 and maxIndex 5 is cut to 3, filling slots 0 to 2.
			int maxIndex = safeIndex+5;
			
			//make sure max index doesn't pop off end of array
			if (maxIndex>pResult.m_cEntryCount)
			{
				maxIndex = pResult.m_cEntryCount;	
			}
			
			if (maxIndex<0)
			{
				maxIndex = 0;
			}
			
			for( int i = safeIndex; i < maxIndex; i++)
			{
				SteamUserStats.GetDownloadedLeaderboardEntry( pResult.m_hSteamLeaderboardEntries,
					i, out m_leaderboardEntries[i-safeIndex] , null, 0);	
			}
		}
		
		// Other views copy the entries as they come, capped at the ten-slot buffer. The display
		// shows the first five of these.
		m_nLeaderboardEntries = Mathf.Min(pResult.m_cEntryCount, 10);
		
		if (_requestMethod != ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
		for( int i = 0; i < m_nLeaderboardEntries; i++)
		{
			SteamUserStats.GetDownloadedLeaderboardEntry( pResult.m_hSteamLeaderboardEntries, i, out m_leaderboardEntries[i] , null, 0);
		}		

		// Marks the fetch finished and frees the helper for the next request.
		switch(_State)
		{
		case LBSystemState.FetchingData:
			_FetchState = LBFetchState.Ready;
			break;
		case LBSystemState.PushingData:
			_PushState = LBPushState.Ready;
			break;
		}
		_State = LBSystemState.Ready;
	}



	/// <summary>
	/// Reads slots 0 to 9. The display asks only for 0 to 4.
	/// </summary>
	public int GetCurrentLBRank(int index)
	{
		return m_leaderboardEntries[index].m_nGlobalRank;
	}
	
	public int GetCurrentLBTime(int index)
	{
		return m_leaderboardEntries[index].m_nScore;
	}
	
	/// <summary>
	/// Gets the persona name from the friends API and turns null into an empty string, so the
	/// result can go straight into a text mesh.
	/// </summary>
	public string GetCurrentLBName(int index)
	{
		string name = SteamFriends.GetFriendPersonaName(m_leaderboardEntries[index].m_steamIDUser);
		
		if (name == null)
			name = string.Empty;
		
		return name;
	}
	
	}
