using UnityEngine;
using Steamworks;

/// <summary>
/// Unlocks achievements from level progress and syncs them with Steam user stats.
/// </summary>
class Achievements : MonoBehaviour
{
    /// <summary>
    /// Enum names are passed to Steam as API names through ToString(), so renaming a member changes
    /// the ID used.
    /// </summary>
    private enum Achievement : int
    {
        MOONLIFE_COMPLETE,
        PERFECTMOON_COMPLETE,
        STARLIGHT_COMPLETE,
        ALL_STAR,
        PLANET_DAMMIT,
        ROCKETEER,
        LIFE_UNIVERSE_EVERYTHING,
    };

    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievement">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    // Our GameID
    private CGameID m_GameID;

    // Did we get the stats from Steam?
    private bool m_bRequestedStats;
    private bool m_bStatsValid;

    // Should we store stats this frame?
    private bool m_bStoreStats;
        
    // Current Progress
    public bool m_bPerfectMoonComplete;
    private bool m_bMoonLifeComplete;
    private bool m_bStarLightComplete;
    private bool m_bAllStar;
    private bool m_bPlanetDammit;
    private bool m_bRocketeer;
    private bool m_bLifeUniverseEverything;
    private int m_nPercentComplete;
        
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
        
    /// <summary>
    /// The name and description given here are replaced by Steam's display values once stats
    /// arrive.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.MOONLIFE_COMPLETE, "Moon Life", string.Empty),
        new Achievement_t(Achievement.PERFECTMOON_COMPLETE, "Perfect Moon", string.Empty),
        new Achievement_t(Achievement.STARLIGHT_COMPLETE, "Starlight", string.Empty),
        new Achievement_t(Achievement.ALL_STAR, "All-Star", string.Empty),
        new Achievement_t(Achievement.PLANET_DAMMIT, "Planet, Dammit", string.Empty),
        new Achievement_t(Achievement.ROCKETEER, "Rocketeer", string.Empty),
        new Achievement_t(Achievement.LIFE_UNIVERSE_EVERYTHING, "Life, the universe, everything", string.Empty),
    };

    void OnEnable()
    {

        // Without Steam nothing is registered, and Update also returns early.
        if (!SteamManager.Initialized)
            return;

        // Persist the Achivement script
        DontDestroyOnLoad(transform.gameObject);
            
        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // Callback objects must stay referenced in fields or they stop receiving events.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        m_bStatsValid = false;
    }

    /// <summary>
    /// Flags are only ever set to true here, never cleared, so unlocks never reverse during a
    /// session.
    /// </summary>
    public void RefreshAchievementStatus()
    {
        //set to default
        m_bPerfectMoonComplete = LevelUnlockLogic.gameCompleted > 0;
        m_bMoonLifeComplete = LevelUnlockLogic.gameCompletedLegs > 0;
        m_bStarLightComplete = LevelUnlockLogic.gameCompletedRocket > 0;

        // Thresholds are diamond counts per level type.
        if (LevelUnlockLogic.NumDiamondsSoFar(GameLevelType.eLevelMan) >= 87)
            m_bAllStar = true;

        if (LevelUnlockLogic.NumDiamondsSoFar(GameLevelType.eLevelLegs) >= 66)
            m_bPlanetDammit = true;

        if (LevelUnlockLogic.NumDiamondsSoFar(GameLevelType.eLevelRocket) >= 66)
            m_bRocketeer = true;

        // The combined achievement needs all three diamond achievements.
        if (m_bAllStar && m_bPlanetDammit && m_bRocketeer)
            m_bLifeUniverseEverything = true;
    }

    void Update()
    {
        if (!SteamManager.Initialized)
            return;

        // The public flag triggers one reset of all stats and achievements on Steam, including
        // achievements (true).
        if (bResetAll) {
            bResetAll = false;
            SteamUserStats.ResetAllStats(true);
        }

        // Ge the Steam stats (often only shared in game to avoid unneccesary network traffic)
        if (!m_bRequestedStats) {
            if (!SteamManager.Initialized) {
                Debug.Log("steam not initialised error");
                m_bRequestedStats = true;
                return;
            }

            // Request user stats.
            bool bSuccess = SteamUserStats.RequestCurrentStats();
            // A failed request leaves this false, so the request is retried on the next frame.
            m_bRequestedStats = bSuccess;
        }

        // bail if we arent valid
        if (!m_bStatsValid)
            return;

        // stats if we are valid
        foreach (Achievement_t ach in m_Achievements)
        {
            // Skipped when already achieved, so an achievement is set only once per session or
            // once loaded from Steam.
            if (ach.m_bAchieved)
                continue;

            switch (ach.m_eAchievementID)
            {
                case Achievement.PERFECTMOON_COMPLETE:
                    if (m_bPerfectMoonComplete)
                        UnlockAchievement(ach);
                    break;
                case Achievement.MOONLIFE_COMPLETE:
                    if (m_bMoonLifeComplete)
                        UnlockAchievement(ach);
                    break;
                case Achievement.STARLIGHT_COMPLETE:
                    if (m_bStarLightComplete)
                        UnlockAchievement(ach);
                    break;
                case Achievement.ALL_STAR:
                    if(m_bAllStar)
                        UnlockAchievement(ach);
                    break;
                case Achievement.PLANET_DAMMIT:
                    if(m_bPlanetDammit)
                        UnlockAchievement(ach);
                    break;
                case Achievement.ROCKETEER:
                    if(m_bRocketeer)
                        UnlockAchievement(ach);
                    break;
                case Achievement.LIFE_UNIVERSE_EVERYTHING:
                    if(m_bLifeUniverseEverything)
                        UnlockAchievement(ach);
                    break;
            }
        }

        // Of little statistical purpose in this instance
        // Store stats when Achievement unlock occurs
        if (m_bStoreStats) {
            Debug.Log("Storing Stat");
            // STAT_PERCENT is always written as 0.
            SteamUserStats.SetStat("STAT_PERCENT", 0);

            // Only a failure to send keeps the flag set, so the store is retried on the next
            // frame.
            bool bSuccess = SteamUserStats.StoreStats();

            // If this failed, we never sent anything to the server, try
            // again later.
            m_bStoreStats = !bSuccess;
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Unlock this achievement
    //-----------------------------------------------------------------------------
    private void UnlockAchievement(Achievement_t achievement)
    {
        achievement.m_bAchieved = true;

        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Stores are batched; Update sends them after the loop.
        m_bStoreStats = true;
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID) {
            if (EResult.k_EResultOK == pCallback.m_eResult) {
                // Marked valid before the achievements load, so Update can unlock from the next
                // frame on.
                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements) {
                    // Fills m_bAchieved from Steam, which blocks a second unlock of an achievement
                    // already held.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret) {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    } else {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                //load stats baed on the examples
                SteamUserStats.GetStat("STAT_PERCENT", out m_nPercentComplete);

            } else {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID) {
            if (EResult.k_EResultOK == pCallback.m_eResult) {
                Debug.Log("StoreStats - success");
            } else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                // Reloads the values Steam reverted by running the received-stats handler
                // directly.
                OnUserStatsReceived(callback);
            } else {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: An achievement was stored
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // We may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID) {
            // A max progress of 0 means a full unlock rather than a progress update.
            if (0 == pCallback.m_nMaxProgress) {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            } else {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    public bool bResetAll = false;
}
