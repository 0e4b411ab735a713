// Stand-in for the localization plug-in: Language reads KEY=text sheets from Resources/Language/<LANG>/<Sheet>.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode
{
	EN,
	JA,
	KO
}

public static class Language
{
	static readonly Dictionary<string, Dictionary<string, string>> _Sheets = new Dictionary<string, Dictionary<string, string>>();

	public static LanguageCode currentLanguage { get; private set; }

	public static string Get(string key)
	{
		return Get(key, "default");
	}

	/// <summary>
	/// A key missing from the current language's sheet comes back as it is.
	/// </summary>
	public static string Get(string key, string sheet)
	{
		string text;
		return key != null && Sheet(sheet).TryGetValue(key, out text) ? text : key;
	}

	public static void SwitchLanguage(string code)
	{
		LanguageCode lc;
		if (Enum.TryParse(code, true, out lc) && Enum.IsDefined(typeof(LanguageCode), lc))
			currentLanguage = lc;
		else
			Debug.LogWarning("Language: unknown language " + code);
	}

	static Dictionary<string, string> Sheet(string sheet)
	{
		string path = "Language/" + currentLanguage + "/" + sheet;
		Dictionary<string, string> map;
		if (_Sheets.TryGetValue(path, out map))
			return map;
		map = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
			Debug.LogWarning("Language: no sheet " + path);
		else
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0)
					map[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		_Sheets[path] = map;
		return map;
	}
}
