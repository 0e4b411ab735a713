// Stand-in for the Unity engine: behaviours, coroutines, timers, messages by name and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !_destroyed && go.activeInHierarchy)
					Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => _enabled && !_destroyed && go is not null && go.activeInHierarchy;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done, endOfFrame;
		internal object wait;
		internal int frame;
		internal double until;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.Method(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = Engine.Invoke(this, m, value) as IEnumerator;
			return r == null ? null : Engine.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == (object)this && c.name == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.owner == (object)this && c.routine == routine);
		public void StopCoroutine(Coroutine co) => Engine.StopCoroutines(c => c == co);
		public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == (object)this);

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.timers.Add(new Engine.Timer { owner = this, name = methodName, at = Engine.now + time, repeat = repeatRate });
		public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this);
		public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName);
		public bool IsInvoking() => Engine.timers.Exists(t => t.owner == this);
		public bool IsInvoking(string methodName) => Engine.timers.Exists(t => t.owner == this && t.name == methodName);
		public static void print(object message) => Debug.Log(message);
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts a fixed 1/30 second of game time here; Unity's deltaTime measures the
		/// real time the frame took.
		/// </summary>
		public const float FrameLength = 1f / 30f;
		public static float time => (float)Engine.now;
		public static float deltaTime => FrameLength * timeScale;
		/// <summary>
		/// Equal to deltaTime here; Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float unscaledDeltaTime => FrameLength;
		/// <summary>
		/// Stored only: no FixedUpdate is ever sent here, unlike Unity, which calls it at this
		/// interval.
		/// </summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Counts frames times FrameLength here, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => Engine.frames * FrameLength;
		public static float timeSinceLevelLoad => (float)(Engine.now - Engine.levelStart);
		public static int frameCount => Engine.frames;
		public static float timeScale { get; set; } = 1f;
	}

	static class Engine
	{
		internal static readonly List<GameObject> world = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal class Timer { internal MonoBehaviour owner; internal string name; internal double at; internal float repeat; }
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<(Object o, double at)> doomedLater = new List<(Object, double)>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static int makingAsset, deferDepth, frames;
		internal static double now, levelStart;
		internal static bool inFrame;
		internal static string pendingScene;

		// ---------- messages ----------
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		// Methods of that name with zero or one parameter, the most derived first, public or private.
		static MethodInfo[] Methods(Type t, string name)
		{
			if (cache.TryGetValue((t, name), out var ms)) return ms;
			var l = new List<MethodInfo>();
			for (var b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(object); b = b.BaseType)
				foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters
						&& !l.Exists(x => x.GetParameters().Length == m.GetParameters().Length))
						l.Add(m);
			return cache[(t, name)] = l.ToArray();
		}
		internal static MethodInfo Method(Type t, string name, int argc)
		{
			var ms = Methods(t, name);
			return Array.Find(ms, m => m.GetParameters().Length == argc) ?? (ms.Length > 0 ? ms[0] : null);
		}
		internal static object Invoke(Component c, MethodInfo m, object arg)
		{
			try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			catch (ArgumentException e) { Fail(e); }
			return null;
		}
		internal static void Fail(Exception e)
		{
			lock (EngineHost.Exceptions) EngineHost.Exceptions.Add(e);
			Debug.LogException(e);
		}
		// Calls the named method on one component; an IEnumerator result runs as a coroutine.
		internal static bool Send(Component c, string name, object arg = null, bool hasArg = false)
		{
			var ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return false;
			var m = Array.Find(ms, x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms[0];
			if (m.GetParameters().Length == 1 && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return false;
			var r = Invoke(c, m, arg);
			if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			return true;
		}
		internal static void SendMessage(GameObject g, string name, object arg, bool hasArg, SendMessageOptions o)
		{
			if (!g.activeInHierarchy) return;
			bool any = false;
			foreach (var c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed && Send(mb, name, arg, hasArg)) any = true;
			if (!any && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (" + g.name + ")");
		}
		static void SendAll(string name, object arg = null, bool hasArg = false)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.awoken && !mb._destroyed && mb.go.activeInHierarchy) Send(mb, name, arg, hasArg);
		}

		// ---------- life cycle ----------
		internal static void Added(Component c)
		{
			if (c is not MonoBehaviour mb || c.go.asset) return;
			behaviours.Add(mb);
			if (!c.go.activeInHierarchy) return;
			if (deferDepth > 0) deferred.Add(mb); else Awaken(mb);
		}
		static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken || mb._destroyed) return;
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb._enabled && !mb._destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
		}
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			while (deferred.Count > 0)
			{
				var l = deferred.ToArray();
				deferred.Clear();
				foreach (var mb in l) if (mb.go.activeInHierarchy) Awaken(mb);
			}
		}
		static List<GameObject> Subtree(GameObject g, List<GameObject> into = null)
		{
			into ??= new List<GameObject>();
			into.Add(g);
			foreach (var k in g.tr.kids) Subtree(k.go, into);
			return into;
		}
		// Runs a change of active state or parent and sends the resulting Awake/OnEnable/OnDisable.
		internal static void ChangeActivity(GameObject g, Action change)
		{
			var list = Subtree(g);
			var was = list.ConvertAll(x => x.activeInHierarchy);
			change();
			for (int i = 0; i < list.Count; i++)
			{
				var x = list[i];
				if (x._destroyed || x.activeInHierarchy == was[i]) continue;
				foreach (var c in x.comps.ToArray())
				{
					if (c is not MonoBehaviour mb || mb._destroyed) continue;
					if (was[i])
					{
						if (mb.awoken && mb._enabled) Send(mb, "OnDisable");
						StopCoroutines(k => k.owner == mb);
					}
					else if (!mb.awoken) { if (deferDepth > 0) deferred.Add(mb); else Awaken(mb); }
					else if (mb._enabled) Send(mb, "OnEnable");
				}
			}
		}

		internal static void Destroy(Object o, float t)
		{
			if (o is null || o._destroyed) return;
			if (t > 0f) doomedLater.Add((o, now + t));
			else if (inFrame) { if (!doomed.Contains(o)) doomed.Add(o); }
			else DestroyNow(o);
		}
		internal static void DestroyNow(Object o)
		{
			if (o is null || o._destroyed) return;
			if (o is Transform tr) o = tr.go;
			if (o is GameObject g)
			{
				var list = Subtree(g);
				foreach (var x in list)
					if (x.activeInHierarchy)
						foreach (var c in x.comps.ToArray())
							if (c is MonoBehaviour mb && mb.awoken && mb._enabled && !mb._destroyed) Send(mb, "OnDisable");
				foreach (var x in list)
					foreach (var c in x.comps.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb._destroyed) Send(mb, "OnDestroy");
				if (g._destroyed) return;
				if (g.tr._parent is not null) Drop(g.tr._parent.kids, g.tr);
				g.tr._parent = null;
				foreach (var x in list)
				{
					x._destroyed = true;
					Drop(world, x);
					foreach (var c in x.comps) Kill(c);
				}
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb._enabled && mb.go.activeInHierarchy) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				if (c.go is not null) Drop(c.go.comps, c);
				Kill(c);
			}
			else o._destroyed = true;
		}
		// Removes by reference: a destroyed Object equals every other destroyed one, as in Unity.
		internal static void Drop<T>(List<T> l, T x) where T : class
		{
			var i = l.FindIndex(e => ReferenceEquals(e, x));
			if (i >= 0) l.RemoveAt(i);
		}
		static void Kill(Component c)
		{
			c._destroyed = true;
			if (c is not MonoBehaviour mb) return;
			Drop(behaviours, mb);
			StopCoroutines(k => k.owner == mb);
			timers.RemoveAll(t => t.owner == mb);
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator r, string name)
		{
			if (r == null) return null;
			if (mb._destroyed || mb.go == null || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = r, name = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			bool more = false;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Fail(e); }
			if (!more || c.done) { Finish(c); return; }
			var y = c.routine.Current;
			c.frame = frames; c.wait = null; c.endOfFrame = false;
			if (y is WaitForSeconds w) c.until = now + w.s - 1E-4;
			else if (y is WaitForEndOfFrame) c.endOfFrame = true;
			else if (y is IEnumerator e) c.wait = StartCoroutine(c.owner, e, null);
			else if (y is Coroutine || y is WWW) c.wait = y;
			if (y is not WaitForSeconds) c.until = 0;
		}
		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }
		internal static void StopCoroutines(Predicate<Coroutine> p)
		{
			foreach (var c in coroutines.ToArray()) if (p(c)) Finish(c);
		}
		static bool Ready(Coroutine c) => !c.done && !c.endOfFrame && frames > c.frame && now >= c.until
			&& (c.wait is not Coroutine k || k.done) && (c.wait is not WWW w || w.isDone);
		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner._destroyed || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
				if (endOfFrame ? c.endOfFrame : Ready(c)) Advance(c);
			}
		}

		// ---------- queries ----------
		internal static List<Object> Find(Type t)
		{
			var l = new List<Object>();
			foreach (var g in world.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) l.Add(g);
				foreach (var c in g.comps) if (!c._destroyed && t.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}
		internal static List<T> Live<T>() where T : Component
		{
			var l = new List<T>();
			foreach (var g in world)
				if (g.activeInHierarchy)
					foreach (var c in g.comps) if (c is T t && !c._destroyed) l.Add(t);
			return l;
		}

		// ---------- Instantiate ----------
		internal static Object Clone(Object original, Vector3? pos, Quaternion rot)
		{
			if (original is null || original._destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				var a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			deferDepth++;
			try
			{
				var root = CloneTree(src, null, map, pairs);
				root.name = src.name + "(Clone)";
				if (pos.HasValue) { root.tr.lp = pos.Value; root.tr.lr = rot; }
				foreach (var (s, d) in pairs) CopyFields(s, d, s.GetType(), map, 0);
				foreach (var (s, d) in pairs) Added(d);
				return map[original];
			}
			finally { EndDefer(); }
		}
		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(s.name) { layer = s.layer, tag = s.tag, active = s.active };
			map[s] = g; map[s.tr] = g.tr;
			g.tr.lp = s.tr.lp; g.tr.lr = s.tr.lr; g.tr.ls = s.tr.ls;
			if (parent is not null) { g.tr._parent = parent; parent.kids.Add(g.tr); }
			foreach (var c in s.comps)
			{
				if (c is Transform || c._destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g; g.comps.Add(n); map[c] = n; pairs.Add((c, n));
			}
			foreach (var k in s.tr.kids) CloneTree(k.go, g.tr, map, pairs);
			return g;
		}
		static void CopyFields(object s, object d, Type t, Dictionary<Object, Object> map, int depth)
		{
			// Copies every non-readonly field not marked NonSerialized, private ones included;
			// Unity's Instantiate copies only serialized fields, public or marked SerializeField.
			for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				if (a.Rank != 1) return a.Clone();
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) n.Add(CopyValue(e, map, depth));
				return n;
			}
			// Nested objects of Serializable classes from this assembly are copied up to six
			// levels deep, and other reference values, dictionaries among them, are shared with
			// the original; Unity copies serializable classes by value to a depth of ten.
			if (depth < 6 && t.Assembly == typeof(Engine).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && v is not Delegate)
			{
				var n = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return v;
		}

		// ---------- the frame ----------
		internal static void Step()
		{
			inFrame = true;
			frames++;
			now += Time.deltaTime;
			Input.BeginFrame();
			var due = doomedLater.FindAll(x => now >= x.at);
			doomedLater.RemoveAll(x => now >= x.at);
			foreach (var (o, _) in due) Destroy(o, 0f);
			foreach (var mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
			foreach (var t in timers.ToArray())
			{
				if (now + 1E-4 < t.at || !timers.Contains(t)) continue;
				if (t.repeat > 0f) t.at += t.repeat; else timers.Remove(t);
				if (!t.owner._destroyed) Send(t.owner, t.name);
			}
			StepCoroutines(false);
			Physics.Triggers(touching);
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
			GUI.inGui = true;
			// OnGUI is sent once per frame here; Unity sends it once per GUI event, often several
			// times a frame.
			foreach (var mb in behaviours.ToArray())
				if (mb.isActiveAndEnabled) Send(mb, "OnGUI");
			GUI.inGui = false;
			StepCoroutines(true);
			EndOfFrame();
			inFrame = false;
			Input.EndFrame();
		}
		internal static void EndOfFrame()
		{
			while (doomed.Count > 0 || pendingScene != null)
			{
				while (doomed.Count > 0) { var o = doomed[0]; doomed.RemoveAt(0); DestroyNow(o); }
				if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
			}
		}
		internal static void LoadScene(string name)
		{
			if (inFrame) { pendingScene = name; return; }
			inFrame = true;
			try { LoadNow(name); EndOfFrame(); }
			finally { inFrame = false; }
		}
		static void LoadNow(string name)
		{
			int index = EngineHost.scenes.FindIndex(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
			if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
			foreach (var g in world.ToArray())
				if (g.tr._parent is null && !g.keep) DestroyNow(g);
			doomed.RemoveAll(o => o._destroyed);
			Application.loadedLevel = index;
			Application.loadedLevelName = EngineHost.scenes[index].name;
			levelStart = now;
			deferDepth++;
			try { EngineHost.scenes[index].build(); }
			finally { EndDefer(); }
			SendAll("OnLevelWasLoaded", index, true);
		}
		internal static void Reset()
		{
			inFrame = true;
			foreach (var g in world.ToArray()) if (g.tr._parent is null) DestroyNow(g);
			inFrame = false;
			world.Clear(); behaviours.Clear(); coroutines.Clear(); timers.Clear(); deferred.Clear();
			doomed.Clear(); doomedLater.Clear(); touching.Clear();
			pendingScene = null; frames = 0; now = levelStart = 0; deferDepth = makingAsset = 0;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
		}
		internal static void Pause(bool p) => SendAll("OnApplicationPause", p, true);
		internal static void Quit() => SendAll("OnApplicationQuit");
	}
}
