using System;
using UnityEngine;

/// <summary>Shared start of every test: a fresh engine stand-in and the game's static state as at launch.</summary>
static class TestGame
{
	/// <summary>Resets the driver (a new data folder, or the given one) and reruns the static initialisers of
	/// every game class, so no test sees another's progress, options or scores.</summary>
	public static void Fresh(string dataPath = null)
	{
		Driver.Reset(dataPath);
		foreach (Type t in typeof(LevelLogic).Assembly.GetTypes())
			if (!t.IsGenericTypeDefinition && t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		LevelUnlockLogic.Init();
	}

	/// <summary>A new scene object holding one script.</summary>
	public static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}
}
