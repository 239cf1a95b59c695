// Test-side control of the Steam stand-in (this class is not part of Steam's API). It holds the
// in-memory "server" of the stand-in Steam client: one local user, other users and friends,
// registered stats and achievements, leaderboards with their entries, and the queue of answers that
// SteamAPI.RunCallbacks delivers. Tests and the host use it to reset and seed that state.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamStandIn
	{
		public const uint AppId = 1000;

		internal sealed class User { public CSteamID Id; public string Name; public bool Friend; }
		internal sealed class Entry { public CSteamID User; public int Score; public long Seq; }
		internal sealed class Board { public ulong Handle; public string Name; public bool Ascending; public List<Entry> Entries = new List<Entry>(); }
		internal sealed class Achievement { public string Name; public string Desc; public bool Achieved; public bool Stored; }
		internal sealed class Stat { public int Value; public int Stored; }

		internal static bool Started;		// SteamAPI.Init ran and succeeded
		internal static bool StatsLoaded;	// the answer to RequestCurrentStats arrived
		internal static readonly Dictionary<ulong, User> Users = new Dictionary<ulong, User>();
		internal static readonly List<Board> Boards = new List<Board>();
		internal static readonly Dictionary<string, Achievement> Achievements = new Dictionary<string, Achievement>();
		internal static readonly Dictionary<string, Stat> Stats = new Dictionary<string, Stat>();
		internal static readonly Dictionary<ulong, LeaderboardEntry_t[]> Downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
		internal static readonly List<object> Callbacks = new List<object>();
		internal static readonly Dictionary<ulong, List<IStandInCallResult>> CallResults = new Dictionary<ulong, List<IStandInCallResult>>();
		internal static readonly List<Action> Pending = new List<Action>();
		private static ulong s_nextHandle;
		private static ulong s_nextUser;
		private static long s_nextSeq;

		/// <summary>Whether the Steam client is running, so that SteamAPI.Init succeeds (true after Reset).</summary>
		public static bool ClientRunning { get; set; }

		/// <summary>When true, every call result arrives with bIOFailure set (and nothing is done on the server).</summary>
		public static bool IOFailure { get; set; }

		/// <summary>The local user's id.</summary>
		public static CSteamID LocalUser { get; private set; }

		static SteamStandIn()
		{
			Reset();
		}

		/// <summary>Forgets everything: users, boards, stats, achievements, callbacks and queued answers.
		/// The client runs again but is not started until SteamAPI.Init.</summary>
		public static void Reset()
		{
			Started = false;
			StatsLoaded = false;
			ClientRunning = true;
			IOFailure = false;
			Users.Clear();
			Boards.Clear();
			Achievements.Clear();
			Stats.Clear();
			Downloads.Clear();
			Callbacks.Clear();
			CallResults.Clear();
			Pending.Clear();
			s_nextHandle = 0;
			s_nextSeq = 0;
			s_nextUser = 76561198000000001UL;
			LocalUser = AddUser("Player", false);
		}

		public static void SetLocalPersonaName(string name)
		{
			Users[LocalUser.m_SteamID].Name = name;
		}

		/// <summary>Adds another Steam user (a friend of the local user or not) and returns its id.</summary>
		public static CSteamID AddUser(string personaName, bool friend)
		{
			CSteamID id = new CSteamID(s_nextUser++);
			Users[id.m_SteamID] = new User { Id = id, Name = personaName, Friend = friend };
			return id;
		}

		/// <summary>Creates a leaderboard as the game's Steam settings would. ascending: lower scores
		/// rank first (times).</summary>
		public static void AddLeaderboard(string name, bool ascending = true)
		{
			if (FindBoard(name) != null)
				throw new ArgumentException("leaderboard exists: " + name);
			Boards.Add(new Board { Handle = (ulong)Boards.Count + 1, Name = name, Ascending = ascending });
		}

		/// <summary>Sets (replaces) a user's score on a board.</summary>
		public static void SetScore(string board, CSteamID user, int score)
		{
			Board b = FindBoard(board);
			if (b == null)
				throw new ArgumentException("no leaderboard " + board);
			b.Entries.RemoveAll(e => e.User.m_SteamID == user.m_SteamID);
			b.Entries.Add(new Entry { User = user, Score = score, Seq = s_nextSeq++ });
		}

		/// <summary>A user's score on a board as the server holds it, or null.</summary>
		public static int? GetScore(string board, CSteamID user)
		{
			Board b = FindBoard(board);
			if (b == null)
				return null;
			Entry e = b.Entries.Find(x => x.User.m_SteamID == user.m_SteamID);
			return e == null ? (int?)null : e.Score;
		}

		/// <summary>Registers an achievement of the game (not achieved).</summary>
		public static void AddAchievement(string apiName, string displayName, string description)
		{
			Achievements[apiName] = new Achievement { Name = displayName, Desc = description };
		}

		/// <summary>Registers an int stat of the game, holding value on the server.</summary>
		public static void AddStat(string name, int value = 0)
		{
			Stats[name] = new Stat { Value = value, Stored = value };
		}

		/// <summary>Whether the achievement reached the server (set, then StoreStats).</summary>
		public static bool IsAchievementStored(string apiName)
		{
			Achievement a;
			return Achievements.TryGetValue(apiName, out a) && a.Stored;
		}

		/// <summary>A stat's value on the server (after StoreStats).</summary>
		public static int GetStoredStat(string name)
		{
			Stat s;
			return Stats.TryGetValue(name, out s) ? s.Stored : 0;
		}

		// ---- used by the stand-in API ----

		internal static Board FindBoard(string name)
		{
			return Boards.Find(b => b.Name == name);
		}

		internal static Board FindBoard(SteamLeaderboard_t handle)
		{
			return Boards.Find(b => b.Handle == handle.m_SteamLeaderboard);
		}

		/// <summary>Entries best first; equal scores keep the order they were set in.</summary>
		internal static List<Entry> Ranked(Board b)
		{
			List<Entry> list = new List<Entry>(b.Entries);
			list.Sort((x, y) =>
			{
				int c = b.Ascending ? x.Score.CompareTo(y.Score) : y.Score.CompareTo(x.Score);
				return c != 0 ? c : x.Seq.CompareTo(y.Seq);
			});
			return list;
		}

		internal static long NextSeq()
		{
			return s_nextSeq++;
		}

		internal static ulong NextHandle()
		{
			return ++s_nextHandle;
		}

		/// <summary>Queues an answer to one call; work runs now (the server's part) unless IOFailure.</summary>
		internal static SteamAPICall_t PostCallResult<T>(Func<T> work)
		{
			ulong handle = NextHandle();
			bool io = IOFailure;
			object payload = io ? default(T) : work();
			Pending.Add(() =>
			{
				List<IStandInCallResult> waiting;
				if (!CallResults.TryGetValue(handle, out waiting))
					return;
				CallResults.Remove(handle);
				foreach (IStandInCallResult w in waiting.ToArray())
					w.Deliver(handle, payload, io);
			});
			return new SteamAPICall_t(handle);
		}

		/// <summary>Queues a broadcast to every Callback&lt;T&gt;; before runs at delivery.</summary>
		internal static void PostCallback<T>(T payload, Action before = null)
		{
			Pending.Add(() =>
			{
				if (before != null)
					before();
				foreach (object cb in Callbacks.ToArray())
				{
					Callback<T> c = cb as Callback<T>;
					if (c != null)
						c.Deliver(payload);
				}
			});
		}

		/// <summary>Delivers what was queued before this call; answers queued meanwhile wait for the next run.</summary>
		internal static void RunPending()
		{
			Action[] now = Pending.ToArray();
			Pending.Clear();
			foreach (Action a in now)
				a();
		}
	}
}
