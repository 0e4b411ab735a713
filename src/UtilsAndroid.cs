/*
 * Forwards status bar notification calls to a Java singleton that the static constructor fetches
 * once. Off Android, _plugin stays null, so each method's platform check must come before the
 * call.
 */
using UnityEngine;

public class UtilsAndroid
{
	static AndroidJavaObject _plugin;
	
	static UtilsAndroid()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		// The using disposes only the class handle; the returned instance object stays held in
		// _plugin.
		using( var pluginClass = new AndroidJavaClass( "com.dratero.UtilsAndroid" ) )
			_plugin = pluginClass.CallStatic<AndroidJavaObject>( "instance" );
	}


	public static void ShowStatusBarNotification( string title, string message, int timeInSecAfter, string notificationType )
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "showStatusBarNotification", title, message, timeInSecAfter, notificationType );
	}


	public static void StopAllStatusBarNotifications()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call( "stopAllStatusBarNotifications" );
	}

}
