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

	/// <summary>A new scene object holding one script, at a local position under a parent (or at the top).</summary>
	public static T Make<T>(string name, Vector3 pos, Transform parent = null) where T : Component
	{
		return Child(name, parent, pos).AddComponent<T>();
	}

	/// <summary>The level's sound effects with every source filled, each on a child named for its field.</summary>
	public static SoundEffects Sounds()
	{
		SoundEffects sounds = Make<SoundEffects>("Sounds");
		foreach (FieldInfo f in typeof(SoundEffects).GetFields())
			if (f.FieldType == typeof(AudioSource)) f.SetValue(sounds, Make<AudioSource>(f.Name, Vector3.zero, sounds.transform));
		return sounds;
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

	/// <summary>The scene's music: its source at the given volume, with MusicSource.</summary>
	public static MusicSource Music(float volume)
	{
		AudioSource a = Make<AudioSource>("Music");
		a.volume = volume;
		return a.gameObject.AddComponent<MusicSource>();
	}

	/// <summary>Steps the frames of that many seconds at 60 a second, rounded up.</summary>
	public static void StepSeconds(float seconds)
	{
		Driver.Step(Mathf.CeilToInt(seconds * 60f));
	}

	/// <summary>One push of a stick: held for a frame, let go, then that many centred frames (by default two,
	/// for the displays that follow a frame behind).</summary>
	public static void Push(string axis, float value, int settle = 2)
	{
		Driver.SetAxis(axis, value);
		Driver.Step();
		Driver.SetAxis(axis, 0f);
		Driver.Step(settle);
	}

	/// <summary>The text of the label of that type (a display with a playerID field) that shows that player;
	/// null if there is none.</summary>
	public static string Label<T>(int player) where T : MonoBehaviour
	{
		foreach (T d in UnityEngine.Object.FindObjectsOfType<T>())
			if ((int)typeof(T).GetField("playerID").GetValue(d) == player) return d.GetComponent<TextMesh>().text;
		return null;
	}

	/// <summary>The localised text of a key.</summary>
	public static string Loc(LocalisationManager.KeyIndexes key)
	{
		return LocalisationManager.GetLOCString(key);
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
