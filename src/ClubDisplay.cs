using UnityEngine;

public class ClubDisplay : MonoBehaviour {

	GolfLogic _golfLogic;
	// Use this for initialization
	void Start () {
		// Needs a GolfLogic in the scene, or Update throws every frame.
		_golfLogic = (GolfLogic)FindObjectOfType(typeof(GolfLogic));
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<TextMesh>().text = _golfLogic.GetClubName();
	}
}
