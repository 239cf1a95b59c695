using UnityEngine;

public class EnableIfPlayerJoined : MonoBehaviour {
	
	public int playerID = 0;
	
	void Start () 
	{
		// playerID must be a valid index into PlayersJoined.
		if (!MultiPlayerStaticData.PlayersJoined[playerID])
		{
			// need to destroy ourselves
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
