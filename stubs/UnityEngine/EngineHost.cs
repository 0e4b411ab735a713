// Stand-in for the Unity engine: the host side that the start and the tests drive (scenes, prefabs, frames, input).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabMakers = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static string screenshots;

		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");
		public static string ScreenshotFolder { get => screenshots ?? PersistentDataPath; set => screenshots = value; }
		public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static (int width, int height) ScreenSize { get; set; } = (1024, 768);
		public static readonly List<string> AndroidLog = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; set; }
		public static int FrameCount => Engine.frames;

		public static void RegisterScene(string name, Action build)
		{
			var i = scenes.FindIndex(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
			if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
		}
		public static void RegisterPrefab(string path, Func<GameObject> make)
		{
			prefabMakers[path] = make;
			Resources.Forget(path);
		}
		public static void LoadScene(string name) => Engine.LoadScene(name);
		public static void Step() => Engine.Step();
		public static void Run(float seconds)
		{
			for (int i = 0, n = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.FrameLength)); i < n; i++) Engine.Step();
		}

		public static void SetTouches(params Touch[] touches) => Input.nextTouches = touches;
		public static void SetMouse(Vector3 position, bool button0Down) { Input.nextMouse = position; Input.nextButton = button0Down; }
		public static void PressKey(KeyCode key) => Input.nextKeys.Add(key);
		public static void PressGuiButton(string label) => GUI.pressedNext.Add(label);

		public static void Pause(bool paused) => Engine.Pause(paused);
		public static void Quit() => Engine.Quit();
		// Destroys every object (kept ones too), stops coroutines and timers, and clears input, logs and the clock.
		public static void Reset()
		{
			Engine.Reset();
			Input.nextTouches = null; Input.nextKeys.Clear(); Input.nextButton = false; GUI.pressedNext.Clear();
			AndroidLog.Clear(); Exceptions.Clear(); QuitRequested = false;
		}
	}
}
