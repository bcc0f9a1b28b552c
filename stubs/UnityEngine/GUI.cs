// Stand-in for Unity's immediate-mode GUI: controls are recorded with their absolute rects and answer the host's clicks and typing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies nothing from the style passed in, so the new style matches a default one; Unity's
        /// copy constructor takes over the other style's settings.
        /// </summary>
        public GUIStyle(GUIStyle other) { }
    }

    public class GUIContent
    {
        public string text = "", tooltip = "";
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
        internal string Label => !string.IsNullOrEmpty(text) ? text : image != null ? image.name : tooltip;
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static Color color = Color.white;
        internal static Vector2? pendingClick;
        internal static string pendingText = "";
        static Vector2? click;
        static string text = "";
        static int focused = -1;
        static List<GuiControl> controls = new List<GuiControl>();
        class Area { public Vector2 offset; public Rect clip; public float layoutY; }
        static readonly Stack<Area> areas = new Stack<Area>();

        internal static void Reset() { pendingClick = null; pendingText = ""; focused = -1; color = Color.white; areas.Clear(); }

        internal static void BeginPass()
        {
            click = pendingClick; pendingClick = null;
            text = pendingText; pendingText = "";
            if (click.HasValue) focused = -1;
            controls = new List<GuiControl>();
            areas.Clear();
            areas.Push(new Area { offset = Vector2.zero, clip = new Rect(0, 0, Screen.width, Screen.height) });
        }
        internal static void EndPass() { Engine.GuiControls = controls; areas.Clear(); }

        static Rect Abs(Rect r) { var a = Top.offset; return new Rect(r.x + a.x, r.y + a.y, r.width, r.height); }
        static Area Top { get { if (areas.Count == 0) areas.Push(new Area { clip = new Rect(0, 0, Screen.width, Screen.height) }); return areas.Peek(); } }
        static bool Hit(Rect abs) => click.HasValue && abs.Contains(click.Value) && Top.clip.Contains(click.Value);
        static GuiControl Add(string kind, Rect abs, string label)
        {
            var c = new GuiControl { Kind = kind, Rect = abs, Text = label };
            controls.Add(c);
            return c;
        }

        public static bool Button(Rect position, string text) => Button(position, text, null);
        public static bool Button(Rect position, string text, GUIStyle style) { var a = Abs(position); Add("Button", a, text); return Hit(a); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            var a = Abs(position);
            if (Hit(a)) value = !value;
            Add("Toggle", a, text).Value = value;
            return value;
        }

        public static void Box(Rect position, string text) => Box(position, text, null);
        public static void Box(Rect position, string text, GUIStyle style) => Add("Box", Abs(position), text);

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => SelectionGrid(position, selected, texts, xCount, null);
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount)
            => SelectionGrid(position, selected, Array.ConvertAll(content ?? new GUIContent[0], c => c?.Label), xCount, null);
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            var a = Abs(position);
            int n = texts?.Length ?? 0;
            if (n > 0 && xCount > 0 && Hit(a))
            {
                int rows = (n + xCount - 1) / xCount;
                int col = (int)((click.Value.x - a.x) / (a.width / xCount)), row = (int)((click.Value.y - a.y) / (a.height / rows));
                int i = row * xCount + col;
                if (i >= 0 && i < n) selected = i;
            }
            var c = Add("SelectionGrid", a, null);
            c.Options = texts; c.Selected = selected;
            return selected;
        }

        public static string TextField(Rect position, string text) => TextField(position, text, null);
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            var a = Abs(position);
            int id = controls.Count;
            if (Hit(a)) focused = id;
            text = text ?? "";
            if (focused == id)
                foreach (char ch in GUI.text)
                    text = ch == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : text + ch;
            Add("TextField", a, text).Value = focused == id;
            return text;
        }

        public static void BeginGroup(Rect position)
        {
            var a = Abs(position);
            areas.Push(new Area { offset = a.position, clip = Intersect(Top.clip, a) });
        }
        public static void EndGroup() { if (areas.Count > 1) areas.Pop(); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            var a = Abs(position);
            Add("ScrollView", a, null);
            areas.Push(new Area { offset = a.position - scrollPosition, clip = Intersect(Top.clip, a) });
            // Gives back the scroll position it was handed, since nothing here scrolls; Unity
            // returns the position as changed by the user's dragging or mouse wheel.
            return scrollPosition;
        }
        public static void EndScrollView() => EndGroup();

        static Rect Intersect(Rect a, Rect b)
        {
            float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
            return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, b.xMax) - x), Math.Max(0, Math.Min(a.yMax, b.yMax) - y));
        }

        internal static Rect NextLayoutRect() { var t = Top; var r = new Rect(0, t.layoutY, 200, 22); t.layoutY += 22; return r; }
        /// <summary>
        /// Internal here, whereas Unity's GUI.Label is public, so outside code reaches it only
        /// through GUILayout.Label.
        /// </summary>
        internal static void Label(Rect position, string text) => Add("Label", Abs(position), text);
    }

    public static class GUILayout
    {
        /// <summary>
        /// The layout options are ignored, and the rect is a fixed 200 by 22 slot below the
        /// previous one in the current area, unlike Unity, which sizes layout controls from their
        /// content and options.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(GUI.NextLayoutRect(), text);
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Label(GUI.NextLayoutRect(), text);
    }
}
