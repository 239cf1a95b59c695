using UnityEngine;

/// <summary>
/// The level's rocket race checkpoints in race order, the first being the start line.
/// RocketRaceManager takes this list in its Start in place of the one the camera rig carried.
/// </summary>
public class LevelCPList : MonoBehaviour {

	public RocketRaceCheckPoint[] AllCheckPoints;
	
	/// <summary>
	/// With no list set, the checkpoints below this object are used, in hierarchy order. Awake runs
	/// before any Start, so the manager sees the filled list.
	/// </summary>
	void Awake () {
		if (AllCheckPoints == null || AllCheckPoints.Length == 0)
		{
			AllCheckPoints = GetComponentsInChildren<RocketRaceCheckPoint>();
		}
	}
}
