// Stand-in for the Muneris SDK's app events: each report is logged and kept; takeover events end in a failed takeover.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Muneris.Takeover;

namespace Muneris.Appevent
{
	public static class AppEvents
	{
		/// <summary>Every executed report, oldest first.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Reported = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public static ReportAppEventCommand report(string eventName)
		{
			return new ReportAppEventCommand(eventName);
		}
	}

	public class ReportAppEventCommand
	{
		readonly string _Name;
		Dictionary<string, string> _Parameters = new Dictionary<string, string>();

		internal ReportAppEventCommand(string name)
		{
			_Name = name;
		}

		public ReportAppEventCommand setParameters(Dictionary<string, string> parameters)
		{
			_Parameters = new Dictionary<string, string>(parameters ?? new Dictionary<string, string>());
			return this;
		}

		public void execute()
		{
			Debug.Log("EVENT " + _Name + " {" + string.Join(",", _Parameters.Select(p => p.Key + "=" + p.Value)) + "}");
			AppEvents.Reported.Add(new KeyValuePair<string, Dictionary<string, string>>(_Name, _Parameters));
			foreach (IReportAppEventCallback cb in Callbacks.Of<IReportAppEventCallback>())
				cb.onReportAppEvent(_Name, _Parameters, new CallbackContext());
			Takeovers.Request(_Name);
		}
	}
}
