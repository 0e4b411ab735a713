// Stand-in for the Unity engine: Object, GameObject, Component and the Transform tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		[NonSerialized] internal bool _destroyed;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);

		internal static bool Dead(Object o) => o is null || o._destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && _destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object o) => Engine.Destroy(o, 0f);
		public static void Destroy(Object o, float t) => Engine.Destroy(o, t);
		public static void DestroyImmediate(Object o) => Engine.DestroyNow(o);
		/// <summary>
		/// The allowDestroyingAssets flag is ignored here, so an asset is handled like any other
		/// object, whereas Unity refuses to destroy assets unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowDestroyingAssets) => Engine.DestroyNow(o);
		public static void DontDestroyOnLoad(Object o)
		{
			var g = o as GameObject ?? (o as Component)?.gameObject;
			// For an object below the root, this stub marks its whole root hierarchy to be kept,
			// unlike Unity, where DontDestroyOnLoad only works on root GameObjects and components
			// on them.
			if (g is not null) g.transform.root.gameObject.keep = true;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Engine.Clone(original, position, rotation);
		public static Object[] FindObjectsOfType(Type t) => Engine.Find(t).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find(typeof(T)).ConvertAll(o => (T)o).ToArray();
		public static Object FindObjectOfType(Type t) { var l = Engine.Find(t); return l.Count > 0 ? l[0] : null; }
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		internal virtual Object CloneAsset() => (Object)MemberwiseClone();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal readonly Transform tr;
		internal bool active = true, asset, keep;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			asset = Engine.makingAsset > 0;
			tr = new Transform { go = this };
			comps.Add(tr);
			if (!asset) Engine.world.Add(this);
			foreach (var t in components) AddComponent(t);
		}
		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		internal bool ActiveChain => active && (tr._parent is null || tr._parent.go.ActiveChain);
		public bool activeInHierarchy => !asset && !_destroyed && ActiveChain;
		public void SetActive(bool value)
		{
			if (active != value) Engine.ChangeActivity(this, () => active = value);
		}
		public bool CompareTag(string t) => tag == t;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			Engine.Added(c);
			return c;
		}
		public T GetComponent<T>()
		{
			foreach (var c in comps) if (!c._destroyed && c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in comps) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => Collect<T>(false, true, false).ToArray();
		public Component[] GetComponents(Type type) => Collect<Component>(false, true, false).FindAll(type.IsInstanceOfType).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var l = Collect<T>(true, includeInactive, true);
			return l.Count > 0 ? l[0] : default;
		}
		public T[] GetComponentsInChildren<T>() => Collect<T>(true, false, false).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(true, includeInactive, false).ToArray();
		public T GetComponentInParent<T>()
		{
			for (var t = tr; t is not null; t = t._parent) { var c = t.go.GetComponent<T>(); if (c != null && t.go.ActiveChain) return c; }
			return default;
		}

		internal List<T> Collect<T>(bool deep, bool inactive, bool first, List<T> into = null)
		{
			into ??= new List<T>();
			if (inactive || ActiveChain)
				foreach (var c in comps)
					if (!c._destroyed && c is T t) { into.Add(t); if (first) return into; }
			if (deep)
				foreach (var k in tr.kids.ToArray())
				{
					k.go.Collect(true, inactive, first, into);
					if (first && into.Count > 0) break;
				}
			return into;
		}

		public void SendMessage(string method) => Engine.SendMessage(this, method, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => Engine.SendMessage(this, method, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions o) => Engine.SendMessage(this, method, null, false, o);
		public void SendMessage(string method, object value, SendMessageOptions o) => Engine.SendMessage(this, method, value, true, o);
		public void BroadcastMessage(string method) => BroadcastMessage(method, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string method, object value) => BroadcastMessage(method, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string method, object value, SendMessageOptions o)
		{
			// The options argument is ignored: every receiver is sent DontRequireReceiver, so a
			// broadcast that no object answers stays silent here, unlike Unity, which reports the
			// missing receiver when RequireReceiver is passed.
			foreach (var g in Collect<Transform>(true, false, false)) Engine.SendMessage(g.go, method, value, value != null, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			foreach (var g in Engine.world.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				var p = g.tr.Path();
				if (name.StartsWith("/") ? p == name : g.name == name || name.Contains('/') && p.EndsWith("/" + name)) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// A tag that is not defined just finds nothing here (null, or an empty array for
		/// FindGameObjectsWithTag), unlike Unity, which throws a UnityException for an undefined
		/// tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.world.Find(g => g.activeInHierarchy && g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.world.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go?.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type t) => go.GetComponents(t);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string method) => go.SendMessage(method);
		public void SendMessage(string method, object value) => go.SendMessage(method, value);
		public void SendMessage(string method, SendMessageOptions o) => go.SendMessage(method, o);
		public void SendMessage(string method, object value, SendMessageOptions o) => go.SendMessage(method, value, o);
		public void BroadcastMessage(string method) => go.BroadcastMessage(method);
		public void BroadcastMessage(string method, object value) => go.BroadcastMessage(method, value);
		public void BroadcastMessage(string method, object value, SendMessageOptions o) => go.BroadcastMessage(method, value, o);
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> kids = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => _parent is null ? lp : _parent.TransformPoint(lp);
			set => lp = _parent is null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent is null ? lr : _parent.rotation * lr;
			set => lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent is null ? ls : Vector3.Scale(_parent.lossyScale, ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p is not null && p._destroyed) p = null;
			if (ReferenceEquals(p, _parent)) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			Engine.ChangeActivity(go, () =>
			{
				if (_parent is not null) Engine.Drop(_parent.kids, this);
				_parent = p;
				p?.kids.Add(this);
			});
			if (!worldPositionStays) return;
			position = wp; rotation = wr;
			var ps = p is null ? Vector3.one : p.lossyScale;
			ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
		}
		public Transform root { get { var t = this; while (t._parent is not null) t = t._parent; return t; } }
		public int childCount => kids.Count;
		public Transform GetChild(int i) => kids[i];
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.kids.Find(k => k.name == part);
				if (t is null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);
		public bool IsChildOf(Transform p) { for (var t = this; t is not null; t = t._parent) if (ReferenceEquals(t, p)) return true; return false; }
		public void DetachChildren() { foreach (var k in kids.ToArray()) k.parent = null; }
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
		internal string Path() => _parent is null ? "/" + name : _parent.Path() + "/" + name;

		static float Div(float a, float b) => b == 0f ? 0f : a / b;
		public Vector3 TransformPoint(Vector3 p)
		{
			var r = lp + lr * Vector3.Scale(ls, p);
			return _parent is null ? r : _parent.TransformPoint(r);
		}
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent is not null) p = _parent.InverseTransformPoint(p);
			var q = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public void Rotate(Vector3 euler, Space space = Space.Self)
		{
			var q = Quaternion.Euler(euler);
			if (space == Space.Self) lr = lr * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space space = Space.Self) => Rotate(new Vector3(x, y, z), space);
		public void Rotate(Vector3 axis, float angle, Space space = Space.Self)
		{
			if (space == Space.Self) lr = lr * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
		public void LookAt(Vector3 p, Vector3 worldUp)
		{
			var d = p - position;
			if (d.sqrMagnitude > 1E-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? TransformDirection(v) : v;
		public void Translate(float x, float y, float z, Space space = Space.Self) => Translate(new Vector3(x, y, z), space);
		public void Translate(Vector3 v, Transform relativeTo) => position += relativeTo is null ? v : relativeTo.TransformDirection(v);
	}
}
