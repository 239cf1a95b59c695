// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: no sound is made. An AudioSource keeps
// its play state, volume and pitch; its time runs on while it plays, and a source with a clip that does not
// loop stops at the clip's end. Without a clip it plays until Stop or Pause.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		/// <summary>Seconds: samples / frequency.</summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;

		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool ignoreListenerVolume;
		/// <summary>Seconds played into the clip.</summary>
		public float time;

		public bool isPlaying { get { return playing && !paused; } }

		public void Play() { playing = true; paused = false; time = 0f; }
		public void Stop() { playing = false; paused = false; time = 0f; }
		public void Pause() { if (playing) paused = true; }
		public void UnPause() { paused = false; }

		internal override void EngineFrame(float dt)
		{
			if (!isPlaying) return;
			time += dt * Math.Abs(pitch);
			if (clip == null || clip.length <= 0f) return;
			if (time < clip.length) return;
			if (loop) time %= clip.length;
			else Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		/// <summary>The master volume, 0..1.</summary>
		public static float volume = 1f;
	}
}
