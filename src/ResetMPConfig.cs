using UnityEngine;

public class ResetMPConfig : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
        // Clears the static multiplayer config whenever the scene holding this starts.
        MultiPlayerStaticData.ResetConfigData();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
