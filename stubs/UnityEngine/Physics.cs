// Stand-in for UnityEngine's physics: Rigidbody, ForceMode, the Collider family (BoxCollider, SphereCollider,
// CapsuleCollider, MeshCollider, CharacterController), PhysicMaterial, Cloth, Collision, ContactPoint,
// RaycastHit, Physics and LayerMask. It is no physics engine: a Rigidbody moves by its velocity (and gravity)
// each fixed step, with no collision response; every query (Raycast, SphereCast, CheckSphere, OverlapSphere)
// answers that nothing was hit. Collisions and triggers are delivered by whoever drives the scene
// (Driver.Send with a Collision built here, or the Collider itself for triggers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 force;

		public Vector3 velocity;
		/// <summary>Radians per second about the axis.</summary>
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		/// <summary>A force, acting over the next fixed step.</summary>
		public void AddForce(Vector3 f) { force += f; }

		internal override void EngineFixedStep(float dt)
		{
			Vector3 f = force;
			force = Vector3.zero;
			if (isKinematic) return;
			velocity += f / mass * dt;
			if (useGravity) velocity += Physics.gravity * dt;
			transform.position += velocity * dt;
			float rate = angularVelocity.magnitude;
			if (rate > 0f)
				transform.rotation = Quaternion.AngleAxis(rate * dt * (float)(180.0 / Math.PI), angularVelocity / rate) * transform.rotation;
		}
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public PhysicMaterial() { name = ""; }
	}

	public class Collider : Component
	{
		PhysicMaterial _material;

		public bool enabled = true;
		public bool isTrigger;

		/// <summary>This collider's own physic material, made on first read.</summary>
		public PhysicMaterial material
		{
			get { if (_material == null) _material = new PhysicMaterial(); return _material; }
		}

		internal override void OnCloned() { _material = _material == null ? null : new PhysicMaterial { name = _material.name, dynamicFriction = _material.dynamicFriction }; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float height = 2f;
	}

	public class MeshCollider : Collider { }

	public class CharacterController : Collider { }

	public class Cloth : Component
	{
		public Vector3 externalAcceleration;
	}

	public struct ContactPoint
	{
		public Vector3 normal { get; private set; }
		/// <summary>A contact with its normal, the one part the scripts read (stand-in constructor, for whoever
		/// delivers a collision).</summary>
		public ContactPoint(Vector3 normal) { this.normal = normal; }
	}

	public class Collision
	{
		/// <summary>A collision with that collider (stand-in constructor, for whoever delivers a collision).</summary>
		public Collision(Collider collider, ContactPoint[] contacts = null)
		{
			this.collider = collider;
			this.contacts = contacts ?? new ContactPoint[0];
		}

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint[] contacts { get; private set; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Nothing is ever hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
		public static bool SphereCast(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) { return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) { return new Collider[0]; }
	}

	public struct LayerMask
	{
		// Unity's built-in layers, then the project's own layers (as named in the scripts) from 8 on.
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "GolfBall", 8 }, { "Pickup", 9 }, { "Ragdoll", 10 }, { "GrabOnly", 11 }, { "DeathSurface", 12 },
			{ "GolfSpecial", 13 }, { "CantGrab", 14 }, { "Terrain", 15 },
		};

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

		/// <summary>The layer's number, or -1 for a name no layer has.</summary>
		public static int NameToLayer(string layerName) { return layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}
}
