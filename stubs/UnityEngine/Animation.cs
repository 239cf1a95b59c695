// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip and WrapMode: no bones are posed.
// anim["name"] gives that clip's state (made on first use, 1 second long unless a clip of another length was
// added). While a state plays, its time advances by speed x deltaTime each frame; a Loop state wraps, a
// PingPong one bounces, a ClampForever one holds its last frame and plays on, and any other (Default)
// stops at its end with its time held there (normalizedTime 1) until it is played again or stopped.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		/// <summary>Seconds (the stand-in lets it be set, since no curves are kept).</summary>
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Default;
		public AnimationClip() { name = ""; }
	}

	public class AnimationState
	{
		internal float fadeTarget = 1f, fadeRate;
		internal bool stopWhenFaded;
		float pingPongDirection = 1f;

		public AnimationClip clip { get; internal set; }
		/// <summary>True while the state plays.</summary>
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode;

		public float length { get { return clip != null ? clip.length : 1f; } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>Limits the state to part of the body: nothing is animated here, so nothing is kept.</summary>
		public void AddMixingTransform(Transform mix) { }

		public static implicit operator bool(AnimationState s) { return !ReferenceEquals(s, null); }

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}

		internal void Advance(float dt)
		{
			if (fadeRate > 0f)
			{
				weight = weight < fadeTarget ? Math.Min(fadeTarget, weight + fadeRate * dt) : Math.Max(fadeTarget, weight - fadeRate * dt);
				if (weight == fadeTarget) { fadeRate = 0f; if (stopWhenFaded) { Stop(); return; } }
			}
			float len = length;
			if (wrapMode == WrapMode.PingPong) time += speed * dt * pingPongDirection;
			else time += speed * dt;
			switch (wrapMode)
			{
				case WrapMode.Loop:
					if (len > 0f) { time %= len; if (time < 0f) time += len; }
					break;
				case WrapMode.PingPong:
					if (time > len) { time = Math.Max(0f, 2f * len - time); pingPongDirection = -pingPongDirection; }
					else if (time < 0f) { time = Math.Min(len, -time); pingPongDirection = -pingPongDirection; }
					break;
				case WrapMode.ClampForever:
					time = Math.Max(0f, Math.Min(len, time));
					break;
				default:
					if (time >= len && speed > 0f) { time = len; enabled = false; }
					else if (time <= 0f && speed < 0f) { time = 0f; enabled = false; }
					break;
			}
		}

		internal void Stop() { enabled = false; time = 0f; weight = 0f; fadeRate = 0f; stopWhenFaded = false; }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>The state of that clip, made on first use.</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s))
				{
					s = new AnimationState();
					states[name] = s;
				}
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}

		public bool IsPlaying(string name) { return states.TryGetValue(name, out AnimationState s) && s.enabled; }

		/// <summary>Plays the clip at once, stopping the others on its layer; a clip already playing goes on
		/// from where it is, one that was not starts from its beginning.</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			foreach (AnimationState o in states.Values) if (!ReferenceEquals(o, s) && o.layer == s.layer) o.Stop();
			Begin(s);
			s.weight = 1f; s.fadeRate = 0f;
			return true;
		}

		/// <summary>Fades the clip in over fadeLength seconds while the others on its layer fade out and then
		/// stop.</summary>
		public void CrossFade(string name, float fadeLength)
		{
			AnimationState s = this[name];
			if (fadeLength <= 0f) { Play(name); return; }
			foreach (AnimationState o in states.Values)
				if (!ReferenceEquals(o, s) && o.layer == s.layer && o.enabled) { o.fadeTarget = 0f; o.fadeRate = 1f / fadeLength; o.stopWhenFaded = true; }
			Begin(s);
			s.fadeTarget = 1f; s.fadeRate = 1f / fadeLength;
		}

		static void Begin(AnimationState s)
		{
			if (!s.enabled)
			{
				s.time = s.speed < 0f ? s.length : 0f;
				s.enabled = true;
			}
			s.stopWhenFaded = false;
		}

		public void Stop(string name) { if (states.TryGetValue(name, out AnimationState s)) s.Stop(); }

		/// <summary>Would pose the bones at the current times; there are none here.</summary>
		public void Sample() { }

		internal override void EngineFrame(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values)) if (s.enabled) s.Advance(dt);
		}

		internal override void OnCloned()
		{
			var copy = new Dictionary<string, AnimationState>();
			foreach (var kv in states) copy[kv.Key] = kv.Value.Copy();
			states = copy;
		}
	}
}
