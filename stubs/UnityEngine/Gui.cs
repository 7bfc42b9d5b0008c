// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI, GUILayout, GUIContent, GUISkin, GUIStyle draw nothing and report no clicks.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        // A rough text measure for the default font: 7 px per character, one 16 px line.
        public Vector2 CalcSize(GUIContent content) { return new Vector2(7f * (content.text ?? "").Length, 16f); }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static GUISkin skin { get; } = new GUISkin();
        public static void Label(Rect position, string text) { }
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text) { return screenRect; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
    }
}
