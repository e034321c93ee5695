// Stand-in for Unity's UI package (UnityEngine.UI), which is not on these machines: the fields
// that the player reads and sets, and a plain measure of a text's height.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public Image image;
    }

    public class Text : Component
    {
        public string text = string.Empty;
        public int fontSize = 14;

        // Font size times the number of lines, 0 for empty text.
        public float preferredHeight => string.IsNullOrEmpty(text) ? 0 : fontSize * text.Split('\n').Length;
    }
}
