/*
 * Plays the game's one-shot effects and a thrust sound from AudioSources set in the inspector, and
 * pauses them while time is stopped. PlaySound maps each SoundEffect value to one source.
 * SetThrustVolume eases the thrust source toward a target on each call. Update checks
 * Time.deltaTime every frame, and the soundPaused flag makes the pause and the unpause each happen
 * once per change.
 */
using UnityEngine;

public class SoundEffects : MonoBehaviour {

   public AudioSource CollectSound;
   public AudioSource FootStepSound;
   public AudioSource JumpSound;
   public AudioSource DieSound;
   public AudioSource GolfHitSound;
   public AudioSource ThrustSound;
	public AudioSource ExplodeSound;
	public AudioSource PopSound;
	public AudioSource WooshSound;
	public AudioSource SploshSound;
	public AudioSource ClapSound;
	public AudioSource BallHitSound;
	public AudioSource EndFanfairSound;
	public AudioSource WhistleSound;
	

	AudioListener listener;
   /// <summary>
   /// True after Update has paused the sources, so each branch in Update runs once per change of
   /// time state rather than every frame.
   /// </summary>
   private bool soundPaused;

	// Use this for initialization
	void Start () {

		// AudioListener.volume is static and scales all audio in the scene, not just these
		// sources.
		AudioListener.volume = GameOptions.SoundVol;
		
		if(ThrustSound)
		{
			// The thrust source is only played here; afterwards it is made louder or quieter
			// through SetThrustVolume, never restarted.
			ThrustSound.Play();
		}
    }

   public void SetThrustVolume(float TargetVol)
   {
      if (ThrustSound)
      {
         // Each call closes 20% of the remaining gap: from 0 toward 1 the volume reads 0.2, 0.36,
         // 0.488 on successive calls, so the fade speed depends on how often callers run.
         ThrustSound.volume = Mathf.Lerp(ThrustSound.volume, TargetVol , 0.2f);
      }
   }

	public void PlaySound(SoundEffect ID)
	{
		switch (ID)
		{
			case SoundEffect.Collect:
				CollectSound.Play();
				break;
         case SoundEffect.Footsteps:
            FootStepSound.Play();
            break;
         case SoundEffect.Jump:
            JumpSound.Play();
            break;
         case SoundEffect.Die:
            DieSound.Play();
            break;
         case SoundEffect.BallHit:
            GolfHitSound.Play();
            break;
         case SoundEffect.BallBounce:
            BallHitSound.Play();
            break;
			case SoundEffect.Explode:
				ExplodeSound.Play();
				break;
			case SoundEffect.Pop:
				PopSound.Play();
				break;
			case SoundEffect.Woosh:
				WooshSound.Play();
				break;
			case SoundEffect.Splosh:
				SploshSound.Play();
				break;
			case SoundEffect.Clap:
				ClapSound.Play();
				break;
			case SoundEffect.Fanfair:
				EndFanfairSound.Play();
				break;
			case SoundEffect.Whistle:
				WhistleSound.Play();
				break;
		}
	}
	
   void Update()
   {
      // A time scale of zero gives a deltaTime of zero. Only the first ten sources are paused and
      // resumed, so clap, ball bounce, fanfare and whistle keep playing.
      if (soundPaused == true && Time.deltaTime > 0.0f)
      {
         if (CollectSound) CollectSound.UnPause();
         if (FootStepSound) FootStepSound.UnPause();
         if (JumpSound) JumpSound.UnPause();
         if (DieSound) DieSound.UnPause();
         if (GolfHitSound) GolfHitSound.UnPause();
         if (ThrustSound) ThrustSound.UnPause();
			if (ExplodeSound) ExplodeSound.UnPause();
			if (PopSound) PopSound.UnPause();
			if (WooshSound) WooshSound.UnPause();
			if (SploshSound) SploshSound.UnPause();
         soundPaused = false;
      }
      else if (soundPaused == false && Time.deltaTime <= 0.00000001f)
      {
         if (CollectSound) CollectSound.Pause();
         if (FootStepSound) FootStepSound.Pause();
         if (JumpSound) JumpSound.Pause();
         if (DieSound) DieSound.Pause();
         if (GolfHitSound) GolfHitSound.Pause();
         if (ThrustSound) ThrustSound.Pause();
			if (ExplodeSound) ExplodeSound.Pause();
			if (PopSound) PopSound.Pause();
			if (WooshSound) WooshSound.Pause();
			if (SploshSound) SploshSound.Pause();
         soundPaused = true;
      }

   }
	
	public enum SoundEffect
	{
		Collect,
		Footsteps,
		Jump,
		Die,
		BallHit,
		BallBounce,
		Explode,
		Pop,
		Woosh,
		Splosh,
		Clap,
		Fanfair,
		Whistle
		
	}
}
