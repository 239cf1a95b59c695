/*
 * On Awake, picks a camera prefab by the number of joined players, creates it, and gives its race
 * manager the scene's checkpoints. With 2 or 3 players it then renumbers ships and their displays
 * so the low seats carry the joined pad IDs. Any count other than 1 to 4 does nothing.
 */
using UnityEngine;

public class RocketRacePlayerConfig : MonoBehaviour
{
	public GameObject singlePlayerCamConfig;
	public GameObject TwoPlayerCamConfig;
	public GameObject ThreePlayerCamConfig;
	public GameObject FourPlayerCamConfig;
	public RocketRaceCheckPoint[] _checkpoints;
	
	void Awake()
	{
		switch (MultiPlayerStaticData.NumPlayersJoined())
		{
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
	
	void SetupSinglePlayer()
	{
		GameObject camInstance = (GameObject)Instantiate(singlePlayerCamConfig, transform.position, transform.rotation);
		RocketRaceManager manager = camInstance.GetComponentInChildren<RocketRaceManager>();
		manager._CheckPoints = _checkpoints;
		
	}
	
	void SwapPlayers(int NewID, int PrevID)
	{
		// The ship holding PrevID takes NewID, and the ship found holding NewID takes PrevID. If
		// no ship holds NewID, PlayerSwapID stays 0 and the ship at index 0 is the one given
		// PrevID.
		SpaceShip[] Players = FindObjectsOfType(typeof(SpaceShip)) as SpaceShip[];
		int PlayerSwapID = 0;
		for (int i = 0; i < Players.Length; i++)
		{
			if (Players[i].PlayerID == NewID)
			{
				PlayerSwapID = i;
			}
		}
		
		for (int i = 0; i < Players.Length; i++)
		{
			if (Players[i].PlayerID == PrevID)
			{
				Players[i].PlayerID = NewID;
				Players[i].RefreshPlayerID();
			}
			if (i == PlayerSwapID)
			{
				Players[i].PlayerID = PrevID;
				Players[i].RefreshPlayerID();
			}
			
		}
		
		RocketRacePosDisplay[] posDisplays = FindObjectsOfType(typeof(RocketRacePosDisplay)) as RocketRacePosDisplay[];
		for (int i = 0; i < posDisplays.Length; i++)
		{
			// Only displays showing PrevID move to NewID. Displays already showing NewID are left
			// alone.
			if (posDisplays[i].playerID == PrevID)
			{
				posDisplays[i].playerID = NewID;
			}
		}

		RocketRaceLapDisplay[] lapDisplays = FindObjectsOfType(typeof(RocketRaceLapDisplay)) as RocketRaceLapDisplay[];
		for (int i = 0; i < lapDisplays.Length; i++)
		{
			if (lapDisplays[i].playerID == PrevID)
			{
				lapDisplays[i].playerID = NewID;
			}
		}
	
	}
	
	
	
	
	void SetupTwoPlayer()
	{
		GameObject camInstance = (GameObject)Instantiate(TwoPlayerCamConfig, transform.position, transform.rotation);
		RocketRaceManager manager = camInstance.GetComponentInChildren<RocketRaceManager>();
		manager._CheckPoints = _checkpoints;
		
		int NewPlayerID = MultiPlayerStaticData.GetNthPlayerID(1);
		// Example: if GetNthPlayerID(1) gives 3, ship 1 and its displays become 3, and ship 3
		// becomes 1.
		SwapPlayers(NewPlayerID, 1);
	}
	
	void SetupThreePlayer()
	{
		GameObject camInstance = (GameObject)Instantiate(ThreePlayerCamConfig, transform.position, transform.rotation);
		RocketRaceManager manager = camInstance.GetComponentInChildren<RocketRaceManager>();
		manager._CheckPoints = _checkpoints;
		
		int NewPlayerID = MultiPlayerStaticData.GetNthPlayerID(2);
		// The order matters. If GetNthPlayerID gives 3 for seat 2 and 2 for seat 1, ships 0,1,2,3
		// end up as 0,2,3,1, so seat 1 holds ID 2. Swapping seat 1 first would leave seat 1 with
		// ID 3.
		SwapPlayers(NewPlayerID, 2);
		
		NewPlayerID = MultiPlayerStaticData.GetNthPlayerID(1);
		SwapPlayers(NewPlayerID, 1);
	}
	
	void SetupFourPlayer()
	{
		GameObject camInstance = (GameObject)Instantiate(FourPlayerCamConfig, transform.position, transform.rotation);
		RocketRaceManager manager = camInstance.GetComponentInChildren<RocketRaceManager>();
		manager._CheckPoints = _checkpoints;
	}
	
	
	void Update()
	{
		
	}
}
