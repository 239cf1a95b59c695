using UnityEngine;

public class ControlTypeDisplay : MonoBehaviour {

	TextMesh _textMesh;

	// Use this for initialization
	void Start () {
		_textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		_textMesh.text = "< " + ((GameOptions.UseKeys==false)?LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Game_Pad):LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Keyboard)) + " >";
	}
}
