// Stand-in for the game engine's immediate-mode GUI. It draws nothing: each control of a repaint
// is recorded in World.Screen, and the pending input event is checked against the controls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Controls are shifted by the stacked window and scroll areas and clipped to them, then
	/// recorded during repaint. A button reports a click only when both the press and the release
	/// fall inside it. A focused text field takes World.typed once. GUILayout keeps its own stack
	/// of groups, which hand out rectangles in the order controls are drawn.
	/// </summary>
	public enum EventType { MouseDown, MouseUp, Repaint, Used }

	public class Event
	{
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp; } }
		public void Use() { type = EventType.Used; }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();
		public float fixedWidth, fixedHeight;
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin
	{
		public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
		public GUIStyle horizontalScrollbar = new GUIStyle(), horizontalScrollbarThumb = new GUIStyle();
	}

	public static class GUI
	{
		/// <summary>
		/// Setting these colours changes nothing that is recorded, whereas Unity tints the controls
		/// drawn after them.
		/// </summary>
		public static Color color, contentColor;
		public static GUISkin skin { get { return World.Current.skin; } set { World.Current.skin = value ?? new GUISkin(); } }
		public delegate void WindowFunction(int id);

		/// <summary>Offset and clip of the window or scroll view being drawn in.</summary>
		internal class Area
		{
			public float x, y;
			public Rect? clip;
		}

		internal static readonly Stack<Area> areas = new Stack<Area>();

		/// <summary>Records a control; gives its visible part on the screen, or null when nothing of it shows.</summary>
		internal static Rect? Place(string kind, Rect r, string text)
		{
			Area area = areas.Count > 0 ? areas.Peek() : new Area();
			Rect abs = new Rect(r.x + area.x, r.y + area.y, r.width, r.height);
			if (area.clip != null)
			{
				Rect c = area.clip.Value;
				float x1 = Math.Max(abs.x, c.x), y1 = Math.Max(abs.y, c.y);
				float x2 = Math.Min(abs.x + abs.width, c.x + c.width), y2 = Math.Min(abs.y + abs.height, c.y + c.height);
				if (x2 <= x1 || y2 <= y1) { return null; }
				abs = new Rect(x1, y1, x2 - x1, y2 - y1);
			}
			if (Event.current.type == EventType.Repaint)
			{
				World.Current.drawing.Add(new Drawn { kind = kind, rect = abs, text = text ?? string.Empty });
			}
			return abs;
		}

		internal static bool Press(Rect? visible)
		{
			Event e = Event.current;
			World w = World.Current;
			if (visible == null || !visible.Value.Contains(e.mousePosition)) { return false; }
			if (e.type == EventType.MouseDown)
			{
				w.pressedAt = e.mousePosition;
				e.Use();
			}
			else if (e.type == EventType.MouseUp && w.pressedAt != null && visible.Value.Contains(w.pressedAt.Value))
			{
				w.pressedAt = null;
				e.Use();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Every GUI control here ignores its style argument, whereas Unity draws the control with
		/// that style.
		/// </summary>
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Press(Place("Button", position, image == null ? null : image.name)); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Press(Place("Button", position, text)); }
		public static void Box(Rect position, string text, GUIStyle style) { Place("Box", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Place("Label", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Place("Texture", position, image == null ? null : image.name); }

		public static string TextField(Rect position, string text, GUIStyle style) { return Field(position, text, int.MaxValue, false); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Field(position, text, maxLength, false); }
		/// <summary>
		/// maskChar is ignored here: the recorded text always masks with '*', whereas Unity shows
		/// the given mask character.
		/// </summary>
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return Field(position, password, maxLength, true); }

		static string Field(Rect position, string text, int maxLength, bool password)
		{
			World w = World.Current;
			Event e = Event.current;
			Rect? visible = Place(password ? "PasswordField" : "TextField", position, null);
			if (visible != null && e.type == EventType.MouseDown && visible.Value.Contains(e.mousePosition))
			{
				w.focus = visible;
				e.Use();
			}
			if (visible != null && w.focus.Equals(visible) && w.typed != null)
			{
				text = w.typed.Length > maxLength ? w.typed.Substring(0, maxLength) : w.typed;
				w.typed = null;
			}
			if (visible != null && e.type == EventType.Repaint)
			{
				w.drawing[w.drawing.Count - 1].text = password ? new string('*', text.Length) : text;
			}
			return text;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, text, null); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Place("Window", clientRect, text);
			areas.Push(new Area { x = clientRect.x, y = clientRect.y, clip = clientRect });
			GUILayout.Begin(id, clientRect.width, clientRect.height);
			try { func(id); }
			finally { GUILayout.End(); areas.Pop(); }
			return clientRect;
		}
	}

	public class GUILayoutOption
	{
		internal float? width, height;
	}

	/// <summary>Places controls in order: down a column, or along a row in a horizontal group.</summary>
	public static class GUILayout
	{
		class Group
		{
			public bool horizontal;
			public float x, y, startX, startY, width, extent;
			public Rect view;
			public string scrollKey;
		}

		static readonly Stack<Group> groups = new Stack<Group>();
		static readonly Dictionary<string, Vector2> contentSizes = new Dictionary<string, Vector2>();
		static int windowId, scrollIndex;
		static float windowHeight;
		const float Gap = 2;

		internal static void Begin(int id, float width, float height)
		{
			windowId = id;
			scrollIndex = 0;
			windowHeight = height;
			groups.Push(new Group { width = width });
		}

		internal static void End() { groups.Clear(); }

		static Rect Next(float width, float height)
		{
			Group g = groups.Peek();
			Rect r;
			if (g.horizontal)
			{
				r = new Rect(g.x, g.y, width, height);
				g.x += width + Gap;
				g.extent = Math.Max(g.extent, height);
			}
			else
			{
				r = new Rect(g.x, g.y, width, height);
				g.y += height + Gap;
				g.extent = Math.Max(g.extent, width);
			}
			return r;
		}

		static Rect Sized(string text, GUIStyle style, GUILayoutOption[] options)
		{
			Group g = groups.Peek();
			float size = style != null && style.fontSize > 0 ? style.fontSize : 14;
			string[] lines = (text ?? string.Empty).Split('\n');
			float width = g.horizontal ? lines.Max(l => l.Length) * size * 0.55f : g.width - (g.x - g.startX);
			float height = lines.Length * size * 1.2f;
			foreach (GUILayoutOption o in options)
			{
				if (o.width != null) { width = o.width.Value; }
				if (o.height != null) { height = o.height.Value; }
			}
			return Next(width, height);
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }

		public static void Label(string text, params GUILayoutOption[] options) { Label(text, null, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Place("Label", Sized(text, style, options), text); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			string name = image == null ? null : image.name;
			return GUI.Press(GUI.Place("Button", Sized(name, style, options), name));
		}

		public static void Space(float pixels)
		{
			Group g = groups.Peek();
			if (g.horizontal) { g.x += pixels; } else { g.y += pixels; }
		}

		/// <summary>
		/// FlexibleSpace takes no room in this stub, whereas Unity gives it the group's leftover
		/// space.
		/// </summary>
		public static void FlexibleSpace() { }

		static void Open(bool horizontal)
		{
			Group parent = groups.Peek();
			float width = parent.width - (parent.x - parent.startX);
			groups.Push(new Group { horizontal = horizontal, x = parent.x, y = parent.y, startX = parent.x, startY = parent.y, width = width });
		}

		static void Close()
		{
			Group g = groups.Pop();
			Group parent = groups.Peek();
			float used = g.horizontal ? g.extent : g.y - g.startY;
			float across = g.horizontal ? g.x - g.startX : g.extent;
			Next(parent.horizontal || g.horizontal ? across : g.width, used);
		}

		/// <summary>
		/// Group options are ignored here, unlike Unity, which applies their widths and heights to
		/// the group.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { Open(true); }
		public static void EndHorizontal() { Close(); }
		public static void BeginVertical(params GUILayoutOption[] options) { Open(false); }
		public static void EndVertical() { Close(); }

		/// <summary>A view over the rest of the area, shown at the position clamped to the content of its last draw.</summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Group parent = groups.Peek();
			Rect view = new Rect(parent.x, parent.y, parent.width, windowHeight - parent.y);
			string key = windowId + "/" + scrollIndex++;
			Vector2 content;
			contentSizes.TryGetValue(key, out content);
			Vector2 shown = new Vector2(Math.Max(0, Math.Min(scrollPosition.x, content.x - view.width)), Math.Max(0, Math.Min(scrollPosition.y, content.y - view.height)));
			GUI.Area outer = GUI.areas.Peek();
			Rect clip = new Rect(outer.x + view.x, outer.y + view.y, view.width, view.height);
			if (outer.clip != null)
			{
				Rect c = outer.clip.Value;
				float x1 = Math.Max(clip.x, c.x), y1 = Math.Max(clip.y, c.y);
				clip = new Rect(x1, y1, Math.Max(0, Math.Min(clip.x + clip.width, c.x + c.width) - x1), Math.Max(0, Math.Min(clip.y + clip.height, c.y + c.height) - y1));
			}
			GUI.areas.Push(new GUI.Area { x = outer.x + view.x - shown.x, y = outer.y + view.y - shown.y, clip = clip });
			groups.Push(new Group { width = view.width, view = view, scrollKey = key });
			// The content is measured as it is drawn, so a position past it holds until the next draw.
			return new Vector2(Math.Max(0, scrollPosition.x), Math.Max(0, scrollPosition.y));
		}

		public static void EndScrollView()
		{
			Group g = groups.Pop();
			contentSizes[g.scrollKey] = new Vector2(g.extent, g.y);
			GUI.areas.Pop();
			Group parent = groups.Peek();
			parent.y += g.view.height;
		}
	}
}
