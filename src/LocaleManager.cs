using UnityEngine;

public class LocaleManager 
{public static string DeviceLocale()
	{
		// Android only: returns the default Java locale's language code, for example "en".
		AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");  //get Java Locale Class
		AndroidJavaObject objLocale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");	//call static Method that returns object
		return objLocale.Call<string>("getLanguage");
	}
}
