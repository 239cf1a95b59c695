using UnityEngine;

public class ShowCourseTotal : MonoBehaviour {

	public int FromHoleID;
	public int ToHoleID;
	public int PlayerID;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		int pScore = 0;
		// FromHoleID is included and ToHoleID is not. The sum is stored as FinalStrokeCount every
		// frame.
		for (int n = FromHoleID; n < ToHoleID; n++)
		{
			pScore += GolfScoringSystem.GetScoreForHole(PlayerID, n);
		}

		GetComponent<TextMesh>().text = string.Empty + pScore;

		GolfScoringSystem.FinalStrokeCount = pScore;
	}
}
