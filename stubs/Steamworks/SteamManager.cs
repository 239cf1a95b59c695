// Stand-in for the SteamManager helper script that games carry beside the Steam wrapper: one
// persistent MonoBehaviour that starts the Steam client in Awake (SteamAPI.Init), tells whether it
// started (Initialized) and runs SteamAPI.RunCallbacks every frame.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	private static SteamManager s_instance;
	private bool m_bInitialized;

	/// <summary>True once a living SteamManager has started the client.</summary>
	public static bool Initialized
	{
		get { return s_instance != null && s_instance.m_bInitialized; }
	}

	void Awake()
	{
		// Only one may exist; a second one removes itself.
		if (s_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
			Debug.LogError("[Steamworks] SteamAPI.Init() failed: the Steam client is not running.");
	}

	void Update()
	{
		if (!m_bInitialized)
			return;
		SteamAPI.RunCallbacks();
	}
}
