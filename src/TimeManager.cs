using System;

public static class TimeManager
{
	public static DateTime GetCurrentDateTime()
	{
		return DateTime.Now;
	}

	public static DateTime GetTargetDateTime(int sec)
	{
		return GetCurrentDateTime().AddSeconds(sec);
	}

	/// <summary>
	/// Seconds until target; zero or less once it has passed.
	/// </summary>
	public static float GetRemainingTime(DateTime target)
	{
		return (float)(target - GetCurrentDateTime()).TotalSeconds;
	}
}
