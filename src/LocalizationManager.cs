/*
 * Picks a display language once at startup. It reads the device locale's three-letter language
 * code through Java's Locale class, maps Korean to "KO", Japanese to "JA" and anything else to
 * "EN". It then calls Language.SwitchLanguage only when that code differs from the stored current
 * localization language.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour 
{
	public static SystemLanguage CurrentPlatformLanguage;
	public static LanguageCode CurrentLocalizationSysLanguage;
	public string lang = "EN";
	void Start()
	{
		languageChecking();
		updateLanguage();
	}
	void languageChecking()
	{
		// Only iOS players record the platform and localization languages here; on other platforms
		// both statics keep whatever value they already hold, and switchLanguage compares against
		// that value.
		if (Application.platform != RuntimePlatform.IPhonePlayer)
			return;
			
		//check what is the current platform system language
		CurrentPlatformLanguage = Application.systemLanguage;
		//load the localization system with user's system current language
		CurrentLocalizationSysLanguage = Language.currentLanguage;
	}
	void updateLanguage()
	{
		string stringLocalizationLanguage = string.Empty;
		string deviceLocaleCountry = string.Empty;

		if(!Application.isEditor)
		{
			using (AndroidJavaClass jcLocale = new AndroidJavaClass("java.util.Locale"))
			{
				using (AndroidJavaObject localeLanguage = jcLocale.CallStatic<AndroidJavaObject>("getDefault"))
				{
					deviceLocaleCountry = localeLanguage.Call<string>("getCountry");
					// getISO3Language gives the three-letter ISO 639-2 code, e.g. "kor" or "jpn",
					// which is what the switch below matches.
					stringLocalizationLanguage = localeLanguage.Call<string>("getISO3Language");
				}
			}
		}
		else
		{
			// The Java calls are skipped in the editor, so English is always chosen there.
			stringLocalizationLanguage = "EN";
		}
		
		switch(stringLocalizationLanguage)
		{
		case "kor":
			lang = "KO";
			break;
		case "jpn":
			lang = "JA";
			break;
			
		default:
			lang = "EN";
			break;
		}
		switchLanguage(lang);
	}
	void switchLanguage(string toLanguage)
	{
		// The comparison is against the enum value's name, so the switch happens only when that
		// name differs from the two-letter code.
		if(toLanguage != CurrentLocalizationSysLanguage.ToString())
		{
			Debug.Log("change language to " + toLanguage);
			Language.SwitchLanguage(toLanguage);
		}
		else
		{
			Debug.Log("no need change language");
		}
	}
}
