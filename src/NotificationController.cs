using UnityEngine;

/// <summary>
/// Local notifications through the device's notification plug-in. buttonText is shown by iOS only.
/// </summary>
public static class NotificationController
{
	public static void ScheduleLocalNotification(int delaySec, string title, string message, string buttonText, string tag)
	{
		if (CurrentPlatformSetting.currentPlatform == Platform.Android)
			UtilsAndroid.ShowStatusBarNotification(title, message, delaySec, tag);
	}

	public static void CancelAllLocalNotifications()
	{
		if (CurrentPlatformSetting.currentPlatform == Platform.Android)
			UtilsAndroid.StopAllStatusBarNotifications();
	}
}
