// Stand-in for UnityEngine's ParticleSystem: nothing is simulated or drawn. Each Emit call is recorded in
// Emitted (position, velocity, size, lifetime, colour) so tests can read what the scripts emitted.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct EmitRecord
		{
			public Vector3 position, velocity;
			public float size, lifetime;
			public Color32 color;
		}

		/// <summary>Every particle emitted so far, in order (stand-in only).</summary>
		public List<EmitRecord> Emitted { get; private set; } = new List<EmitRecord>();
		public int EmittedCount { get { return Emitted.Count; } }

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			Emitted.Add(new EmitRecord { position = position, velocity = velocity, size = size, lifetime = lifetime, color = color });
		}

		// A copy starts with no particles of its own.
		internal override void OnCloned() { Emitted = new List<EmitRecord>(); }
	}
}
