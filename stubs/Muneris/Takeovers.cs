// Stand-in for the Muneris SDK's takeovers (ads, offer walls, built-in pages): this machine has none, so every request fails.
using System.Collections.Generic;
using UnityEngine;

namespace Muneris.Takeover
{
	public interface ITakeoverCallback : ICallback
	{
		void onStartTakeoverRequest(TakeoverEvent takeoverEvent);
		void onLoadTakeover(TakeoverEvent takeoverEvent, TakeoverResponse takeoverResponse);
		void onDismissTakeover(TakeoverEvent takeoverEvent);
		void onEndTakeoverRequest(TakeoverEvent takeoverEvent);
		void onFailTakeover(TakeoverEvent takeoverEvent, MunerisException exception);
	}

	public static class Takeovers
	{
		/// <summary>App events that the service is set up to answer with a takeover.</summary>
		public static readonly HashSet<string> Events = new HashSet<string> { "video", "interstitial", "offerwall", "moreapps", "customersupport", "privacypolicy" };

		public static TakeoverAvailability checkAvailability(string eventName)
		{
			return new TakeoverAvailability();
		}

		internal static void Request(string eventName)
		{
			if (!Events.Contains(eventName))
				return;
			foreach (ITakeoverCallback cb in Callbacks.Of<ITakeoverCallback>())
			{
				TakeoverEvent ev = new TakeoverEvent(eventName);
				cb.onStartTakeoverRequest(ev);
				cb.onFailTakeover(ev, new MunerisException("No takeover available for " + eventName));
			}
		}
	}

	public class TakeoverAvailability
	{
		public bool isPrecise()
		{
			return true;
		}

		public int getAvailableCount()
		{
			return 0;
		}
	}

	public class TakeoverEvent
	{
		readonly string _Event;

		internal TakeoverEvent(string ev)
		{
			_Event = ev;
		}

		public string getEvent()
		{
			return _Event;
		}

		public void useRootViewOrActivity()
		{
		}
	}

	public class TakeoverResponse
	{
		public void showBuiltInView()
		{
			Debug.Log("Takeover shown");
		}
	}
}
