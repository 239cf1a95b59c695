/*
 * On release, loads the scene named in HoleLevelNames at the scoring system's hole ID minus
 * courseStartOffset; e.g. ID 5 with offset 3 loads entry 2.
 */
using UnityEngine;

public class ContinueToNextHole : BaseButton {
	public string[] HoleLevelNames = new string[] {string.Empty};
    public int courseStartOffset=0;

	void Start () { 
		BaseInit ();
	}
	
	// Update is called once per frame
 	void Update () { 
	}

	public override void OnPressRelease() {
        Debug.Log("holeID:" + (GolfScoringSystem.GetHoleID() - courseStartOffset));
       FindObjectOfType<ScreenLoader>().LoadScreen(HoleLevelNames[GolfScoringSystem.GetHoleID() - courseStartOffset]);
 	}}
