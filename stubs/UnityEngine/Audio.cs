// Stand-in for UnityEngine's AudioSource and AudioListener: no sound is made. An AudioSource keeps its play
// state, volume and pitch; once played it plays until Pause.

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing, paused;

		public float volume = 1f;
		public float pitch = 1f;
		public bool ignoreListenerVolume;

		public bool isPlaying { get { return playing && !paused; } }

		public void Play() { playing = true; paused = false; }
		public void Pause() { if (playing) paused = true; }
		public void UnPause() { paused = false; }
	}

	public class AudioListener : Behaviour
	{
		/// <summary>The master volume, 0..1.</summary>
		public static float volume = 1f;
	}
}
