using UnityEngine;

/// <summary>
/// One waypoint; nodeID is assigned by AIRaceNodeSystem at Start and gives this node's position in
/// its list.
/// </summary>
public class AIRaceNode : MonoBehaviour {
    [HideInInspector]
    public int nodeID;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
