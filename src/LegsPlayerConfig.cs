/*
 * Sets up the race in Awake for the number of joined players. It instantiates the matching camera
 * configuration prefab and hands it the scene's checkpoints when any exist. For two or three
 * players it renumbers leg controllers and score labels through SwapPlayers. Counts outside one to
 * four match no case, so nothing is instantiated.
 */
using UnityEngine;

public class LegsPlayerConfig : MonoBehaviour
{
	public GameObject singlePlayerCamConfig;
	public GameObject TwoPlayerCamConfig;
	public GameObject ThreePlayerCamConfig;
	public GameObject FourPlayerCamConfig;

	public LegsRaceCheckPoint[] _checkpoints;
	
	// Use this for initialization
	void Awake ()
	{
		switch (MultiPlayerStaticData.NumPlayersJoined ()) {
		case 1:
			SetupSinglePlayer();
			break;

		case 2:
			SetupTwoPlayer();
			break;

		case 3:
			SetupThreePlayer();
			break;

		case 4:
			SetupFourPlayer();
			break;
		}
	}

	/// <summary>
	/// Exchanges two IDs: the holder of PrevID gets NewID and the holder of NewID gets PrevID, for
	/// controllers and then score labels. If no controller (or label) holds NewID, the holder of
	/// PrevID just takes NewID.
	/// </summary>
	void SwapPlayers(int NewID, int PrevID)
	{
		MrLegController[] players = FindObjectsOfType<MrLegController>();


		// Only the last element holding NewID is remembered.
		int changeIdx = -1;

		for (int i = 0; i < players.Length; ++i) {
			if(players[i].PlayerID == NewID)
			{
				changeIdx = i;
			}
		}




		// changeIdx is found before any ID changes, so the element just renamed to NewID is not
		// mistaken for the one that held NewID.
		for (int i = 0; i < players.Length; ++i) {
			if(players[i].PlayerID == PrevID)
			{
				players[i].PlayerID = NewID;
				players[i].RefreshPlayerID();
			}

			// If one element holds both IDs (NewID equals PrevID), it is set to NewID and then
			// back to PrevID.
			if(i == changeIdx)
			{
				players[i].PlayerID = PrevID;
				players[i].RefreshPlayerID();
			}
		}


		BalloonPopScore[] scoreLabels = FindObjectsOfType<BalloonPopScore>();
		changeIdx = -1;
		for (int i = 0; i < scoreLabels.Length; ++i) {
			if(scoreLabels[i].playerID == NewID)
			{
				changeIdx = i;
			}
		}
		for (int i = 0; i < scoreLabels.Length; ++i) {
			if(scoreLabels[i].playerID == PrevID)
			{
				scoreLabels[i].playerID = NewID;
			}
			
			if(i == changeIdx)
			{
				scoreLabels[i].playerID = PrevID;
			}
		}
	}
	
	void SetupSinglePlayer()
	{
		GameObject g = (GameObject)Instantiate(singlePlayerCamConfig, transform.position, transform.rotation);
		if (_checkpoints.Length > 0) {
			g.GetComponentInChildren<LegsRacingManager> ()._CheckPoints = _checkpoints;
		}
	}

	void SetupTwoPlayer()
	{
		GameObject g = (GameObject)Instantiate(TwoPlayerCamConfig, transform.position, transform.rotation);
		if (_checkpoints.Length > 0) {
			g.GetComponentInChildren<LegsRacingManager> ()._CheckPoints = _checkpoints;
		}
		
		// Swaps the controller holding ID 1 with the one holding whatever ID GetNthPlayerID(1)
		// returns.
		int nextID = MultiPlayerStaticData.GetNthPlayerID (1);
		
		SwapPlayers (nextID, 1);
	}

	void SetupThreePlayer()
	{
		GameObject g = (GameObject)Instantiate(ThreePlayerCamConfig, transform.position, transform.rotation);
		if (_checkpoints.Length > 0) {
			g.GetComponentInChildren<LegsRacingManager> ()._CheckPoints = _checkpoints;
		}
		
		int nextID = MultiPlayerStaticData.GetNthPlayerID (2);
		
		// The two swaps run in order, so the second sees IDs already changed by the first.
		SwapPlayers (nextID, 2);
			
		nextID = MultiPlayerStaticData.GetNthPlayerID (1);
		SwapPlayers (nextID, 1);
	}
	
	void SetupFourPlayer()
	{
		// Four players get no renumbering.
		GameObject g = (GameObject)Instantiate(FourPlayerCamConfig, transform.position, transform.rotation);
		if (_checkpoints.Length > 0) {
			g.GetComponentInChildren<LegsRacingManager> ()._CheckPoints = _checkpoints;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
