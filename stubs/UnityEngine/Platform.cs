// Stand-in for the Unity engine: Application, device and quality settings, PlayerPrefs, WWW, the Android bridge and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		/// <summary>
		/// This stub always reports Android as a non-editor, playing, mobile platform, unlike
		/// Unity, which reports the platform it really runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => true;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath => EngineHost.PersistentDataPath;
		public static string temporaryCachePath => Path.Combine(EngineHost.PersistentDataPath, "cache");
		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static NetworkReachability internetReachability => EngineHost.Reachability;
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static SystemLanguage systemLanguage
		{
			get
			{
				var n = CultureInfo.CurrentUICulture.EnglishName;
				foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
					if (l != SystemLanguage.Unknown && n.StartsWith(l.ToString(), StringComparison.OrdinalIgnoreCase)) return l;
				return SystemLanguage.Unknown;
			}
		}
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the device's browser or handler
		/// app.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void Quit() => EngineHost.QuitRequested = true;
		public static void LoadLevel(string name) => Engine.LoadScene(name);
		public static void LoadLevel(int index) => Engine.LoadScene(EngineHost.scenes[index].name);
		public static void CaptureScreenshot(string name) => CaptureScreenshot(name, 1);
		public static void CaptureScreenshot(string name, int superSize)
		{
			var path = Path.IsPathRooted(name) ? name : Path.Combine(EngineHost.ScreenshotFolder, name);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllBytes(path, Png.Blank(Screen.width * Math.Max(1, superSize), Screen.height * Math.Max(1, superSize)));
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				var h = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
		/// <summary>
		/// The model, OS text and memory size are fixed, unlike Unity, which reads them from the
		/// device.
		/// </summary>
		public static string deviceModel => "Android device";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => "Android OS";
		public static int systemMemorySize => 2048;
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		/// <summary>
		/// Only stores and logs the index; no rendering settings change as they do in Unity.
		/// </summary>
		public static void SetQualityLevel(int index) { level = index; Debug.Log("QUALITY " + names[index]); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);
		public static int GetQualityLevel() => level;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> d;
		static string loadedFrom;
		static string File_ => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, string> D
		{
			get
			{
				if (d != null && loadedFrom == File_) return d;
				loadedFrom = File_;
				try { d = File.Exists(File_) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : null; }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); d = null; }
				return d ??= new Dictionary<string, string>();
			}
		}
		static string Get(string key, char type) => D.TryGetValue(key, out var v) && v.Length > 0 && v[0] == type ? v.Substring(2) : null;
		/// <summary>
		/// Every Set, DeleteKey and DeleteAll writes the file at once, unlike Unity, which keeps
		/// changes in memory until Save or application quit.
		/// </summary>
		static void Set(string key, char type, string v) { D[key] = type + ":" + v; Save(); }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
		public static void SetString(string key, string value) => Set(key, 's', value ?? "");
		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) { D.Remove(key); Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			File.WriteAllText(File_, System.Text.Json.JsonSerializer.Serialize(D));
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var kv in fields)
					sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
	}

	// A real HTTP request run in the background; isDone turns true when it has ended. Frames here run
	// faster than real time, so asking isDone gives the request up to two real seconds first.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] body = new byte[0];
		string err;
		public readonly string url;
		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data ?? new byte[0]) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r;
					if (postData == null) r = await http.GetAsync(url);
					else
					{
						var c = new ByteArrayContent(postData);
						c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
						r = await http.PostAsync(url, c);
					}
					body = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
			});
		}
		public bool isDone => task.Wait(2000);
		public float progress => isDone ? 1f : 0f;
		public string error { get { Wait(); return err; } }
		public byte[] bytes { get { Wait(); return body; } }
		public string text { get { Wait(); return Encoding.UTF8.GetString(body); } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		void Wait() { if (!task.IsCompleted) task.Wait(); }
		public void Dispose() { }
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
	}

	// The Android bridge: every call is recorded in EngineHost.AndroidLog and, but for java.util.Locale, in the log;
	// java.util.Locale answers from this machine.
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string cls;
		/// <summary>
		/// The constructor arguments are dropped and no Java object exists; Unity passes them to
		/// the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { cls = className; }
		static object Answer(string cls, string method, Type t, object[] args)
		{
			string call = method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a?.ToString() ?? "null")) + ")";
			lock (EngineHost.AndroidLog)
				EngineHost.AndroidLog.Add(call);
			if (cls != "java.util.Locale")
				Debug.Log("ANDROID " + call);
			var c = CultureInfo.CurrentUICulture;
			if (cls == "java.util.Locale")
				switch (method)
				{
					case "getLanguage": return c.TwoLetterISOLanguageName;
					case "getISO3Language": return c.ThreeLetterISOLanguageName;
					case "getCountry": return c.Name.Contains('-') ? c.Name.Substring(c.Name.LastIndexOf('-') + 1) : "";
					case "toString": return c.Name.Replace('-', '_');
					case "getDisplayLanguage": return c.EnglishName;
				}
			// Outside the Locale answers, a call gives null, an empty string, a type's default
			// value or a new object of the same class name, unlike Unity, which returns what the
			// Java code returns.
			if (t == null) return null;
			if (typeof(AndroidJavaObject).IsAssignableFrom(t)) return new AndroidJavaObject(cls);
			if (t == typeof(string)) return "";
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
		public void Call(string method, params object[] args) => Answer(cls, method, null, args);
		public T Call<T>(string method, params object[] args) => (T)Answer(cls, method, typeof(T), args);
		public void CallStatic(string method, params object[] args) => Answer(cls, method, null, args);
		public T CallStatic<T>(string method, params object[] args) => (T)Answer(cls, method, typeof(T), args);
		public T Get<T>(string field) => (T)Answer(cls, field, typeof(T), null);
		public T GetStatic<T>(string field) => (T)Answer(cls, field, typeof(T), null);
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// The required type is discarded, so nothing adds it when this component is added, unlike
	/// Unity, whose AddComponent adds required components first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
		public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
	}
}
