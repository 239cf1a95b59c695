using UnityEngine;

public class ShowParTotal : MonoBehaviour 
{
	public int ParTotal;
	// Use this for initialization
	void Start ()
	{
			
	}
	
	// Update is called once per frame
	void Update () 
	{
		GetComponent<TextMesh>().text = string.Empty + ParTotal;

		// Publishes ParTotal every frame for ShowFinalStroke to read.
		GolfScoringSystem.FinalParCount = ParTotal;
	}
}
