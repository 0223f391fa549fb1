// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent, Font...): nothing is drawn; windows run their draw functions, a button answers the click the host gives (UnityHost.ClickGUIButton), sizes are estimated from character counts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public partial class Font : Object
    {
        public Font() { }
    }

    public partial class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public partial class GUIContent
    {
        /// <summary>
        /// A new instance is made on each call, so changing it affects no other caller. Unity's
        /// GUIContent.none is one shared static object.
        /// </summary>
        public static GUIContent none { get { return new GUIContent(""); } }
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; } = "";
    }

    /// <summary>Keeps the style's settings; CalcSize/CalcHeight estimate text size from the character count.</summary>
    public partial class GUIStyle
    {
        public GUIStyle() { }

        public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }

        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();

        // Default font size 13 (0 means the skin's default); a character is about 0.6 of the size wide, a line 1.2 high.
        private float PixelSize { get { return fontSize > 0 ? fontSize : 13f; } }
        private float CharWidth { get { return PixelSize * 0.6f; } }
        public float lineHeight { get { return Mathf.Round(PixelSize * 1.2f); } }

        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content != null && content.text != null ? content.text : "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            // Example with fontSize 0 and no padding: the two lines "abc" and "de" give 3 × 7.8 =
            // 23.4 wide and 2 × 16 = 32 high. Unity measures the real glyphs instead.
            return new Vector2(longest * CharWidth + padding.horizontal, lines.Length * lineHeight + padding.vertical);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            string text = content != null && content.text != null ? content.text : "";
            float inner = Math.Max(1f, width - padding.horizontal);
            int perLine = Math.Max(1, (int)(inner / CharWidth));
            int lines = 0;
            foreach (string l in text.Split('\n'))
                lines += wordWrap ? Math.Max(1, (l.Length + perLine - 1) / perLine) : 1;
            return lines * lineHeight + padding.vertical;
        }
    }

    public partial class GUISkin : ScriptableObject
    {
        public GUISkin()
        {
            box = Make("box", new RectOffset(4, 4, 4, 4), new RectOffset(4, 4, 4, 4), true);
            label = Make("label", new RectOffset(2, 2, 1, 2), new RectOffset(4, 4, 2, 2), true);
            button = Make("button", new RectOffset(6, 6, 3, 3), new RectOffset(4, 4, 3, 3), false);
            toggle = Make("toggle", new RectOffset(15, 0, 3, 0), new RectOffset(4, 4, 2, 2), false);
            textField = Make("textfield", new RectOffset(3, 3, 3, 3), new RectOffset(4, 4, 2, 2), false);
            textArea = Make("textarea", new RectOffset(3, 3, 3, 3), new RectOffset(4, 4, 2, 2), true);
            window = Make("window", new RectOffset(8, 8, 18, 8), new RectOffset(0, 0, 0, 0), false);
        }

        private static GUIStyle Make(string name, RectOffset padding, RectOffset margin, bool wordWrap)
        {
            return new GUIStyle { name = name, padding = padding, margin = margin, wordWrap = wordWrap };
        }

        public GUIStyle box { get; set; }
        public GUIStyle label { get; set; }
        public GUIStyle button { get; set; }
        public GUIStyle toggle { get; set; }
        public GUIStyle textField { get; set; }
        public GUIStyle textArea { get; set; }
        public GUIStyle window { get; set; }
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

        /// <summary>The built-in or custom style of that name (case-insensitive), or null.</summary>
        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle s in new[] { box, label, button, toggle, textField, textArea, window })
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            if (customStyles != null)
                foreach (GUIStyle s in customStyles)
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style = FindStyle(styleName);
            if (style != null) return style;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return GUIStyle.none;
        }
    }

    public partial class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_Skin;
        private static GUISkin s_DefaultSkin;

        static GUI()
        {
            UnityEngine.StandIn.PlayerLoop.Resetting += () =>
            {
                s_Skin = null; enabled = true;
            };
        }

        /// <summary>Setting null restores the default skin.</summary>
        public static GUISkin skin
        {
            get { return s_Skin != null ? s_Skin : (s_DefaultSkin != null ? s_DefaultSkin : (s_DefaultSkin = ScriptableObject.CreateInstance<GUISkin>())); }
            set { s_Skin = value; }
        }
        public static bool enabled { get; set; } = true;

        /// <summary>Runs the window's draw function (as Unity does during the GUI pass) and returns the rect.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            if (func != null) func(id);
            return clientRect;
        }

        public static void DragWindow() { }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, GUIContent content) { }
    }

    public sealed partial class GUILayoutOption
    {
    }

    public partial class GUILayout
    {
        private static string s_ClickedLabel;
        private static int s_ClickFrame;

        static GUILayout() { UnityEngine.StandIn.PlayerLoop.Resetting += () => s_ClickedLabel = null; }

        /// <summary>A click (UnityHost.ClickGUIButton): the first button drawn with this label in the next frame answers it.</summary>
        internal static void StandInClick(string label) { s_ClickedLabel = label; s_ClickFrame = Time.frameCount + 1; }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return GUI.Window(id, screenRect, func, text);
        }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            // A click made in frame 10 matches only during frame 11. The first matching button
            // clears it, so a second button with the same label returns false.
            if (text != s_ClickedLabel || s_ClickFrame != Time.frameCount) return false;
            s_ClickedLabel = null;
            return true;
        }

        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
