using UnityEngine;

public class GolfTutorialLoader : BaseButton {

	public string MenuScreenName = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
		BaseInit();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public override void OnPressRelease()
	{
		GolfScoringSystem scoring = FindObjectOfType<GolfScoringSystem>();
		// Hole 18 is row 19, the last one; reset runs before the scene load.
		scoring.MinHoleStart = 18;
		scoring.ForceReInit();
		
		Application.LoadLevel(MenuScreenName);
	}
}
