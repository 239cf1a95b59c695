/*
 * Builds the credits text from localised headings and fixed names, then scrolls the text mesh
 * upward and returns to the Init scene when it has gone far enough.
 */
using UnityEngine;

public class CreditScroller : MonoBehaviour {

	string text;
	Vector3 scrollPos = Vector3.zero;

	void Start () {
		scrollPos = Vector3.zero;
		// Starting at y -5 and rising 0.7 units per second, the text passes y 33 after about 54
		// seconds ((33+5)/0.7).
		scrollPos.y = -5.0f;
	 

		text = "-Perfect Universe-\n \n\n\n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_DESIGN_AR_MUSIC)+"\n \nSam Rivers\n \n\n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_ADDITIONAL)+"\n \nLee Carter\n \n\n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_EDIT)+"\n \nJo Bellamy\n \n\n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_SOUND)+"\n \nhttp://www.freesfx.co.uk\n \n\n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_TESTING)+"\n \nPat Morgan\n \nChris  Dale\n \nRobin Ash\n \nKim Ford\n \nDana Reed\n \nLee Carter\n \n\n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_THANKS)+"\n \n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_MSG1)+"\n \n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_MSG2)+"\n \n"
				+LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.CRED_MSG3)+"\n \nSam Rivers\n \n";

		GetComponent<TextMesh>().text = text;
	}
	
	// Update is called once per frame
	void Update () {
		// The position is applied before the increment, so each frame shows the offset computed on
		// the previous frame.
		transform.position = scrollPos;
		scrollPos.y+= Time.deltaTime * 0.7f;
		// Loading continues to be requested on each later frame while y stays past 33.
		if(scrollPos.y > 33.0f)
			Application.LoadLevel("Init");
	}
}
