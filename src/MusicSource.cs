/*
 * Plays the attached AudioSource at its authored volume scaled by GameOptions.MusicVol. It pauses
 * while the frame time is near zero, or during the intro when PauseOnInto is set.
 * ignoreListenerVolume keeps the music independent of AudioListener.volume.
 */
using UnityEngine;

public class MusicSource : MonoBehaviour 
{
	[HideInInspector]
	public AudioSource music;

	[HideInInspector]
	public float baseVolume;

	public float OriginalVolume;

	public bool realTimeVolumeUpdate;

	// Use this for initialization

	LevelLogic _logic;

	public bool PauseOnInto;

	bool paused;

	void Start () 
	{
		_logic = FindObjectOfType<LevelLogic>();
		
		music = GetComponent<AudioSource>();
		music.Play();
		music.ignoreListenerVolume = true;

		OriginalVolume = music.volume;

		music.volume = OriginalVolume * GameOptions.MusicVol;
		baseVolume = music.volume;
	}

	// Update is called once per frame
	void Update () 
	{
		// Time.deltaTime falls to near zero when the time scale is 0, which is how a stopped game
		// is detected.
		if(Time.deltaTime < 0.0001f || (PauseOnInto && _logic && _logic.IsIntroActive()))
		{
			paused = true;
			music.Pause();
		}
		else if(paused)
		{
			music.UnPause();
		}


		if(realTimeVolumeUpdate)
		{
			music.volume = OriginalVolume * GameOptions.MusicVol;
			baseVolume = music.volume;
		}
	}
	
	/// <summary>
	/// Scales the option volume by vol; for example, 0.8 × 1 × 0.5 gives 0.4. When
	/// realTimeVolumeUpdate is on, the next Update overwrites this.
	/// </summary>
	public void forceVolume(float vol)
	{
		music.volume =  OriginalVolume * GameOptions.MusicVol * vol;
	}
}
