using UnityEngine;

public class MenuSoundEffects : MonoBehaviour {

	public AudioSource Navigate;
	public AudioSource Select;
		
	// Use this for initialization
	void Start () {
		// Applies the saved volume globally once this object starts.
		AudioListener.volume = GameOptions.SoundVol;
	}
	
	public void PlaySelect()
	{
		Select.Play();
	}
	
	public void PlayNav()
	{
		Navigate.Play();
	}
	// Update is called once per frame
	void Update () {

	}
}
