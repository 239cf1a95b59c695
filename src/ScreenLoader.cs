/*
 * LoadScreen starts a one-second fade-out. fade runs from 1 to 0 with frame time while the fade
 * plane's alpha rises and the music volume drops, and then the target scene loads. Later calls are
 * ignored while a load is under way.
 */
using UnityEngine;

public class ScreenLoader : MonoBehaviour {

	bool loading = false;
	string targetScreen;
	float fade = 1.0f;

	AutoFadePlane _fadePlane;
	MusicSource _music;

	// Use this for initialization
	void Start () {

		_fadePlane = GameObject.FindObjectOfType<AutoFadePlane>();
		_music = GameObject.FindObjectOfType<MusicSource>();
	}
	
	public void LoadScreen(string screen)
	{
		if (!loading)
		{
			loading = true;
			fade = 1.0f;
			targetScreen = screen;
			_fadePlane.gameObject.SetActive(true);
			// Disabling the plane's own fade script leaves its colour under this script's control.
			_fadePlane.enabled = false;

			
		}
	}


	void Update()
	{
	
		if (loading)
		{

			fade -= Time.deltaTime;
			
			fade = Mathf.Clamp01(fade);
			
			if (fade <= 0.0f)
			{
				
				Application.LoadLevel(targetScreen);

			}
			else
			{
				Color fadeColour = new Color(1, 1, 1, 1 - fade);
				
				
				// sharedMaterial is changed, so every renderer using that material fades as well.
				_fadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", fadeColour);
			}




			if (_music)
			{
				_music.music.volume = _music.baseVolume * fade;
			}


		}
	}
}
