using UnityEngine;

/// <summary>
/// The level's rocket race checkpoints in race order, the first being the start line.
/// RocketRaceManager takes this list in its Start in place of the one the camera rig carried.
/// </summary>
public class LevelCPList : MonoBehaviour {

	public RocketRaceCheckPoint[] AllCheckPoints;
}
