// Stand-in for the Prime31 Etcetera plug-in's Android event manager: the answers to its alerts and review prompt.
using System;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action askForReviewWillOpenMarketEvent;
		public static event Action askForReviewRemindMeLaterEvent;
		public static event Action askForReviewDontAskAgainEvent;

		internal static void RaiseAlertButtonClicked(string button)
		{
			if (alertButtonClickedEvent != null)
				alertButtonClickedEvent(button);
		}

		/// <summary>0 = rate (opens the market), 1 = remind me later, 2 = don't ask again.</summary>
		internal static void RaiseReviewAnswer(int answer)
		{
			Action e = answer == 0 ? askForReviewWillOpenMarketEvent : answer == 1 ? askForReviewRemindMeLaterEvent : askForReviewDontAskAgainEvent;
			if (e != null)
				e();
		}
	}
}
