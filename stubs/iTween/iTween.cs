// Stand-in for the iTween tweening plug-in: each tween is an "iTween" component on the tweened object that moves,
// rotates, scales or fades it over game time in its Update and, when done, sends "oncomplete" to "oncompletetarget".
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// This stub has far fewer ease and loop types than iTween, which also has, for example, a
	/// plain "loop" type.
	/// </summary>
	public enum EaseType { linear, easeInSine, easeOutSine, easeOutExpo, easeInCubic, elastic }
	public enum LoopType { none, pingPong }

	string _type;
	Hashtable _args;
	float _time, _elapsed, _lookTime;
	EaseType _ease;
	bool _pingPong, _local, _stopped;
	Vector3 _from, _to;
	Quaternion _fromRot, _toRot;
	Renderer[] _renderers;
	Color[] _fromColors;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd trailing argument is silently dropped here, whereas iTween logs an error and
		// returns null when the count is odd.
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "MoveTo"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "RotateTo"); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, "LookTo"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "ScaleTo"); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "ScaleBy"); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "ColorTo"); }

	public static void Stop(GameObject target)
	{
		Stop(target, "");
	}

	/// <summary>Stops the tweens whose kind starts with type ("ScaleBy", "Scale", "move" ...).</summary>
	public static void Stop(GameObject target, string type)
	{
		if (target == null)
			return;
		foreach (iTween tw in target.GetComponents<iTween>())
			if (!tw._stopped && tw._type.StartsWith(type, StringComparison.OrdinalIgnoreCase))
				tw.Kill();
	}

	/// <summary>
	/// A new tween replaces the object's running tweens of the same property. A tween with time 0 is applied at once.
	/// </summary>
	static void Launch(GameObject target, Hashtable args, string type)
	{
		if (target == null)
			return;
		string group = Group(type);
		foreach (iTween old in target.GetComponents<iTween>())
			if (!old._stopped && Group(old._type) == group)
				old.Kill();
		iTween tw = target.AddComponent<iTween>();
		tw._type = type;
		tw._args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		tw.Begin();
		if (tw._time <= 0f)
		{
			tw.Apply(1f);
			tw.Complete();
		}
	}

	static string Group(string type)
	{
		return type.StartsWith("Look") ? "Rotate" : type.Substring(0, type.Length - 2);
	}

	void Begin()
	{
		// Only the keys read below take effect in this stub: "delay", "speed", "onstart" and
		// "onupdate" are ignored. iTween itself waits for a delay, derives the time from a speed
		// and calls those callbacks.
		_time = Float("time", 1f);
		_lookTime = Float("looktime", _time);
		_local = _args["islocal"] is bool && (bool)_args["islocal"];
		_ease = Parse(_args["easetype"], EaseType.easeOutExpo);
		_pingPong = Parse(_args["looptype"], LoopType.none) == LoopType.pingPong;
		Transform t = transform;
		_fromRot = t.rotation;
		switch (_type)
		{
			case "MoveTo":
				_from = _local ? t.localPosition : t.position;
				_to = Axes(_args["position"] is Transform ? ((Transform)_args["position"]).position : Vec("position", _from));
				break;
			case "RotateTo":
				_from = _local ? t.localEulerAngles : t.eulerAngles;
				_to = Axes(Vec("rotation", _from));
				_to = _from + new Vector3(Mathf.DeltaAngle(_from.x, _to.x), Mathf.DeltaAngle(_from.y, _to.y), Mathf.DeltaAngle(_from.z, _to.z));
				break;
			case "LookTo":
				_toRot = LookRotation(_fromRot);
				break;
			case "ScaleTo":
				_from = t.localScale;
				_to = Axes(Vec("scale", _from));
				break;
			case "ScaleBy":
				_from = t.localScale;
				_to = Vector3.Scale(_from, new Vector3(Float("x", 1f), Float("y", 1f), Float("z", 1f)));
				if (_args["amount"] is Vector3)
					_to = Vector3.Scale(_from, (Vector3)_args["amount"]);
				break;
			case "ColorTo":
				bool children = !(_args["includechildren"] is bool) || (bool)_args["includechildren"];
				Renderer own = GetComponent<Renderer>();
				_renderers = children ? GetComponentsInChildren<Renderer>(true) : own != null ? new[] { own } : new Renderer[0];
				_fromColors = Array.ConvertAll(_renderers, r => r.material.color);
				break;
		}
	}

	void Update()
	{
		if (_stopped)
			return;
		_elapsed += Time.deltaTime;
		float p = _elapsed / _time;
		if (_pingPong)
		{
			p %= 2f;
			Apply(p <= 1f ? p : 2f - p);
			return;
		}
		Apply(Mathf.Min(p, 1f));
		if (p >= 1f)
			Complete();
	}

	void Apply(float p)
	{
		float e = Ease(p);
		Transform t = transform;
		switch (_type)
		{
			case "MoveTo":
				if (_local)
					t.localPosition = Lerp(_from, _to, e);
				else
					t.position = Lerp(_from, _to, e);
				if (_args["looktarget"] != null)
					t.rotation = Quaternion.Slerp(_fromRot, LookRotation(t.rotation), _lookTime > 0f ? _elapsed / _lookTime : 1f);
				break;
			case "RotateTo":
				if (_local)
					t.localEulerAngles = Lerp(_from, _to, e);
				else
					t.eulerAngles = Lerp(_from, _to, e);
				break;
			case "LookTo":
				t.rotation = Quaternion.Slerp(_fromRot, _toRot, e);
				break;
			case "ScaleTo":
			case "ScaleBy":
				t.localScale = Lerp(_from, _to, e);
				break;
			case "ColorTo":
				for (int i = 0; i < _renderers.Length; i++)
				{
					if (_renderers[i] == null)
						continue;
					Color c = _fromColors[i];
					// Only the alpha moves here, toward "a"; "color", "r", "g" and "b" are
					// ignored. iTween's ColorTo tweens every channel.
					c.a += (Float("a", c.a) - c.a) * e;
					_renderers[i].material.color = c;
				}
				break;
		}
	}

	void Complete()
	{
		object target = _args["oncompletetarget"] ?? gameObject;
		Kill();
		string method = _args["oncomplete"] as string;
		if (method == null || !(target is GameObject) || (GameObject)target == null)
			return;
		object param = _args["oncompleteparams"];
		if (param != null)
			((GameObject)target).SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else
			((GameObject)target).SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	void Kill()
	{
		_stopped = true;
		Destroy(this);
	}

	/// <summary>The rotation facing "looktarget" (a Transform or a point) from here; current when there is none.</summary>
	Quaternion LookRotation(Quaternion current)
	{
		object lt = _args["looktarget"];
		if (lt is Transform && (Transform)lt == null)
			return current;
		Vector3 dir = (lt is Transform ? ((Transform)lt).position : lt is Vector3 ? (Vector3)lt : transform.position) - transform.position;
		return dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir) : current;
	}

	Vector3 Axes(Vector3 v)
	{
		return new Vector3(Float("x", v.x), Float("y", v.y), Float("z", v.z));
	}

	Vector3 Vec(string key, Vector3 fallback)
	{
		return _args[key] is Vector3 ? (Vector3)_args[key] : fallback;
	}

	float Float(string key, float fallback)
	{
		object v = _args[key];
		return v == null ? fallback : Convert.ToSingle(v, CultureInfo.InvariantCulture);
	}

	static T Parse<T>(object v, T fallback) where T : struct
	{
		T r;
		return v is T ? (T)v : v != null && Enum.TryParse(v.ToString(), true, out r) ? r : fallback;
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return a + (b - a) * t;
	}

	float Ease(float t)
	{
		switch (_ease)
		{
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.elastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
			default: return t;
		}
	}
}
