using UnityEngine;

public class ControlTypeDisplay : MonoBehaviour {

	TextMesh _testMesh;

	// Use this for initialization
	void Start () {
		_testMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		_testMesh.text = "< " + ((GameOptions.UseKeys==false)?LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Game_Pad):LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Keyboard)) + " >";
	}
}
