using UnityEngine;

public class ShowFinalStroke : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Shows whatever ShowCourseTotal and ShowParTotal stored most recently.
		GetComponent<TextMesh>().text = (LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Strokes) + GolfScoringSystem.FinalStrokeCount)+ " (" + LocalisationManager.GetLOCString (LocalisationManager.KeyIndexes.Par) + ": " + GolfScoringSystem.FinalParCount + ")";
	}
}
