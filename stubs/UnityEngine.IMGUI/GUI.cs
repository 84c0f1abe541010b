// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle): nothing is drawn; a style holds what the code sets.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }
}
