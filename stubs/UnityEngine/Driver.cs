// The driver of this engine stand-in: `Driver` is not Unity API. It does the engine's part for the start
// (host/) and the tests: it steps frames (Start, FixedUpdate, Update, LateUpdate, then destroys and scene
// loads at the end of the frame), holds the scene objects, sets input, builds named scenes and delivers
// collision and trigger messages. Time, Input, Application, Screen, Debug, SystemInfo, Resources and
// UnityEngine.PlayerPrefs below are plain stand-ins of Unity's, fed by the driver.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Driver
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> sceneIndex = new List<string>();
		static string pendingScene;
		static float fixedAccumulator;
		static string madeDataPath;

		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
		static readonly HashSet<string> wanted = new HashSet<string>();

		/// <summary>The length of one rendered frame, before Time.timeScale.</summary>
		const float FrameTime = 1.0f / 60.0f;
		/// <summary>Every scene that was loaded through Application.LoadLevel, in order.</summary>
		public static readonly List<string> LoadedScenes = new List<string>();
		public static bool QuitRequested;
		public static Vector3 MousePosition;
		public static string DataPath { get; set; }

		/// <summary>Destroys every object and clears input, time, scenes and PlayerPrefs; the data folder becomes
		/// a new empty one (the one made before is deleted), or the given one (whose files stay, as on the next
		/// boot of the game).</summary>
		public static void Reset(string dataPath = null)
		{
			foreach (GameObject g in objects.ToArray()) g.DestroyNow();
			objects.Clear(); destroyQueue.Clear(); builders.Clear(); sceneIndex.Clear(); LoadedScenes.Clear();
			pendingScene = null; fixedAccumulator = 0; QuitRequested = false;
			axes.Clear(); held.Clear(); heldBefore.Clear(); wanted.Clear(); MousePosition = Vector3.zero;
			Time.Reset();
			Application.Reset();
			Screen.Reset();
			PlayerPrefs.DeleteAll();
			AudioListener.volume = 1f;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Graphics.LastBlitMaterial = null;
			Random.Seed(12345);
			if (madeDataPath != dataPath)
			{
				if (madeDataPath != null && Directory.Exists(madeDataPath)) Directory.Delete(madeDataPath, true);
				madeDataPath = null;
			}
			if (dataPath == null)
			{
				dataPath = madeDataPath = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(dataPath);
			}
			DataPath = dataPath;
			PreviewLabs.PlayerPrefs.ForgetLoaded();
			Steamworks.SteamStandIn.Reset();
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetButton(string name, bool down) { if (down) wanted.Add(name); else wanted.Remove(name); }
		public static void SetKey(KeyCode key, bool down) { SetButton("key:" + key, down); }
		public static void SetMouseButton(int button, bool down) { SetButton("mouse:" + button, down); }
		/// <summary>Holds a button for one frame, then releases it.</summary>
		public static void Press(string name) { SetButton(name, true); Step(); SetButton(name, false); }

		/// <summary>A scene of that name is built by the builder when it loads; otherwise it loads empty.</summary>
		public static void SetScene(string name, Action builder) { builders[name] = builder; IndexOf(name); }

		/// <summary>Makes a prefab: an object outside the scene that is never found, stepped or woken, but can be
		/// instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			var g = new GameObject(name);
			g.isAsset = true;
			return g;
		}

		/// <summary>Sends a message (a collision or trigger, as the physics engine would, or a camera's render
		/// message) to every script of the object, disabled ones included.</summary>
		public static void Send(GameObject go, string message, params object[] args)
		{
			foreach (Behaviour b in go.Behaviours()) if (b is MonoBehaviour) b.Call(message, args);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; ++i) Frame();
		}

		static void Frame()
		{
			heldBefore.Clear(); heldBefore.UnionWith(held);
			held.Clear(); held.UnionWith(wanted);
			Time.BeginFrame(FrameTime);

			foreach (Behaviour b in Live()) if (!b.started) { b.started = true; b.Call("Start"); }

			fixedAccumulator += FrameTime * Time.timeScale;
			float frameDelta = Time.deltaTime;
			while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (Behaviour b in Live()) if (b.started) b.Call("FixedUpdate");
				foreach (Component c in LiveComponents()) c.EngineFixedStep(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			foreach (Component c in LiveComponents()) c.EngineFrame(Time.deltaTime);
			foreach (Behaviour b in Live()) if (b.started) b.Call("Update");
			foreach (Behaviour b in Live()) if (b.started) b.Call("LateUpdate");
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (var d in destroyQueue.ToArray())
				if (d.time <= Time.time) { destroyQueue.Remove(d); if (d.obj) d.obj.DestroyNow(); }
			if (pendingScene == null) return;
			string scene = pendingScene;
			pendingScene = null;
			foreach (GameObject g in objects.ToArray())
				if (g && g.transform.parent == null && !g.keepOnLoad && g.InScene) g.DestroyNow();
			Application.loadedLevelName = scene;
			Application.loadedLevel = IndexOf(scene);
			LoadedScenes.Add(scene);
			if (builders.TryGetValue(scene, out Action build)) build();
		}

		static int IndexOf(string scene)
		{
			if (!sceneIndex.Contains(scene)) sceneIndex.Add(scene);
			return sceneIndex.IndexOf(scene);
		}
		internal static void RequestLoad(string scene) { pendingScene = scene; }
		internal static void RequestLoad(int index) { if (index >= 0 && index < sceneIndex.Count) pendingScene = sceneIndex[index]; }

		// Behaviours that get frame messages now: enabled, on active objects in the scene.
		static IEnumerable<Behaviour> Live()
		{
			var list = new List<Behaviour>();
			foreach (GameObject g in objects.ToArray())
				if (g.Live) foreach (Behaviour b in g.Behaviours()) if (b.enabled && b.awoken) list.Add(b);
			return FilterLive(list);
		}
		static IEnumerable<Behaviour> FilterLive(List<Behaviour> list)
		{
			foreach (Behaviour b in list) if (!b.destroyed && b.enabled && b.gameObject.Live) yield return b;
		}
		static IEnumerable<Component> LiveComponents()
		{
			foreach (GameObject g in objects.ToArray())
				if (g.Live) foreach (Component c in g.components.ToArray())
						if (!c.destroyed && (!(c is Behaviour b) || b.enabled)) yield return c;
		}

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static void Unregister(GameObject g) { objects.Remove(g); }
		internal static void QueueDestroy(Object o, float delay) { destroyQueue.Add((o, Time.time + delay)); }
		internal static List<Object> FindAll(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (!g.Live) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}
	}

	public static class Time
	{
		public static float deltaTime, fixedDeltaTime, time, timeScale;
		internal static void Reset() { deltaTime = 0; fixedDeltaTime = 0.02f; time = 0; timeScale = 1; }
		internal static void BeginFrame(float frame)
		{
			deltaTime = frame * timeScale;
			time += deltaTime;
		}
		static Time() { Reset(); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static float GetAxis(string name) { return Driver.axes.TryGetValue(name, out float v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static bool GetButton(string name) { return Driver.held.Contains(name); }
		public static bool GetButtonDown(string name) { return Driver.held.Contains(name) && !Driver.heldBefore.Contains(name); }
		public static bool GetButtonUp(string name) { return !Driver.held.Contains(name) && Driver.heldBefore.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return GetButtonUp("key:" + key); }
		public static bool GetMouseButton(int b) { return GetButton("mouse:" + b); }
		public static bool GetMouseButtonDown(int b) { return GetButtonDown("mouse:" + b); }
		public static Vector3 mousePosition { get { return Driver.MousePosition; } }
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string loadedLevelName = "";
		public static int loadedLevel;
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return Driver.DataPath; } }
		public static void LoadLevel(string name) { Driver.RequestLoad(name); }
		public static void LoadLevel(int index) { Driver.RequestLoad(index); }
		public static void Quit() { Driver.QuitRequested = true; }
		internal static void Reset() { targetFrameRate = -1; loadedLevelName = ""; loadedLevel = 0; }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		static readonly Resolution[] all = {
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
			new Resolution { width = 2560, height = 1440, refreshRate = 60 } };
		public static int width, height;
		public static bool fullScreen;
		public static Resolution[] resolutions { get { return (Resolution[])all.Clone(); } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full, int refresh) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full) { SetResolution(w, h, full, 60); }
		internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
		static Screen() { Reset(); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Unity's own PlayerPrefs, kept in memory.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int def = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : def; }
		public static void SetInt(string key, int v) { values[key] = v; }
		public static float GetFloat(string key, float def = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : def; }
		public static void SetFloat(string key, float v) { values[key] = v; }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}
}
