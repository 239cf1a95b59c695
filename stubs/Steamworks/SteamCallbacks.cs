// Stand-in for the Steamworks wrapper's Callback<T> (broadcast events such as UserStatsReceived_t)
// and CallResult<T> (the answer to one asynchronous call, matched by its SteamAPICall_t handle).
// Nothing is delivered inside the call that asked: the stand-in client queues every answer and
// SteamAPI.RunCallbacks hands it out.
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private DispatchDelegate m_Func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		public Callback(DispatchDelegate func)
		{
			m_Func = func;
			SteamStandIn.Callbacks.Add(this);
		}

		internal void Deliver(T param)
		{
			if (m_Func != null)
				m_Func(param);
		}
	}

	internal interface IStandInCallResult
	{
		void Deliver(ulong handle, object payload, bool ioFailure);
	}

	public sealed class CallResult<T> : IStandInCallResult
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate m_Func;
		private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T>(func);
		}

		public CallResult(APIDispatchDelegate func = null)
		{
			m_Func = func;
		}

		/// <summary>Waits for the answer to hAPICall; a call result waits for one call at a time,
		/// so setting a new handle forgets the previous one.</summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
				m_Func = func;
			Forget();
			m_hAPICall = hAPICall;
			if (hAPICall.m_SteamAPICall == 0)
				return;
			List<IStandInCallResult> waiting;
			if (!SteamStandIn.CallResults.TryGetValue(hAPICall.m_SteamAPICall, out waiting))
				SteamStandIn.CallResults[hAPICall.m_SteamAPICall] = waiting = new List<IStandInCallResult>();
			waiting.Add(this);
		}

		private void Forget()
		{
			List<IStandInCallResult> waiting;
			if (m_hAPICall.m_SteamAPICall != 0 && SteamStandIn.CallResults.TryGetValue(m_hAPICall.m_SteamAPICall, out waiting))
				waiting.Remove(this);
			m_hAPICall = SteamAPICall_t.Invalid;
		}

		void IStandInCallResult.Deliver(ulong handle, object payload, bool ioFailure)
		{
			if (m_hAPICall.m_SteamAPICall != handle || !(payload is T))
				return;
			m_hAPICall = SteamAPICall_t.Invalid;
			if (m_Func != null)
				m_Func((T)payload, ioFailure);
		}
	}
}
