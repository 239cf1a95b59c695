/*
 * Shows one multiplayer match setting as "< value >" text, reading the MultiPlayerStaticData field
 * chosen by _Type every frame, so values changed elsewhere, such as by MPConfigValue, appear on
 * the next frame.
 */
using UnityEngine;

public class MPConfigDisplay : MonoBehaviour {

	public enum MPOptionType { PointsToWin, NumLaps, AIToggle, MatchTime, SideForce, Pickups, PopsToWin, ShipSize };
	public MPOptionType _Type;
	TextMesh _textMesh;
	
	// Use this for initialization
	void Start () {
		// Cached once; Update needs a TextMesh on this object.
		_textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Localized On and Off labels are fetched each frame and used by the three on/off options
		// below.
		string OnString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.On);
		string OffString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Off);
		
		switch (_Type)
		{
		case MPOptionType.PointsToWin:
			_textMesh.text = "< " + MultiPlayerStaticData.NumPointsToWin + " >";
			break;
		
		case MPOptionType.NumLaps:
			_textMesh.text = "< " + MultiPlayerStaticData.NumLapsToWin + " >";
			break;
		
		case MPOptionType.AIToggle:
			_textMesh.text = "< "  + ((MultiPlayerStaticData.AutoAI == false) ? OffString : OnString) + " >";
			break;
			
		case MPOptionType.MatchTime:
			
			string TimeString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Sec);
			// Match time is held in seconds, so 90 shows as "< 90 " followed by the localized
			// seconds label and " >".
			_textMesh.text = "< " + MultiPlayerStaticData.MatchTime + " " + TimeString + " >";
			break;
			
		case MPOptionType.SideForce:
			_textMesh.text = "< " + ((MultiPlayerStaticData.AddSideResistance == false) ? OffString : OnString) + " >";
			break;
			
		case MPOptionType.Pickups:
			_textMesh.text = "< " + ((MultiPlayerStaticData.EnablePickups == false) ? OffString : OnString) + " >";
			break;
			
		case MPOptionType.PopsToWin:
			_textMesh.text = "< " + MultiPlayerStaticData.NumPopToWin + " >";
			break;
			
		case MPOptionType.ShipSize:
			
			string NormalString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Normal);
			string BigString = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Big);
			
			// A BigShips value of 0 shows the Normal label, and any other value shows Big.
			_textMesh.text = "< " + ((MultiPlayerStaticData.BigShips== 0) ? NormalString : BigString) + " >";
			break;
		}
	}
}
