/*
 * Label on a character that shows the abbreviated player number while the intro is active. After
 * the intro it shrinks to nothing over 2 seconds and then deactivates. It copies the camera's
 * rotation each frame so that it faces the view.
 */
using UnityEngine;

public class PlayerMarker : MonoBehaviour 
{
	FollowCam2D _cam;

	LevelLogic _logic;

	GameCharacter player;
	TextMesh text;

	float fadeAmount = 1;

	float fadeSpeed = 0.5f;
	// Use this for initialization
	void Start () 
	{
		_cam = FindObjectOfType<FollowCam2D>();
		_logic = FindObjectOfType<LevelLogic>();
		player = GetComponentInParent<GameCharacter>();

		text = GetComponentInChildren<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.rotation = _cam.transform.rotation;

		if(_logic.IsIntroActive() == false)
		{
			// At fadeSpeed 0.5 the scale drops from 1 to 0 in 1 / 0.5 = 2 seconds.
			fadeAmount -= Time.deltaTime * fadeSpeed;
			if(fadeAmount < 0)
			{
				// Once inactive, Update stops, so the marker does not come back even if the intro
				// restarts.
				gameObject.SetActive(false);	
			}
		}
		else
		{
			text.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.PLAYER_ABRV)+(player.PlayerID+1).ToString();
			fadeAmount = 1;
		}

		transform.localScale = Vector3.one * fadeAmount;
	}
}
