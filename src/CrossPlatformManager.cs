using UnityEngine;

public static class CrossPlatformManager
{
	/// <summary>
	/// The writable folder of this install, ending in "/"; created when missing.
	/// </summary>
	public static string DocumentRoot()
	{
		string root = Application.persistentDataPath + "/";
		if (!System.IO.Directory.Exists(root))
			System.IO.Directory.CreateDirectory(root);
		return root;
	}

	public static string GetUDID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
