using UnityEngine;

/// <summary>
/// Shows the current value of one multiplayer setting as "&lt; value &gt;", redrawn every frame
/// from MultiPlayerStaticData.
/// </summary>
public class MPConfigDisplay : MonoBehaviour {

	public enum MPOptionType { PointsToWin, NumLaps, AIToggle, MatchTime, SideForce, Pickups, PopsToWin, ShipSize };
	public MPOptionType _Type;
	TextMesh _testMesh;
	
	// Use this for initialization
	void Start () {
		_testMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Fetched every frame, so a language change shows at once.
		string OnString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.On);
		string OffString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Off);
		
		switch (_Type)
		{
		case MPOptionType.PointsToWin:
			_testMesh.text = "< " + MultiPlayerStaticData.NumPointsToWin + " >";
			break;
		
		case MPOptionType.NumLaps:
			_testMesh.text = "< " + MultiPlayerStaticData.NumLapsToWin + " >";
			break;
		
		case MPOptionType.AIToggle:
			_testMesh.text = "< "  + ((MultiPlayerStaticData.AutoAI == false) ? OffString : OnString) + " >";
			break;
			
		// MatchTime is stored in seconds, e.g. 90 shows as "< 90 Sec >" with the localised unit.
		case MPOptionType.MatchTime:
			
			string TimeString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Sec);
			_testMesh.text = "< " + MultiPlayerStaticData.MatchTime + " " + TimeString + " >";
			break;
			
		case MPOptionType.SideForce:
			_testMesh.text = "< " + ((MultiPlayerStaticData.AddSideResistance == false) ? OffString : OnString) + " >";
			break;
			
		case MPOptionType.Pickups:
			_testMesh.text = "< " + ((MultiPlayerStaticData.EnablePickups == false) ? OffString : OnString) + " >";
			break;
			
		case MPOptionType.PopsToWin:
			_testMesh.text = "< " + MultiPlayerStaticData.NumPopToWin + " >";
			break;
			
		case MPOptionType.ShipSize:
			
			string NormalString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Normal);
			string BigString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Big);
			
			// Any nonzero BigShips counts as big.
			_testMesh.text = "< " + ((MultiPlayerStaticData.BigShips== 0) ? NormalString : BigString) + " >";
			break;
		}
	}
}
