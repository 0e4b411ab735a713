// Stand-in for the Unity engine: Resources, assets (text, textures, materials, sounds) and the components that show or play them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<(string, Type), Object> art = new Dictionary<(string, Type), Object>();
		internal static void Forget(string path) => prefabs.Remove(path);

		public static Object Load(string path) => Load(path, null);
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (type == null || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
			{
				var g = Prefab(path);
				if (g != null) return type == null || type == typeof(GameObject) ? g : g.GetComponent(type);
				if (type != null) { Debug.LogWarning("Resources.Load: no prefab at '" + path + "'"); return null; }
			}
			if (type == null || type == typeof(TextAsset) || type == typeof(Object))
			{
				var t = Text(path);
				if (t != null || type != null) return t;
			}
			if (type == null)
			{
				var p = path.ToLowerInvariant();
				// With no type, one is guessed from words in the path, else Texture2D; Unity loads
				// whatever asset is at the path.
				if (p.Contains("material")) type = typeof(Material);
				else if (p.Contains("prefab") || p.Contains("model")) { Debug.LogWarning("Resources.Load: no prefab at '" + path + "'"); return null; }
				else if (p.Contains("sound") || p.Contains("audio") || p.Contains("sfx") || p.Contains("bgm")) type = typeof(AudioClip);
				else type = typeof(Texture2D);
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type == typeof(Shader)) return Shader.Find(path);
			if (art.TryGetValue((path.ToLowerInvariant(), type), out var a) && !a._destroyed) return a;
			// Any other path with no matching asset gives a new empty asset of the asked type
			// here, where Unity's Resources.Load returns null.
			a = (Object)Activator.CreateInstance(type, true);
			a.name = Path.GetFileName(path);
			return art[(path.ToLowerInvariant(), type)] = a;
		}
		static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out var g) && !g._destroyed) return g;
			if (!EngineHost.prefabMakers.TryGetValue(path, out var make)) return null;
			Engine.makingAsset++;
			try { g = make(); }
			finally { Engine.makingAsset--; }
			return prefabs[path] = g;
		}
		static TextAsset Text(string path)
		{
			var key = Path.Combine(EngineHost.ResourcesPath, path);
			if (texts.TryGetValue(key, out var t)) return t;
			foreach (var ext in new[] { ".xml", ".txt", ".bytes", ".json", ".csv", "" })
				if (File.Exists(key + ext)) return texts[key] = new TextAsset(File.ReadAllBytes(key + ext)) { name = Path.GetFileName(path) };
			return null;
		}
		/// <summary>
		/// Does nothing in this stub; Unity frees assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object o) { }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() { data = new byte[0]; }
		internal TextAsset(byte[] d) { data = d; }
		public string text => new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true).ReadToEnd();
		public byte[] bytes => (byte[])data.Clone();
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
		public int anisoLevel;
	}

	public class Texture2D : Texture
	{
		internal byte[] png;
		public TextureFormat format { get; }
		public Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		// Reads the size from a PNG or JPEG header; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length;)
				{
					if (data[i] != 0xFF) return false;
					int m = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
					if (m >= 0xC0 && m <= 0xC3) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; break; }
					i += 2 + len;
				}
			}
			else return false;
			png = data;
			return true;
		}
		/// <summary>
		/// ReadPixels and Apply do nothing here; in Unity they copy screen pixels into the texture
		/// and upload its changes.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>
		/// Gives the bytes last passed to LoadImage unchanged, or a white image of the texture's
		/// size; Unity encodes the current pixels.
		/// </summary>
		public byte[] EncodeToPNG() => png ?? Png.Blank(width, height);
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> all = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (!all.TryGetValue(name, out var s)) all[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color = Color.white;
		public Shader shader;
		public Material() { }
		public Material(Material source) { color = source.color; shader = source.shader; Copy(source); }
		public Material(Shader shader) { this.shader = shader; }
		void Copy(Material s)
		{
			foreach (var kv in s.offsets) offsets[kv.Key] = kv.Value;
			foreach (var kv in s.scales) scales[kv.Key] = kv.Value;
			foreach (var kv in s.textures) textures[kv.Key] = kv.Value;
		}
		internal override Object CloneAsset() => new Material(this) { name = name };
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public Texture GetTexture(string n) => textures.TryGetValue(n, out var t) ? t : null;
		public void SetTexture(string n, Texture t) => textures[n] = t;
		public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out var v) ? v : Vector2.zero;
		public void SetTextureOffset(string n, Vector2 v) => offsets[n] = v;
		public Vector2 GetTextureScale(string n) => scales.TryGetValue(n, out var v) ? v : Vector2.one;
		public void SetTextureScale(string n, Vector2 v) => scales[n] = v;
		/// <summary>
		/// Only _Color is stored and GetColor ignores the name; Unity keeps each colour property
		/// apart.
		/// </summary>
		public void SetColor(string n, Color c) { if (n == "_Color") color = c; }
		public Color GetColor(string n) => color;
	}

	public class Renderer : Component
	{
		[NonSerialized] bool own;
		Material[] mats = new Material[0];
		public bool enabled = true, castShadows, receiveShadows;
		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { mats = new[] { value }; own = false; } }
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set { mats = value ?? new Material[0]; own = false; } }
		// The first read gives this renderer its own copy of its materials, as Unity does.
		public Material material
		{
			get { Own(); if (mats.Length == 0) mats = new[] { new Material() }; return mats[0]; }
			set { mats = new[] { value }; own = true; }
		}
		public Material[] materials { get { Own(); return (Material[])mats.Clone(); } set { mats = value ?? new Material[0]; own = true; } }
		void Own()
		{
			if (own) return;
			own = true;
			mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
		}
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Bounds bounds
		{
			get
			{
				var c = GetComponent<Collider>();
				if (c != null) return c.bounds;
				var s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float characterSize = 1f, lineSpacing = 1f, offsetZ;
		public int fontSize;
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Fixed at one second and 44100 Hz for every clip here; Unity reports the clip's real
		/// length and frequency.
		/// </summary>
		public float length => 1f;
		public int frequency => 44100;
	}

	public class AudioSource : Behaviour
	{
		double playingUntil = -1;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, panLevel = 1f, time;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		public AudioRolloffMode rolloffMode;
		public int priority = 128;
		public bool isPlaying => playingUntil > Engine.now && enabled && gameObject.activeInHierarchy;
		public void Play() { if (clip != null) playingUntil = loop ? double.MaxValue : Engine.now + clip.length; }
		/// <summary>
		/// The delay is ignored and play starts at once; Unity waits that many samples.
		/// </summary>
		public void Play(ulong delay) => Play();
		public void Stop() => playingUntil = -1;
		public void Pause() => playingUntil = -1;
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f, time, weight, length = 1f, normalizedTime;
		public bool enabled;
		public WrapMode wrapMode;
	}

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] string playing;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		public AnimationState this[string n] { get { if (!states.TryGetValue(n, out var s)) states[n] = s = new AnimationState { name = n }; return s; } }
		public bool isPlaying => playing != null;
		public bool IsPlaying(string n) => playing == n;
		/// <summary>
		/// Starts nothing here and only reports whether a state is playing or known; Unity plays
		/// the default clip.
		/// </summary>
		public bool Play() => playing != null || states.Count > 0;
		public bool Play(string n) { playing = this[n].name; return true; }
		/// <summary>
		/// The mode is ignored, and CrossFade below switches at once without fading; Unity blends
		/// over the fade length.
		/// </summary>
		public bool Play(string n, PlayMode mode) => Play(n);
		public void CrossFade(string n) => Play(n);
		public void CrossFade(string n, float fadeLength) => Play(n);
		public void CrossFade(string n, float fadeLength, PlayMode mode) => Play(n);
		public void Stop() => playing = null;
		public void Stop(string n) { if (playing == n) playing = null; }
		public System.Collections.IEnumerator GetEnumerator() => new List<AnimationState>(states.Values).GetEnumerator();
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minSize, maxSize, minEnergy, maxEnergy, minEmission, maxEmission;
		/// <summary>
		/// No particles exist here: the count is always zero and Emit does nothing, unlike Unity's
		/// emitter.
		/// </summary>
		public int particleCount => 0;
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}

	public static class GL { public static void InvalidateState() { } }

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Debug
	{
		static void Write(string level, object m)
		{
			// Writes one line to standard error and ignores the context; Unity logs to its
			// console.
			lock (Console.Error) Console.Error.WriteLine(level + (m == null ? "Null" : m.ToString()));
		}
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogException(Exception e) => Write("Exception: ", e);
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void Break() { }
		public static bool isDebugBuild => false;
	}

	// A plain white image encoded as PNG.
	static class Png
	{
		internal static byte[] Blank(int w, int h)
		{
			var raw = new MemoryStream();
			var row = new byte[1 + w * 3];
			Array.Fill(row, (byte)255, 1, w * 3);
			for (int y = 0; y < h; y++) raw.Write(row, 0, row.Length);
			var z = new MemoryStream();
			using (var d = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(d);
			var o = new MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new MemoryStream(); Be(ihdr, (uint)w); Be(ihdr, (uint)h); ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
			Chunk(o, "IHDR", ihdr.ToArray()); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void Be(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static uint Crc(byte[] d)
		{
			uint c = 0xFFFFFFFF;
			foreach (var x in d) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
			return ~c;
		}
		static void Chunk(Stream o, string type, byte[] data)
		{
			var td = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, td, 0); data.CopyTo(td, 4);
			Be(o, (uint)data.Length); o.Write(td); Be(o, Crc(td));
		}
	}
}
