// Stand-in for Unity's immediate-mode UnityEngine.GUI, GUIStyle and GUIStyleState: styles hold their values, nothing is drawn.
namespace UnityEngine
{
    public class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }
}
