// Stand-in for the Muneris ad and analytics SDK: callback registry and the core types its callback interfaces use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Muneris
{
	public interface ICallback
	{
	}

	public static class Callbacks
	{
		static readonly List<ICallback> _Registered = new List<ICallback>();

		public static void add(ICallback callback)
		{
			_Registered.Add(callback);
			Messaging.Messages.DeliverPending();
		}

		/// <summary>Forgets every registered callback (for tests that start the game again in one process).</summary>
		public static void Clear()
		{
			_Registered.Clear();
		}

		internal static T[] Of<T>()
		{
			return _Registered.OfType<T>().ToArray();
		}
	}

	public class CallbackContext
	{
	}

	public class MunerisException : Exception
	{
		public MunerisException(string message) : base(message)
		{
		}
	}

	public class JsonObject
	{
	}

	public class GeoIpLocation
	{
	}

	public class FindAppsCommand
	{
	}
}

namespace Muneris.Appupgradenotification
{
	public class AppUpgradeNotification
	{
	}
}

namespace Muneris.Membership
{
	public class Community
	{
	}

	public class Member
	{
	}

	public class FindCommunitiesCommand
	{
	}

	public class FindMemberCommunitiesCommand
	{
	}

	public class FindCommunityMembersCommand
	{
	}

	public class FindInstalledAppsCommand
	{
	}

	public class FindMembersCommand
	{
	}

	public class FindFriendsCommand
	{
	}
}
