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
}
