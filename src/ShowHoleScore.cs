using UnityEngine;

public class ShowHoleScore : MonoBehaviour
{
    public int HoleID;
    public int CourseID;
    public int PlayerID;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Score for PlayerID on HoleID, redrawn every frame.
		GetComponent<TextMesh>().text = string.Empty + GolfScoringSystem.GetScoreForHole(PlayerID, HoleID);
	}
}
