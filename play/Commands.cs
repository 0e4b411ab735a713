// The start's typed commands: each one a line, answered on standard output.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// The invariant culture makes "0.5" read as a half whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Returns false only for "quit"; blank lines, "#" comments and unknown commands return true. A
	/// missing or malformed argument throws, and Program's read loop prints the exception's
	/// message.
	/// </summary>
	public static bool Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return true;
		// rest keeps the inner spaces of everything after the command word, so the names given to
		// tap, key, gui and alert may contain spaces.
		string rest = line.Substring(w[0].Length).Trim();
		switch (w[0]) {
		case "wait": EngineHost.Run(F(w[1])); break;
		case "tap": Touch(rest, 0); break;
		// Every word between the command and the last one forms the name: "hold Sell Btn 2"
		// touches "Sell Btn" for 2 seconds.
		case "hold": Touch(string.Join(" ", w.Skip(1).Take(w.Length - 2)), F(w[w.Length - 1])); break;
		case "swipe": Drag(new[] { new Vector2(F(w[1]), F(w[2])) }, new[] { new Vector2(F(w[3]), F(w[4])) }); break;
		case "pinch":
			// Each finger starts 100 pixels from the screen centre and moves out by half the
			// argument: "pinch 60" on an 800-wide screen drags x 300 and 500 to 270 and 530. A
			// negative value brings the fingers together.
			float d = F(w[1]) / 2, cx = Screen.width / 2f, cy = Screen.height / 2f, gap = 100;
			Drag(new[] { new Vector2(cx - gap, cy), new Vector2(cx + gap, cy) }, new[] { new Vector2(cx - gap - d, cy), new Vector2(cx + gap + d, cy) });
			break;
		case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); EngineHost.Step(); break;
		case "gui": EngineHost.PressGuiButton(rest); EngineHost.Step(); break;
		case "alert":
			if (!Prime31.EtceteraAndroid.AnswerAlert(rest))
				Console.WriteLine("no alert with " + rest);
			EngineHost.Step();
			break;
		case "message":
			EngineHost.Step();
			Muneris.Messaging.Messages.Deliver(w[1], (w[2], int.Parse(w[3]), Enum.Parse<Muneris.Virtualitem.VirtualItemType>(w[4], true)));
			EngineHost.Step();
			break;
		case "show": Show(); break;
		case "pause": EngineHost.Pause(true); break;
		case "resume": EngineHost.Pause(false); EngineHost.Step(); break;
		case "quit": return false;
		default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	static string PathOf(Transform t)
	{
		// Names are joined from the root down, e.g. "UI/GameView/Top/Coins".
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static void Show()
	{
		Console.WriteLine("--- screen (frame " + EngineHost.FrameCount + ") ---");
		// The ordinal sort by path keeps the listing order stable between runs. Line breaks become
		// " / " so that each text stays on one line.
		foreach (TextMesh tm in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().OrderBy(t => PathOf(t.transform), StringComparer.Ordinal)) {
			if (tm.gameObject.activeInHierarchy && !string.IsNullOrEmpty(tm.text))
				Console.WriteLine(PathOf(tm.transform) + ": " + tm.text.Replace("\n", " / "));
		}
		foreach (GameDialogPanel p in UnityEngine.Object.FindObjectsOfType(typeof(GameDialogPanel)).Cast<GameDialogPanel>()) {
			if ((p.contentContainer != null ? p.contentContainer : p.gameObject).activeInHierarchy)
				Console.WriteLine("dialog open: " + p.name);
		}
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(a => a.isPlaying))
			Console.WriteLine("audio: " + PathOf(a.transform) + " " + a.clip.name);
		foreach (EnviromentMovingObjSystem m in UnityEngine.Object.FindObjectsOfType(typeof(EnviromentMovingObjSystem)).Cast<EnviromentMovingObjSystem>())
			foreach (Transform t in m.transform)
				if (t.gameObject.activeInHierarchy && t.GetComponent<EnviromentMovingObjController>() != null)
					Console.WriteLine("moving: " + PathOf(t) + " at " + t.position);
		foreach (GameObject place in EnviromentSystem.GrowPlaceDatas.Values.Where(g => g != null))
			foreach (Transform t in place.transform)
				Console.WriteLine("building: " + t.name + " at " + place.name);
		if (Prime31.EtceteraAndroid.CurrentAlert != null)
			Console.WriteLine("alert: " + Prime31.EtceteraAndroid.CurrentAlert);
	}

	public static Camera CameraFor(GameObject go)
	{
		// Returns the highest-depth enabled camera whose culling mask holds the object's layer, or
		// null. In the store scene a layer 5 button is seen only by the UI camera, since its mask
		// is 1 << 5 and the facility camera's mask leaves that layer out.
		return UnityEngine.Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
			.Where(c => c.enabled && c.gameObject.activeInHierarchy && (c.cullingMask & (1 << go.layer)) != 0)
			.OrderByDescending(c => c.depth).FirstOrDefault();
	}

	static void Touch(string name, float seconds)
	{
		Collider target = UnityEngine.Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
			.FirstOrDefault(c => c.name == name && c.enabled && c.gameObject.activeInHierarchy && CameraFor(c.gameObject) != null);
		if (target == null) {
			Console.WriteLine("nothing to tap: " + name);
			return;
		}
		// Near the top of its box (over any lower neighbour standing in front of it), inside it when a press
		// scales a button to 0.9.
		Vector3 p = CameraFor(target.gameObject).WorldToScreenPoint(target.bounds.center + Vector3.up * target.bounds.extents.y * 0.8f);
		Vector2 at = new Vector2(p.x, p.y);
		Finger(at, at, TouchPhase.Began);
		// Each second held gives thirty frames: "hold X 2" gives a Began frame, 59 Stationary
		// frames and an Ended frame. A tap gives only Began and Ended.
		for (int i = 1; i < Math.Max(1, (int)(seconds * 30)); i++)
			Finger(at, at, TouchPhase.Stationary);
		Finger(at, at, TouchPhase.Ended);
		EngineHost.Step();
	}

	static void Finger(Vector2 at, Vector2 last, TouchPhase phase)
	{
		EngineHost.SetTouches(new UnityEngine.Touch { fingerId = 0, position = at, deltaPosition = at - last, phase = phase, tapCount = 1 });
		// The mouse mirrors the finger, with its button down on every phase but Ended.
		EngineHost.SetMouse(new Vector3(at.x, at.y, 0), phase != TouchPhase.Ended);
		EngineHost.Step();
	}

	static void Drag(Vector2[] from, Vector2[] to)
	{
		const int steps = 10;
		// The drag takes twelve frames. Step 0 is Began at the start, steps 1 to 10 each move a
		// tenth of the way, and step 11 is Ended at the end with the same delta as the last move.
		for (int s = 0; s <= steps + 1; s++) {
			UnityEngine.Touch[] touches = new UnityEngine.Touch[from.Length];
			for (int f = 0; f < from.Length; f++) {
				Vector2 at = Vector2.Lerp(from[f], to[f], Math.Min(s, steps) / (float)steps);
				Vector2 last = Vector2.Lerp(from[f], to[f], Math.Max(0, Math.Min(s, steps) - 1) / (float)steps);
				TouchPhase phase = s == 0 ? TouchPhase.Began : s > steps ? TouchPhase.Ended : TouchPhase.Moved;
				touches[f] = new UnityEngine.Touch { fingerId = f, position = at, deltaPosition = at - last, phase = phase, tapCount = 1 };
			}
			EngineHost.SetTouches(touches);
			// Only single-finger drags drive the mouse, and its button is released on the Ended
			// frame.
			if (from.Length == 1)
				EngineHost.SetMouse(new Vector3(touches[0].position.x, touches[0].position.y, 0), s <= steps);
			EngineHost.Step();
		}
	}
}
