// Test-side control of the Steam stand-in (this class is not part of Steam's API). It holds the
// in-memory "server" of the stand-in Steam client: one local user, other users and friends, the
// stats, achievements and leaderboards with their entries, and the queue of answers that
// SteamAPI.RunCallbacks delivers. As in the game's Steam configuration, every name the game asks for
// is known: a stat or achievement is made on first use (0 / locked), a leaderboard on its first find
// (empty, times ranked lowest first). Tests use it to reset, seed other users' scores and read results.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamStandIn
	{
		public const uint AppId = 1000;

		internal sealed class User { public string Name; public bool Friend; }
		internal sealed class Entry { public CSteamID User; public int Score; public long Seq; }
		internal sealed class Board { public ulong Handle; public string Name; public List<Entry> Entries = new List<Entry>(); }
		internal sealed class Achievement { public bool Achieved; public bool Stored; }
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

		/// <summary>Adds another Steam user (a friend of the local user or not) and returns its id.</summary>
		public static CSteamID AddUser(string personaName, bool friend)
		{
			CSteamID id = new CSteamID(s_nextUser++);
			Users[id.m_SteamID] = new User { Name = personaName, Friend = friend };
			return id;
		}

		/// <summary>Sets (replaces) a user's score on a board.</summary>
		public static void SetScore(string board, CSteamID user, int score)
		{
			Board b = FindBoard(board);
			b.Entries.RemoveAll(e => e.User.m_SteamID == user.m_SteamID);
			b.Entries.Add(new Entry { User = user, Score = score, Seq = s_nextSeq++ });
		}

		/// <summary>A user's score on a board as the server holds it, or null.</summary>
		public static int? GetScore(string board, CSteamID user)
		{
			Entry e = FindBoard(board).Entries.Find(x => x.User.m_SteamID == user.m_SteamID);
			return e == null ? (int?)null : e.Score;
		}

		/// <summary>Whether the achievement reached the server (set, then StoreStats).</summary>
		public static bool IsAchievementStored(string apiName)
		{
			Achievement a;
			return Achievements.TryGetValue(apiName, out a) && a.Stored;
		}

		// ---- used by the stand-in API ----

		/// <summary>The board of that name, made empty on first use.</summary>
		internal static Board FindBoard(string name)
		{
			Board b = Boards.Find(x => x.Name == name);
			if (b == null)
				Boards.Add(b = new Board { Handle = (ulong)Boards.Count + 1, Name = name });
			return b;
		}

		/// <summary>The achievement of that name, made locked on first use.</summary>
		internal static Achievement FindAchievement(string name)
		{
			Achievement a;
			if (!Achievements.TryGetValue(name, out a))
				Achievements[name] = a = new Achievement();
			return a;
		}

		/// <summary>The stat of that name, made 0 on first use.</summary>
		internal static Stat FindStat(string name)
		{
			Stat s;
			if (!Stats.TryGetValue(name, out s))
				Stats[name] = s = new Stat();
			return s;
		}

		internal static Board FindBoard(SteamLeaderboard_t handle)
		{
			return Boards.Find(b => b.Handle == handle.m_SteamLeaderboard);
		}

		/// <summary>Entries best (lowest) first; equal scores keep the order they were set in.</summary>
		internal static List<Entry> Ranked(Board b)
		{
			List<Entry> list = new List<Entry>(b.Entries);
			list.Sort((x, y) =>
			{
				int c = x.Score.CompareTo(y.Score);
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
