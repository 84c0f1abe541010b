// Stand-in for TextMeshPro (TMPro): text components that hold their text, colour and settings.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        /// <summary>
        /// Only stores the text; TextMeshPro's setter also marks its mesh for rebuilding.
        /// </summary>
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public void SetText(string value) => text = value;
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
}
