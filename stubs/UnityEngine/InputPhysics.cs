// Stand-in for the Unity engine: input, screen, cameras, colliders and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
		public float deltaTime;
		public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default, int tapCount = 1)
		{
			this.fingerId = fingerId; this.position = position; this.phase = phase;
			this.deltaPosition = deltaPosition; this.tapCount = tapCount; deltaTime = Time.FrameLength;
		}
	}

	public static class Input
	{
		internal static Touch[] nextTouches, curTouches = new Touch[0];
		internal static Vector3 nextMouse, mouse;
		internal static bool nextButton, button, lastButton;
		internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		internal static void BeginFrame()
		{
			curTouches = nextTouches ?? new Touch[0]; nextTouches = null;
			lastButton = button; button = nextButton; nextButton = false; mouse = nextMouse;
			keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
			GUI.pressed.Clear(); GUI.pressed.AddRange(GUI.pressedNext); GUI.pressedNext.Clear();
		}
		internal static void EndFrame() { }

		public static Touch[] touches => (Touch[])curTouches.Clone();
		public static int touchCount => curTouches.Length;
		public static Touch GetTouch(int i) => curTouches[i];
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition => mouse;
		/// <summary>
		/// Only button 0 is ever reported, so buttons 1 and 2 stay false here, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int b) => b == 0 && button;
		public static bool GetMouseButtonDown(int b) => b == 0 && button && !lastButton;
		public static bool GetMouseButtonUp(int b) => b == 0 && !button && lastButton;
		public static bool GetKey(KeyCode k) => keys.Contains(k);
		/// <summary>
		/// GetKeyDown and GetKeyUp give the same answer as GetKey: true during the frame after
		/// EngineHost.PressKey queued the key. In Unity they mark the press frame and the release
		/// frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode k) => keys.Contains(k);
		public static bool GetKeyUp(KeyCode k) => keys.Contains(k);
		/// <summary>
		/// Orientation and acceleration are fixed values here, not read from a device as in Unity.
		/// </summary>
		public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
		public static Vector3 acceleration => new Vector3(0, 0, -1);
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenSize.width;
		public static int height => EngineHost.ScreenSize.height;
		/// <summary>
		/// The dpi is a fixed 160, not the display's.
		/// </summary>
		public static float dpi => 160f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = -2;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public struct LayerMask
	{
		int m;
		public int value { get => m; set => m = value; }
		public static implicit operator int(LayerMask l) => l.m;
		public static implicit operator LayerMask(int i) => new LayerMask { m = i };
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>
		/// Only the built-in layer names are known, so a layer named in the project settings gives
		/// -1 here instead of its index.
		/// </summary>
		public static int NameToLayer(string n) => Array.IndexOf(builtIn, n);
		public static string LayerToName(int l) => l >= 0 && l < builtIn.Length ? builtIn[l] : "";
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.GetComponent<Rigidbody>();
	}

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get => on; set => on = value; }
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponent<Rigidbody>() ?? transform.root.GetComponent<Rigidbody>();
		public Bounds bounds
		{
			get
			{
				LocalBox(out var c, out var e);
				var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
		internal virtual void LocalBox(out Vector3 center, out Vector3 extents) { center = Vector3.zero; extents = Vector3.zero; }
		internal bool Live => on && !_destroyed && gameObject.activeInHierarchy;
		// Ray against the box in the collider's own space; returns the world distance.
		internal bool Hit(Ray ray, float max, out RaycastHit hit)
		{
			hit = default;
			LocalBox(out var c, out var e);
			var o = transform.InverseTransformPoint(ray.origin) - c;
			var d = transform.InverseTransformPoint(ray.origin + ray.direction) - c - o;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = 1f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-9f) { if (o[i] < -e[i] || o[i] > e[i]) return false; continue; }
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0f) return false;
			float t = tmin;
			if (t > max) return false;
			var n = Vector3.zero; n[axis] = sign;
			hit = new RaycastHit { collider = this, distance = t, point = ray.GetPoint(t), normal = transform.TransformDirection(n).normalized };
			return true;
		}
		internal bool Touches(Vector3 p, float r)
		{
			LocalBox(out var c, out var e);
			var q = transform.InverseTransformPoint(p) - c;
			var k = new Vector3(Mathf.Clamp(q.x, -e.x, e.x), Mathf.Clamp(q.y, -e.y, e.y), Mathf.Clamp(q.z, -e.z, e.z));
			return (transform.TransformPoint(k + c) - p).sqrMagnitude <= r * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 e) { c = center; e = size * 0.5f; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// The sphere is tested as the cube that holds it. Rays and overlaps near the cube's
		/// corners therefore hit where Unity's sphere would miss.
		/// </summary>
		internal override void LocalBox(out Vector3 c, out Vector3 e) { c = center; e = Vector3.one * radius; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true, freezeRotation, detectCollisions = true;
		public float mass = 1f, drag, angularDrag = 0.05f;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4, AllLayers = ~0, IgnoreRaycastLayer = 4;
		static bool In(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var l = new List<RaycastHit>();
			foreach (var c in Engine.Live<Collider>())
				if (c.enabled && In(c, layerMask) && c.Hit(ray, distance, out var h)) l.Add(h);
			// Hits come back sorted nearest first, while Unity's RaycastAll promises no order.
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			RaycastAll(new Ray(origin, direction), distance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var all = RaycastAll(ray, distance, layerMask);
			hit = all.Length > 0 ? all[0] : default;
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(ray, distance, layerMask).Length > 0;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			RaycastAll(new Ray(origin, direction), distance, layerMask).Length > 0;
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
			Engine.Live<Collider>().FindAll(c => c.enabled && In(c, layerMask) && c.Touches(position, radius)).ToArray();

		// Sends OnTriggerEnter once when a trigger collider starts to overlap another collider.
		internal static void Triggers(HashSet<(Collider, Collider)> touching)
		{
			var cs = Engine.Live<Collider>().FindAll(c => c.enabled);
			var bs = cs.ConvertAll(c => c.bounds);
			var nowTouching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
			{
				if (!cs[i].isTrigger) continue;
				for (int j = 0; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					// Overlap is judged on world bounding boxes, no Rigidbody is needed, and pairs
					// under the same root never trigger. OnTriggerStay and OnTriggerExit are never
					// sent, unlike Unity.
					if (j == i || b.isTrigger && j < i || a.transform.root == b.transform.root || !bs[i].Intersects(bs[j])) continue;
					nowTouching.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Engine.SendMessage(a.gameObject, "OnTriggerEnter", b, true, SendMessageOptions.DontRequireReceiver);
					if (!b._destroyed && !a._destroyed) Engine.SendMessage(b.gameObject, "OnTriggerEnter", a, true, SendMessageOptions.DontRequireReceiver);
				}
			}
			touching.Clear();
			touching.UnionWith(nowTouching);
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// Aspect and pixel size always follow the whole screen and ignore rect, and aspect cannot
		/// be set, unlike Unity's.
		/// </summary>
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public static Camera main
		{
			get
			{
				var all = Engine.Live<Camera>().FindAll(c => c.enabled);
				// Falls back to a camera named "Main Camera" and then to any enabled camera. Unity
				// gives null unless an enabled camera is tagged MainCamera.
				return all.Find(c => c.CompareTag("MainCamera")) ?? all.Find(c => c.name == "Main Camera") ?? (all.Count > 0 ? all[0] : null);
			}
		}
		public static Camera[] allCameras => Engine.Live<Camera>().FindAll(c => c.enabled).ToArray();

		// Camera space: x right, y up, z forward, without the transform's scale.
		Vector3 Local(float sx, float sy, float z)
		{
			float nx = 2f * sx / Screen.width - 1f, ny = 2f * sy / Screen.height - 1f;
			if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
			var t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * t * aspect * z, ny * t * z, z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			var near = Local(p.x, p.y, nearClipPlane);
			var dir = orthographic ? Vector3.forward : near;
			return new Ray(transform.position + transform.rotation * near, transform.rotation * dir);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * Local(p.x, p.y, p.z);
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var q = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float nx, ny;
			if (orthographic) { nx = q.x / (orthographicSize * aspect); ny = q.y / orthographicSize; }
			else
			{
				var t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				var z = Mathf.Abs(q.z) < 1E-6f ? 1E-6f : q.z;
				nx = q.x / (z * t * aspect); ny = q.y / (z * t);
			}
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, q.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
		public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(new Vector3(v.x * Screen.width, v.y * Screen.height, 0));
	}
}
