// Stand-in for the Unity engine (not Unity's code): the immediate-mode GUI. Controls are hit-tested
// through GUI.matrix and the group and window offsets, and every control drawn in a frame is kept
// for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name;
        public GUIStyle() { }
        public GUIStyle(string name) { this.name = name; }
    }

    public enum EventType { Layout, Repaint }

    /// <summary>The event OnGUI is called for. Unity calls OnGUI for each event of a frame; the frame
    /// loop here calls it once, as the repaint.</summary>
    public class Event
    {
        public static Event current = new Event();
        public EventType type;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        /// <summary>A control as drawn: kind, screen rect in pixels (top-left origin), text, style or texture name.</summary>
        public class Drawn
        {
            public string kind, text, style;
            public Rect rect;
        }

        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static List<Drawn> drawn = new List<Drawn>();
        static Vector2 offset;
        static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        internal static Vector2 pressAt;
        internal static Vector2 MouseNow => new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        internal static void BeginFrame() { drawn.Clear(); offsets.Clear(); offset = Vector2.zero; Event.current.type = EventType.Repaint; }

        static void Record(string kind, Rect r, string text, string style)
        {
            var a = matrix.MultiplyPoint(new Vector3(r.x + offset.x, r.y + offset.y, 0));
            var b = matrix.MultiplyPoint(new Vector3(r.xMax + offset.x, r.yMax + offset.y, 0));
            drawn.Add(new Drawn
            {
                kind = kind, text = text, style = style,
                rect = new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y))
            });
        }

        static Vector2 Local(Vector2 screen)
        {
            var p = matrix.inverse.MultiplyPoint(screen);
            return new Vector2(p.x - offset.x, p.y - offset.y);
        }

        static bool PressedInside(Rect r) => r.Contains(Local(pressAt)) && r.Contains(Local(MouseNow));
        static bool Pressed(Rect r) => Input.mouseHeld && PressedInside(r);
        static bool Clicked(Rect r) => Engine.MouseUp && PressedInside(r);

        /// <summary>
        /// A group only shifts the origin, so controls outside its rect are still recorded and
        /// clickable, unlike Unity, which clips them to the group.
        /// </summary>
        public static void BeginGroup(Rect r, string text = "")
        {
            offsets.Push(offset);
            offset = new Vector2(offset.x + r.x, offset.y + r.y);
        }

        public static void EndGroup() => offset = offsets.Pop();

        /// <summary>
        /// The window function runs at once and the rect comes back unchanged, unlike Unity, where
        /// windows are drawn after other controls and can be dragged.
        /// </summary>
        public static Rect Window(int id, Rect r, WindowFunction contents, string text, GUIStyle style)
        {
            Record("window", r, text, style?.name);
            BeginGroup(r);
            contents(id);
            EndGroup();
            return r;
        }

        public static void Label(Rect r, string text, GUIStyle style) => Record("label", r, text, style?.name);
        public static void Label(Rect r, string text) => Record("label", r, text, null);
        public static void Label(Rect r, Texture2D image) => Record("image", r, null, image?.name);
        public static void DrawTexture(Rect r, Texture2D image) => Record("texture", r, null, image?.name);

        public static bool Button(Rect r, string text, GUIStyle style)
        {
            Record("button", r, text, style?.name);
            return Clicked(r);
        }

        public static bool RepeatButton(Rect r, string text, GUIStyle style)
        {
            Record("repeatbutton", r, text, style?.name);
            return Pressed(r);
        }

        public static bool Toggle(Rect r, bool value, string text, GUIStyle style)
        {
            Record("toggle", r, value ? "on" : "off", style?.name);
            return Clicked(r) ? !value : value;
        }

        public static float HorizontalSlider(Rect r, float value, float left, float right)
        {
            if (Pressed(r)) value = left + Mathf.Clamp01((Local(MouseNow).x - r.x) / r.width) * (right - left);
            Record("slider", r, value.ToString("0.000"), null);
            return value;
        }
    }
}
