// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, styles, skins, Event). Nothing is drawn;
// controls answer from the input the host puts in GUIInput and from the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	// What the host's input gives the GUI controls.
	public static class GUIInput
	{
		// A Button or SelectionGrid item whose text (a texture's name) equals this is pressed.
		public static string click;
		// When not null, the typedField-th TextField of the pass (from 0) returns this.
		public static string typed;
		public static int typedField;
		// The Toggle with this label flips.
		public static string toggleLabel;

		static int fields;

		// The loop calls this before each OnGUI pass.
		internal static void BeginPass() { fields = 0; }

		internal static bool Clicked(string text) => text != null && text == click;

		// A left press this frame inside r (GUI coordinates are top-down).
		internal static bool Pressed(Rect r) =>
			Input.GetMouseButtonDown(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));

		internal static string Field(string text) => fields++ == typedField && typed != null ? typed : text;
	}

	public static class GUI
	{
		static GUISkin s;

		public static GUISkin skin { get => s ??= new GUISkin(); set => s = value; }
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }

		public static bool Button(Rect r, string text) => GUIInput.Clicked(text) || GUIInput.Pressed(r);
		public static bool Button(Rect r, string text, GUIStyle style) => Button(r, text);
		public static bool Button(Rect r, Texture image, GUIStyle style) => Button(r, image?.name);

		public static void Label(Rect r, string text) { }
		public static void Label(Rect r, string text, GUIStyle style) { }
		public static void Label(Rect r, Texture image, GUIStyle style) { }

		public static string TextField(Rect r, string text) => GUIInput.Field(text);

		public static void DrawTexture(Rect r, Texture image) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { }
	}

	public sealed class GUILayoutOption { }

	public static class GUILayout
	{
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		// The position comes back clamped to the content; with no layout here only its lower bound, 0, is known.
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] options) => new Vector2(System.Math.Max(pos.x, 0), System.Math.Max(pos.y, 0));
		public static Vector2 BeginScrollView(Vector2 pos, GUIStyle style, params GUILayoutOption[] options) => BeginScrollView(pos);
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Box(Texture image, params GUILayoutOption[] options) { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { }

		// No layout rects here, so only GUIInput.click presses these.
		public static bool Button(string text, params GUILayoutOption[] options) => GUIInput.Clicked(text);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUIInput.Clicked(text);
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) => GUIInput.Clicked(image?.name);

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => GUIInput.Field(text);
		public static bool Toggle(bool value, string label, params GUILayoutOption[] options) =>
			label != null && label == GUIInput.toggleLabel ? !value : value;

		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			for (int i = 0; i < contents.Length; i++)
				if (GUIInput.Clicked(contents[i].text))
					return i;
			return selected;
		}

		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
		public static GUILayoutOption MaxHeight(float height) => new GUILayoutOption();
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
	}

	public static class GUILayoutUtility
	{
		public static Rect GetLastRect() => new Rect();
	}

	public class GUIStyle
	{
		public RectOffset margin { get; } = new RectOffset();
		public RectOffset padding { get; } = new RectOffset();

		// One line of text, whatever the content.
		public float CalcHeight(GUIContent content, float width) => 20f;

		// A style named in a call is looked up in the current skin.
		public static implicit operator GUIStyle(string name) => GUI.skin.FindStyle(name);
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle button { get; } = new GUIStyle();
		public GUIStyle label { get; } = new GUIStyle();
		public GUIStyle scrollView { get; } = new GUIStyle();
		public GUIStyle toggle { get; } = new GUIStyle();

		// Every name has a style; a new name gets a plain one.
		public GUIStyle FindStyle(string name)
		{
			if (!styles.TryGetValue(name, out GUIStyle st))
				styles[name] = st = new GUIStyle();
			return st;
		}
	}

	public class GUIContent
	{
		public string text { get; }

		public GUIContent(string text) { this.text = text; }
	}

	public static class GUIUtility
	{
		static int lastId;

		public static int hotControl => 0;
		public static int GetControlID(FocusType focus) => ++lastId;
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}

	public enum FocusType { Passive }

	public enum ScaleMode { ScaleToFit }

	// The lower-case names are Unity's older spellings of the same values.
	public enum EventType
	{
		MouseDown, MouseUp, MouseDrag, Repaint, Used,
		mouseDown = MouseDown, mouseUp = MouseUp, mouseDrag = MouseDrag
	}

	// One shared event; the host sets its type (Repaint unless set) and delta.
	public class Event
	{
		public static Event current { get; } = new Event();

		public EventType type { get; set; } = EventType.Repaint;
		public Vector2 delta { get; set; }

		public void Use() { type = EventType.Used; }
	}
}
