/*
 * On Start, sends the last level time in milliseconds to the leaderboard helper for this mode.
 */
using UnityEngine;

public class ScorePoster : MonoBehaviour
{	
	public GameLevelType _Mode;
	
	private LeaderBoards _LeaderBoardHelper;
	
	// Use this for initialization
	void Start () 
	{
		_LeaderBoardHelper = FindObjectOfType(typeof(LeaderBoards)) as LeaderBoards;
		
		int LevelID = LevelUnlockLogic.GetCurrentLevel(_Mode);
		
		int levelTimeMilliseconds = (int)(LevelUnlockLogic.lastLevelTime * 1000);
		
		
		// The level index sent is one below the current level. A time of 12.345 s is sent as
		// 12345.
		_LeaderBoardHelper.PushScoreData(_Mode, LevelID-1, levelTimeMilliseconds);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
