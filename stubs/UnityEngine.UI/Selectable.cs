// Stand-in for UnityEngine.UI's selectables: Selectable, Button, Toggle, Slider, InputField. A touch (the player's
// click) on a Button raises onClick, on a Toggle flips isOn, when the control is active, enabled and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get => m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        /// <summary>
        /// Only this control's own flag counts. Unity also returns false when a parent CanvasGroup
        /// has interactable off.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
        protected bool CanPress() => IsActive() && IsInteractable();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button counts here. Unity reacts only to the left button.
            if (CanPress()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanPress()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
