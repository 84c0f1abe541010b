// Stand-in for UnityEngine.UI's graphics: nothing is drawn; each holds its colour (and alpha), sprite, fill and text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        /// <summary>
        /// The alpha is written into color at once and duration is ignored. Unity fades the
        /// CanvasRenderer's colour over duration and leaves color unchanged; CrossFadeColor below
        /// acts the same way and ignores useAlpha.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) => color = target;
        public virtual void SetAllDirty() { }
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        /// <summary>
        /// Here this just reads and writes sprite. In Unity it is a separate sprite that is shown
        /// in place of sprite, and setting it leaves sprite unchanged.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public float lineSpacing { get; set; } = 1f;
        /// <summary>
        /// A rough estimate of half the font size per character, not measured from the font as in
        /// Unity.
        /// </summary>
        public float preferredWidth => m_Text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * 1.2f;
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public string sortingLayerName { get; set; } = "Default";
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
