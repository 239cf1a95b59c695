using System;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

/// <summary>Shared start of every test: a fresh engine stand-in and the game's static state as at launch.</summary>
static class TestGame
{
	/// <summary>Resets the driver (a new data folder, or the given one) and the game's statics: every static
	/// field is cleared and its class's initialiser rerun from IL (ConstructorInfo.Invoke does not rerun one
	/// that already ran, and an initialiser omits statics set to their default), so no test sees another's
	/// progress, options or scores.</summary>
	public static void Fresh(string dataPath = null)
	{
		Driver.Reset(dataPath);
		foreach (Type t in typeof(LevelLogic).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			DynamicMethod rerun = new DynamicMethod("Rerun", null, null, t.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
		LevelUnlockLogic.Init();
	}

	/// <summary>A new scene object holding one script.</summary>
	public static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	/// <summary>A new scene object holding one script, at a position.</summary>
	public static T Make<T>(string name, Vector3 pos) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		return go.AddComponent<T>();
	}

	/// <summary>The level logic as a level scene holds it: start and end texts, the fade plane and no HUD
	/// tokens; for a party mode, its game type.</summary>
	public static LevelLogic Logic(GameLevelType level, LevelLogic.MPGameType? party = null)
	{
		LevelLogic logic = Make<LevelLogic>();
		logic._levelType = level;
		logic.Multiplayer = party.HasValue;
		if (party.HasValue) logic.GameType = party.Value;
		logic.StartText = Make<TextMesh>("StartText").gameObject;
		logic.EndText = Make<TextMesh>("EndText").gameObject;
		MeshRenderer fade = Make<MeshRenderer>("FadePlane");
		fade.sharedMaterial = new Material(Shader.Find("Fade"));
		logic.FadePlane = fade.gameObject;
		logic.Tokens = new HUDToken[0];
		return logic;
	}

	/// <summary>A new object under a parent (or at the top), at a local position.</summary>
	public static GameObject Child(string name, Transform parent, Vector3 pos = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = pos;
		return go;
	}

	/// <summary>A leg rig as the scenes hold it: body, eyes, hips, knees, the death particles and two feet
	/// whose colliders carry LegsCollisionLink back to the controller. Its scripts wake once it is whole.</summary>
	public static MrLegController LegRig(int playerID, Transform parent, Vector3 pos)
	{
		GameObject root = Child("MrLegs" + playerID, parent, pos);
		root.SetActive(false);
		root.AddComponent<ParticleSystem>();
		MrLegController c = root.AddComponent<MrLegController>();
		c.PlayerID = playerID;
		c.body = Child("body", root.transform);
		c.lEye = Child("lEye", root.transform);
		c.rEye = Child("rEye", root.transform);
		c.lHip = Child("lHip", c.body.transform);
		c.rHip = Child("rHip", c.body.transform);
		c.lKnee = Child("lKnee", c.lHip.transform);
		c.rKnee = Child("rKnee", c.rHip.transform);
		c.legsRenderer = Child("legs", root.transform).AddComponent<SkinnedMeshRenderer>();
		c.lFoot = Foot("lFoot", c);
		c.rFoot = Foot("rFoot", c);
		root.SetActive(true);
		return c;
	}

	static LeggyPhysical Foot(string name, MrLegController c)
	{
		GameObject foot = Child(name, c.transform);
		foot.AddComponent<SphereCollider>();
		foot.AddComponent<Rigidbody>().isKinematic = true;
		foot.AddComponent<LegsCollisionLink>()._Controller = c;
		LeggyPhysical p = foot.AddComponent<LeggyPhysical>();
		p.mrLegs = c;
		return p;
	}
}
