// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIContent, GUISkin, RectOffset, Event). Nothing is
// drawn: each OnGUI pass records what it drew, and mouse events put in by the host reach Event.current.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // One thing an OnGUI pass drew: a label, box, button or texture with its rectangle.
    public sealed class GuiDrawCall
    {
        public string Kind;
        public Rect Position;
        public string Text;
        public Texture Image;
        public GUIStyle Style;
    }

    public static class GUI
    {
        private static GUISkin currentSkin;
        internal static readonly Queue<Event> pendingEvents = new Queue<Event>();
        internal static List<GuiDrawCall> lastFrame = new List<GuiDrawCall>();
        private static List<GuiDrawCall> recording = new List<GuiDrawCall>();

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = new GUISkin()); }
            set { currentSkin = value; }
        }

        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;

        // One OnGUI pass per queued input event, then the repaint pass, whose draw calls are kept.
        internal static void RunFrame(Action onGui)
        {
            // This stub never hands onGui a Layout event of its own, unlike Unity, which runs a
            // Layout pass ahead of each other event; Event.current is set to a Layout event only
            // after every pass of the frame is over.
            while (pendingEvents.Count > 0)
            {
                Event.current = pendingEvents.Dequeue();
                recording = new List<GuiDrawCall>();
                onGui();
            }
            Event.current = new Event { type = EventType.Repaint };
            recording = new List<GuiDrawCall>();
            onGui();
            lastFrame = recording;
            Event.current = new Event { type = EventType.Layout };
        }

        private static void Record(string kind, Rect position, string text, Texture image, GUIStyle style)
        {
            recording.Add(new GuiDrawCall { Kind = kind, Position = position, Text = text, Image = image, Style = style });
        }

        public static void Label(Rect position, string text) { Label(position, text, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null, style); }
        public static void Box(Rect position, string text) { Box(position, text, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, null, style); }
        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, null, image, null); }
        /// <summary>
        /// texCoords is ignored: the call records the same Texture entry as DrawTexture, while
        /// Unity draws only that sub-rectangle of the texture.
        /// </summary>
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { Record("Texture", position, null, image, null); }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Record("Button", position, text, null, style);
            // A MouseUp inside the rectangle is enough for true here, with no earlier MouseDown on
            // the button and without using up the event; Unity returns true only when the press
            // also began on that button, and it uses the event, so in this stub overlapping
            // buttons can each report the same click.
            Event e = Event.current;
            return e != null && e.type == EventType.MouseUp && position.Contains(e.mousePosition);
        }
    }

    public sealed class Event
    {
        public static Event current { get; set; } = new Event { type = EventType.Layout };

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public int clickCount { get; set; }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Layout = 8
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", wordWrap = true };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter, padding = new RectOffset(6, 6, 3, 3) };
        public GUIStyle box { get; set; } = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter, padding = new RectOffset(4, 4, 4, 4) };
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.white;
    }

    public sealed class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public sealed class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = Copy(other.normal);
            hover = Copy(other.hover);
            active = Copy(other.active);
            focused = Copy(other.focused);
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            clipping = other.clipping;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
        }

        private static GUIStyleState Copy(GUIStyleState state)
        {
            return new GUIStyleState { background = state.background, textColor = state.textColor };
        }

        public string name { get; set; } = string.Empty;
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public TextClipping clipping { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }

        // Text size without a font renderer: each character is 0.6 of the font size wide, a line 1.2 high.
        private float LineHeight
        {
            // A fontSize of 0 counts as 13 in this stub, for width and height alike, where Unity
            // takes the font's own default size; with it a line is 13 × 1.2 = 15.6 high.
            get { return (fontSize > 0 ? fontSize : 13) * 1.2f; }
        }

        private float TextWidth(string text)
        {
            float widest = 0f;
            foreach (string line in (text ?? string.Empty).Split('\n'))
            {
                widest = Mathf.Max(widest, line.Length * (fontSize > 0 ? fontSize : 13) * 0.6f);
            }
            return widest;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            // Unlike Unity, no glyphs are measured: "Hello" in the default skin's button style
            // comes out 5 × 13 × 0.6 + 12 = 51 wide and 15.6 + 6 = 21.6 high.
            int lines = (content.text ?? string.Empty).Split('\n').Length;
            float width = fixedWidth > 0f ? fixedWidth : TextWidth(content.text) + padding.horizontal;
            float height = fixedHeight > 0f ? fixedHeight : lines * LineHeight + padding.vertical;
            return new Vector2(width, height);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0f)
            {
                return fixedHeight;
            }
            float inner = Mathf.Max(1f, width - padding.horizontal);
            int lines = 0;
            foreach (string line in (content.text ?? string.Empty).Split('\n'))
            {
                // Wrapping is estimated by dividing a line's width by the inner width and rounding
                // up, not by breaking at words as Unity does; a 200-wide line in a 90-wide inner
                // area counts as ceil(2.22) = 3 lines.
                lines += wordWrap ? Mathf.Max(1, Mathf.CeilToInt(TextWidth(line) / inner)) : 1;
            }
            return lines * LineHeight + padding.vertical;
        }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextClipping { Overflow, Clip }
}
