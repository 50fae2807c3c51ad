// Stand-in for the game engine's immediate-mode GUI (GUI, GUILayout, styles, skins), recording every control drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine{
	/// <summary>
	/// Records each immediate-mode control as a GUIRecord with its screen rect instead of drawing
	/// it, so a host can read back what OnGUI showed. GUI maps rects through the origin stack and
	/// matrix. GUILayout places controls with a one-pass flow layout. Buttons and toggles are
	/// pressed either through EngineHost.PendingClick or through the pointer state in Input, and
	/// beginFrame and beginPass reset that state once a frame and before each OnGUI.
	/// </summary>
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset {
		public int left, right, top, bottom;
		internal RectOffset copy(){ return (RectOffset)MemberwiseClone(); }
	}

	public class GUIStyleState {
		public Texture2D background;
		internal GUIStyleState copy(){ return (GUIStyleState)MemberwiseClone(); }
	}

	public class GUIContent {
		public string text;
		public GUIContent() : this(""){}
		public GUIContent(string text){ this.text = text; }
	}

	/// <summary>Text is measured roughly: 0.6 font sizes a character wide, 1.5 a line high (default size 14).</summary>
	public class GUIStyle {
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText, stretchWidth = true, stretchHeight;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public RectOffset padding = new RectOffset(), border = new RectOffset(), margin = new RectOffset();

		public GUIStyle(){}

		public GUIStyle(GUIStyle other){
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			normal = other.normal.copy();
			hover = other.hover.copy();
			active = other.active.copy();
			padding = other.padding.copy();
			border = other.border.copy();
			margin = other.margin.copy();
		}

		float size { get { return fontSize > 0 ? fontSize : 14; } }
		string[] lines(GUIContent c){ return (richText ? Regex.Replace(c.text ?? "", "<[^>]*>", "") : c.text ?? "").Split('\n'); }

		public Vector2 CalcSize(GUIContent content){
			string[] l = lines(content);
			return new Vector2(l.Max(s => s.Length) * size * 0.6f + padding.left + padding.right, l.Length * size * 1.5f + padding.top + padding.bottom);
		}

		public float CalcHeight(GUIContent content, float width){
			if (!wordWrap){
				return CalcSize(content).y;
			}
			int perLine = Math.Max(1, (int)((width - padding.left - padding.right) / (size * 0.6f)));
			return lines(content).Sum(s => Math.Max(1, (s.Length + perLine - 1) / perLine)) * size * 1.5f + padding.top + padding.bottom;
		}
	}

	public class GUISkin : Object {
		public GUIStyle box = new GUIStyle { alignment = TextAnchor.UpperCenter };
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle label = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
	}

	public class Event {
		public static Event current { get; } = new Event();
		/// <summary>The pointer in GUI coordinates (y down, through the GUI matrix, relative to the current area).</summary>
		public Vector2 mousePosition { get { return GUI.toGUI(Input.mouse); } }
	}

	public static class GUI {
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin;
		static readonly Stack<Vector2> origins = new Stack<Vector2>();
		internal static Vector2 origin;

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }

		/// <summary>Resets the GUI state before each behaviour's OnGUI.</summary>
		internal static void beginPass(){
			color = Color.white;
			matrix = Matrix4x4.identity;
			currentSkin = null;
			origin = Vector2.zero;
			origins.Clear();
			GUILayout.reset();
		}

		internal static void pushOrigin(Vector2 offset){
			origins.Push(origin);
			origin += offset;
		}

		internal static void popOrigin(){
			if (origins.Count > 0){
				origin = origins.Pop();
			}
		}

		internal static Rect toScreen(Rect r){
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + origin.x, r.y + origin.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width + origin.x, r.y + r.height + origin.y, 0));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		internal static Vector2 toGUI(Vector2 screen){
			return matrix.inverse2D(new Vector2(screen.x, Screen.height - screen.y)) - origin;
		}

		internal static GUIRecord record(string kind, string text, Rect r){
			GUIRecord rec = new GUIRecord { kind = kind, text = text ?? "", rect = toScreen(r) };
			EngineHost.records.Add(rec);
			return rec;
		}

		/// <summary>Records the control; true if the pending click names it, which uses the click up, or if the pointer presses it.</summary>
		internal static bool press(string kind, string text, Rect r){
			GUIRecord rec = record(kind, text, r);
			if (EngineHost.PendingClick == rec.text){
				EngineHost.PendingClick = null;
				return true;
			}
			return pointerPress(rec);
		}

		static GUIRecord hot;
		static bool pointerTaken;

		/// <summary>Called once a frame before the OnGUI passes: a new press forgets the last one.</summary>
		internal static void beginFrame(){
			pointerTaken = false;
			if (Input.down){
				hot = null;
			}
		}

		/// <summary>
		/// The first button or toggle drawn under the pointer in a frame takes the pointer: it
		/// becomes hot when the button goes down over it, and is pressed when the button comes up
		/// over it again.
		/// </summary>
		static bool pointerPress(GUIRecord rec){
			if (pointerTaken || !(Input.down || Input.up) || !rec.rect.Contains(new Vector2(Input.mouse.x, Screen.height - Input.mouse.y))){
				return false;
			}
			pointerTaken = true;
			if (Input.down){
				hot = rec;
				return false;
			}
			bool pressed = hot != null && hot.kind == rec.kind && hot.text == rec.text;
			hot = null;
			return pressed;
		}

		internal static string nameOf(Texture t){ return t is null ? "" : t.name; }

		public static bool Button(Rect position, string text, GUIStyle style){ return press("Button", text, position); }
		public static bool Toggle(Rect position, bool value, string text){ return press("Toggle", text, position) != value; }
		public static void Label(Rect position, string text, GUIStyle style){ record("Label", text, position); }
		public static void Label(Rect position, GUIContent content, GUIStyle style){ record("Label", content.text, position); }
		public static void Label(Rect position, Texture image){ record("Label", nameOf(image), position); }
		public static void DrawTexture(Rect position, Texture image){ record("Texture", nameOf(image), position); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode){ DrawTexture(position, image); }

		/// <summary>
		/// Unlike Unity, which clips the contents to position and returns the scroll position as
		/// moved by scrollbars or the wheel, this stub only shifts the origin and returns
		/// scrollPosition unchanged. It also ignores viewRect and the show flags.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical){
			pushOrigin(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
			return scrollPosition;
		}

		public static void EndScrollView(){ popOrigin(); }
	}

	public sealed class GUILayoutOption {
		internal enum Kind { Width, Height, ExpandWidth, ExpandHeight }
		internal readonly Kind kind;
		internal readonly float value;
		internal GUILayoutOption(Kind kind, float value){ this.kind = kind; this.value = value; }
	}

	/// <summary>
	/// One-pass flow layout: groups stack their controls across (horizontal) or down (vertical).
	/// A control takes its Width/Height options, else in a vertical group of known width a
	/// stretching style takes that width, else the style's size for its content. FlexibleSpace
	/// takes no room. Unbalanced Begin/End calls are tolerated.
	/// </summary>
	public static class GUILayout {
		class Group {
			public bool horizontal, area;
			public float x, y, width, cursor, w, h;
			public GUIRecord box;
		}

		static readonly List<Group> stack = new List<Group>();
		internal static Rect last;
		static Group top { get { return stack[stack.Count - 1]; } }

		internal static void reset(){
			stack.Clear();
			stack.Add(new Group { area = true, width = Screen.width });
			last = new Rect();
		}

		static Rect place(float w, float h){
			Group g = top;
			last = g.horizontal ? new Rect(g.x + g.cursor, g.y, w, h) : new Rect(g.x, g.y + g.cursor, w, h);
			advance(g, g.horizontal ? w : h);
			if (g.horizontal){
				g.h = Math.Max(g.h, h);
			} else {
				g.w = Math.Max(g.w, w);
			}
			return last;
		}

		static void advance(Group g, float d){
			g.cursor += d;
			if (g.horizontal){
				g.w = g.cursor;
			} else {
				g.h = g.cursor;
			}
		}

		static Rect layout(GUILayoutOption[] options, bool stretch, Vector2 size, Func<float, float> wrappedHeight){
			float? w = null, h = null;
			foreach (GUILayoutOption o in options){
				if (o.kind == GUILayoutOption.Kind.Width){
					w = o.value;
				} else if (o.kind == GUILayoutOption.Kind.Height){
					h = o.value;
				} else if (o.kind == GUILayoutOption.Kind.ExpandWidth){
					stretch = o.value != 0;
				}
			}
			float width = w ?? (stretch && !top.horizontal && top.width > 0 ? top.width : size.x);
			return place(width, h ?? (wrappedHeight == null ? size.y : wrappedHeight(width)));
		}

		static Rect layoutText(GUIStyle style, string text, GUILayoutOption[] options){
			GUIContent c = new GUIContent(text);
			return layout(options, style.stretchWidth, style.CalcSize(c), style.wordWrap ? (Func<float, float>)(w => style.CalcHeight(c, w)) : null);
		}

		static Rect layoutImage(GUIStyle style, Texture image, GUILayoutOption[] options){
			return layout(options, style.stretchWidth, image is null ? Vector2.zero : new Vector2(image.width, image.height), null);
		}

		static void begin(bool horizontal, GUIRecord box, Vector2 scroll){
			Group p = top;
			stack.Add(new Group { horizontal = horizontal, box = box, width = p.horizontal ? 0 : p.width,
				x = (p.horizontal ? p.x + p.cursor : p.x) - scroll.x, y = (p.horizontal ? p.y : p.y + p.cursor) - scroll.y });
		}

		static void end(){
			Group g = top;
			if (g.area){
				return;
			}
			stack.RemoveAt(stack.Count - 1);
			Rect r = place(g.horizontal ? g.w : Math.Max(g.w, g.width), g.h);
			if (g.box != null){
				g.box.rect = GUI.toScreen(r);
			}
		}

		public static void BeginArea(Rect screenRect){ beginArea(screenRect); }

		public static void BeginArea(Rect screenRect, GUIStyle style){ BeginArea(screenRect, "", style); }

		public static void BeginArea(Rect screenRect, string text, GUIStyle style){
			GUI.record("Area", text, screenRect);
			beginArea(screenRect);
		}

		static void beginArea(Rect r){
			GUI.pushOrigin(new Vector2(r.x, r.y));
			stack.Add(new Group { area = true, width = r.width });
		}

		/// <summary>Also closes any group left open inside the area.</summary>
		public static void EndArea(){
			int i = stack.FindLastIndex(g => g.area);
			if (i > 0){
				stack.RemoveRange(i, stack.Count - i);
				GUI.popOrigin();
			}
		}

		/// <summary>
		/// Layout options passed to groups are ignored here, while Unity applies their Width and
		/// Height to the group.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options){ begin(true, null, Vector2.zero); }
		public static void EndHorizontal(){ end(); }
		public static void BeginVertical(params GUILayoutOption[] options){ begin(false, null, Vector2.zero); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options){ BeginVertical("", style, options); }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options){ begin(false, GUI.record("Box", text, new Rect()), Vector2.zero); }
		public static void EndVertical(){ end(); }
		/// <summary>
		/// This returns scrollPosition unchanged and clips nothing, unlike Unity, which returns the
		/// position as the user scrolls it and clips the contents to the view.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options){ begin(false, null, scrollPosition); return scrollPosition; }
		public static void EndScrollView(){ end(); }

		public static void Space(float pixels){ advance(top, pixels); }
		public static void FlexibleSpace(){}

		public static GUILayoutOption Width(float width){ return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height){ return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
		public static GUILayoutOption ExpandWidth(bool expand){ return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1 : 0); }
		/// <summary>
		/// The layout code reads only Width, Height and ExpandWidth, so this option has no effect
		/// here, while Unity honours it.
		/// </summary>
		public static GUILayoutOption ExpandHeight(bool expand){ return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1 : 0); }

		public static bool Button(string text, params GUILayoutOption[] options){ return Button(text, GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options){ return GUI.press("Button", text, layoutText(style, text, options)); }
		public static bool Button(Texture image, params GUILayoutOption[] options){ return Button(image, GUI.skin.button, options); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options){ return GUI.press("Button", GUI.nameOf(image), layoutImage(style, image, options)); }

		public static void Label(string text, params GUILayoutOption[] options){ Label(text, GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options){ GUI.record("Label", text, layoutText(style, text, options)); }
		public static void Label(Texture image, params GUILayoutOption[] options){ Label(image, GUI.skin.label, options); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options){ GUI.record("Label", GUI.nameOf(image), layoutImage(style, image, options)); }

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options){
			return GUI.press("Toggle", text, layoutText(style, text, options)) != value;
		}

		/// <summary>
		/// This stub never takes keyboard input and returns text unchanged, unlike Unity, which
		/// returns the string as the user edits it.
		/// </summary>
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options){
			GUI.record("TextField", text, layoutText(style, text, options));
			return text;
		}

		/// <summary>While the button is held on the slider, the value follows the pointer's x.</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options){
			Rect r = layout(options, true, new Vector2(100, 20), null);
			Vector2 pointer = Event.current.mousePosition;
			if (Input.GetMouseButton(0) && r.Contains(pointer)){
				value = leftValue + (pointer.x - r.x) / r.width * (rightValue - leftValue);
			}
			GUI.record("Slider", value.ToString("0.##", CultureInfo.InvariantCulture), r);
			return value;
		}
	}

	public static class GUILayoutUtility {
		/// <summary>The rect of the last layout control or group, in the current area's coordinates.</summary>
		public static Rect GetLastRect(){ return GUILayout.last; }
	}
}
