/// <summary>
/// Settings of this build: the Android one.
/// </summary>
public static class CurrentPlatformSetting
{
	public static Platform currentPlatform = Platform.Android;
	public static string version = "1.0.0";
	public static string appTitleID = "APP_TITLE";
	/// <summary>
	/// A key passed to Language.Get for the shown name, not the name itself.
	/// </summary>
	public static string premiumPointNameID = "PREMIUM_POINT_NAME";
	public static string bundleID = "com.pelmevel.google.dinerCity";
	public static string itunesURL = "market://details?id=";
	/// <summary>
	/// Static fields start in written order, so bundleID must stay declared above this line or
	/// ituneID starts as null.
	/// </summary>
	public static string ituneID = bundleID;
}
