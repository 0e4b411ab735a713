/*
 * Bit-mask helpers for int flag sets; TestFlag is true when any bit of flag is set, e.g.
 * TestFlag(6, 3) is true.
 */
using UnityEngine;

namespace SimpleAI
{
	public static class FlagUtils
	{
		public static bool TestFlag(int flags, int flag)
		{
			if ((flags & flag) == 0)
				return false;
			else
				return true;
		}

		public static int SetFlag(int flags, int flag)
		{
			flags |= flag;
			return flags;
		}

		public static int ClearFlag(int flags, int flag)
		{
			flags &= ~flag;
			return flags;
		}
	}
}
