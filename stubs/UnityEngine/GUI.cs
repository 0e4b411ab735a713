// Stand-in for the Unity engine: the immediate-mode GUI; a button is "pressed" by EngineHost.PressGuiButton.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; } }
	}
	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle();
	}
	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		internal static bool inGui;
		internal static readonly List<string> pressed = new List<string>(), pressedNext = new List<string>();
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		/// <summary>
		/// Buttons ignore the mouse and the rectangle here. A call returns true only while inGui is
		/// set, for a label queued by EngineHost.PressGuiButton, and each queued press is used up
		/// by the first matching call. Unity reacts to clicks inside the rectangle instead.
		/// </summary>
		internal static bool Pressed(string label) => inGui && enabled && label != null && pressed.Remove(label);
		public static bool Button(Rect r, string text) => Pressed(text);
		public static bool Button(Rect r, string text, GUIStyle style) => Pressed(text);
		public static bool Button(Rect r, GUIContent c) => Pressed(c?.text);
		/// <summary>
		/// An image button never reports a press in this stub, while in Unity it can be clicked.
		/// </summary>
		public static bool Button(Rect r, Texture image) => false;
		public static void Label(Rect r, string text) { }
		public static void Label(Rect r, string text, GUIStyle style) { }
		public static void Box(Rect r, string text) { }
		public static void Box(Rect r, string text, GUIStyle style) { }
		/// <summary>
		/// No typing reaches the field, so the text comes back unchanged, while Unity returns the
		/// edited text.
		/// </summary>
		public static string TextField(Rect r, string text) => text;
		public static bool Toggle(Rect r, bool value, string text) => Pressed(text) ? !value : value;
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] o) => GUI.Pressed(text);
		public static void Label(string text, params GUILayoutOption[] o) { }
		public static void Box(string text, params GUILayoutOption[] o) { }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float w) => new GUILayoutOption();
		public static GUILayoutOption Height(float h) => new GUILayoutOption();
	}
}
