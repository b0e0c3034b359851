// Stand-in for Unity's legacy immediate-mode GUI and GUI elements: styles and elements hold their values; nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public FontStyle fontStyle;
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static int depth { get; set; }

        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        /// <summary>The texts of the buttons drawn in this frame's OnGUI (the screen read-out lists them).</summary>
        public static readonly System.Collections.Generic.List<string> Drawn = new System.Collections.Generic.List<string>();
        /// <summary>A touch on the button of this text: the next Button drawn with it returns true once.</summary>
        public static string PendingClick;

        internal static void BeginFrame() => Drawn.Clear();

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Drawn.Add(text);
            if (PendingClick == null || PendingClick != text) return false;
            PendingClick = null;
            return true;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }

    /// <summary>The camera component that draws GUI elements.</summary>
    public class GUILayer : Behaviour
    {
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }
}
