// Stand-in for the Steamworks wrapper's static interfaces (SteamAPI, SteamUser, SteamFriends,
// SteamUtils, SteamUserStats): a plain in-memory Steam client for one local user, kept in
// SteamStandIn. Stats and achievements (request, get, set, store, reset; every name is known, as the
// game's configuration registers them), leaderboards (find by name, upload keeping the best, download
// ranked entries around the user or of friends) and persona names. Asynchronous answers arrive
// through SteamAPI.RunCallbacks, never inside the call.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>Starts the client; fails when the stand-in says Steam is not running.</summary>
		public static bool Init()
		{
			SteamStandIn.Started = SteamStandIn.ClientRunning;
			return SteamStandIn.Started;
		}

		/// <summary>Delivers the callbacks and call results queued so far.</summary>
		public static void RunCallbacks()
		{
			if (SteamStandIn.Started)
				SteamStandIn.RunPending();
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return new AppId_t(SteamStandIn.AppId);
		}
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return SteamStandIn.LocalUser;
		}
	}

	public static class SteamFriends
	{
		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			SteamStandIn.User user;
			if (SteamStandIn.Users.TryGetValue(steamIDFriend.m_SteamID, out user))
				return user.Name;
			return "[unknown]";
		}
	}

	public static class SteamUserStats
	{
		/// <summary>Asks for the user's stats and achievements; UserStatsReceived_t follows, and
		/// stats can be read and set once it arrived.</summary>
		public static bool RequestCurrentStats()
		{
			if (!SteamStandIn.Started)
				return false;
			UserStatsReceived_t answer = new UserStatsReceived_t();
			answer.m_nGameID = SteamStandIn.AppId;
			answer.m_eResult = EResult.k_EResultOK;
			SteamStandIn.PostCallback(answer, () =>
			{
				foreach (SteamStandIn.Stat s in SteamStandIn.Stats.Values)
					s.Value = s.Stored;
				foreach (SteamStandIn.Achievement a in SteamStandIn.Achievements.Values)
					a.Achieved = a.Stored;
				SteamStandIn.StatsLoaded = true;
			});
			return true;
		}

		/// <summary>Stats and achievements can be read and set once the stats arrived.</summary>
		public static bool GetStat(string pchName, out int pData)
		{
			pData = SteamStandIn.StatsLoaded ? SteamStandIn.FindStat(pchName).Value : 0;
			return SteamStandIn.StatsLoaded;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (SteamStandIn.StatsLoaded)
				SteamStandIn.FindStat(pchName).Value = nData;
			return SteamStandIn.StatsLoaded;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = SteamStandIn.StatsLoaded && SteamStandIn.FindAchievement(pchName).Achieved;
			return SteamStandIn.StatsLoaded;
		}

		public static bool SetAchievement(string pchName)
		{
			if (SteamStandIn.StatsLoaded)
				SteamStandIn.FindAchievement(pchName).Achieved = true;
			return SteamStandIn.StatsLoaded;
		}

		/// <summary>The stand-in holds no display texts: "name" gives the API name, "hidden" "0",
		/// anything else (and anything before the stats arrived) is empty.</summary>
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			if (!SteamStandIn.StatsLoaded)
				return string.Empty;
			switch (pchKey)
			{
			case "name": return pchName;
			case "hidden": return "0";
			}
			return string.Empty;
		}

		/// <summary>Sends the set stats and achievements to the server; UserStatsStored_t follows, and
		/// UserAchievementStored_t for each achievement newly unlocked.</summary>
		public static bool StoreStats()
		{
			if (!SteamStandIn.Started || !SteamStandIn.StatsLoaded)
				return false;
			foreach (SteamStandIn.Stat s in SteamStandIn.Stats.Values)
				s.Stored = s.Value;
			UserStatsStored_t stored = new UserStatsStored_t();
			stored.m_nGameID = SteamStandIn.AppId;
			stored.m_eResult = EResult.k_EResultOK;
			SteamStandIn.PostCallback(stored);
			foreach (KeyValuePair<string, SteamStandIn.Achievement> pair in SteamStandIn.Achievements)
			{
				if (!pair.Value.Achieved || pair.Value.Stored)
					continue;
				pair.Value.Stored = true;
				UserAchievementStored_t unlocked = new UserAchievementStored_t();
				unlocked.m_nGameID = SteamStandIn.AppId;
				unlocked.m_rgchAchievementName = pair.Key;
				SteamStandIn.PostCallback(unlocked);
			}
			return true;
		}

		/// <summary>Resets the user's stats (and achievements when asked) on the server and here.</summary>
		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!SteamStandIn.Started)
				return false;
			foreach (SteamStandIn.Stat s in SteamStandIn.Stats.Values)
				s.Value = s.Stored = 0;
			if (bAchievementsToo)
			{
				foreach (SteamStandIn.Achievement a in SteamStandIn.Achievements.Values)
					a.Achieved = a.Stored = false;
			}
			return true;
		}

		/// <summary>Finds a leaderboard by name (any name: a new one starts empty);
		/// LeaderboardFindResult_t follows.</summary>
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!SteamStandIn.Started)
				return SteamAPICall_t.Invalid;
			return SteamStandIn.PostCallResult(() =>
			{
				LeaderboardFindResult_t r = new LeaderboardFindResult_t();
				r.m_hSteamLeaderboard = new SteamLeaderboard_t(SteamStandIn.FindBoard(pchLeaderboardName).Handle);
				r.m_bLeaderboardFound = 1;
				return r;
			});
		}

		/// <summary>Uploads the local user's score keeping the best (KeepBest, the only method the game
		/// uses): boards rank times, so a higher score leaves a lower one. LeaderboardScoreUploaded_t
		/// follows.</summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			if (!SteamStandIn.Started)
				return SteamAPICall_t.Invalid;
			return SteamStandIn.PostCallResult(() =>
			{
				LeaderboardScoreUploaded_t r = new LeaderboardScoreUploaded_t();
				SteamStandIn.Board b = SteamStandIn.FindBoard(hSteamLeaderboard);
				if (b == null)
					return r;
				r.m_bSuccess = 1;
				SteamStandIn.Entry mine = b.Entries.Find(e => e.User.m_SteamID == SteamStandIn.LocalUser.m_SteamID);
				if (mine == null)
					b.Entries.Add(mine = new SteamStandIn.Entry { User = SteamStandIn.LocalUser, Score = int.MaxValue });
				if (nScore < mine.Score)
				{
					mine.Score = nScore;
					mine.Seq = SteamStandIn.NextSeq();
				}
				return r;
			});
		}

		/// <summary>Downloads ranked entries: GlobalAroundUser takes the ranks from the user's own plus
		/// nRangeStart to plus nRangeEnd (none if the user has no score); Friends takes every friend and
		/// the user, ranges ignored. LeaderboardScoresDownloaded_t follows.</summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			if (!SteamStandIn.Started)
				return SteamAPICall_t.Invalid;
			return SteamStandIn.PostCallResult(() =>
			{
				LeaderboardScoresDownloaded_t r = new LeaderboardScoresDownloaded_t();
				SteamStandIn.Board b = SteamStandIn.FindBoard(hSteamLeaderboard);
				if (b == null)
					return r;
				List<SteamStandIn.Entry> ranked = SteamStandIn.Ranked(b);
				List<LeaderboardEntry_t> rows = new List<LeaderboardEntry_t>();
				int first = 0, last = ranked.Count - 1;
				if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
				{
					int mine = ranked.FindIndex(e => e.User.m_SteamID == SteamStandIn.LocalUser.m_SteamID);
					first = mine < 0 ? 0 : mine + nRangeStart;
					last = mine < 0 ? -1 : mine + nRangeEnd;
				}
				for (int i = System.Math.Max(first, 0); i <= last && i < ranked.Count; i++)
				{
					if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends && !IsSelfOrFriend(ranked[i].User))
						continue;
					LeaderboardEntry_t row = new LeaderboardEntry_t();
					row.m_steamIDUser = ranked[i].User;
					row.m_nGlobalRank = i + 1;
					row.m_nScore = ranked[i].Score;
					rows.Add(row);
				}
				ulong handle = SteamStandIn.NextHandle();
				SteamStandIn.Downloads[handle] = rows.ToArray();
				r.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle);
				r.m_cEntryCount = rows.Count;
				return r;
			});
		}

		/// <summary>Reads row index of a download; false (and an empty entry) when out of range.</summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			LeaderboardEntry_t[] rows;
			if (SteamStandIn.Downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out rows) && index >= 0 && index < rows.Length)
			{
				pLeaderboardEntry = rows[index];
				return true;
			}
			pLeaderboardEntry = new LeaderboardEntry_t();
			return false;
		}

		private static bool IsSelfOrFriend(CSteamID id)
		{
			SteamStandIn.User user;
			return id.m_SteamID == SteamStandIn.LocalUser.m_SteamID
				|| (SteamStandIn.Users.TryGetValue(id.m_SteamID, out user) && user.Friend);
		}
	}
}
