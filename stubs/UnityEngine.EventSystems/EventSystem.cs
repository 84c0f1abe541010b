// Stand-in for UnityEngine.EventSystems: a touch aimed at an object (the player's "click PATH") sends the pointer
// events to it as Unity's event system does: down on the press frame, up and click on the release frame, each to
// the nearest object up the hierarchy that handles it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// currentInputModule is always null here; Unity's gives the event system's current input
        /// module.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }
        public object currentInputModule { get; }
        public GameObject selectedObject { get; set; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public void Reset() => used = false;
    }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; } = 1;
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; } = true;
        public InputButton button { get; set; }
        /// <summary>
        /// Both cameras are always null here, where Unity gives the camera of the raycaster behind
        /// the enter or press raycast (null for a screen-space overlay canvas).
        /// </summary>
        public Camera enterEventCamera => null;
        public Camera pressEventCamera => null;
    }
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance, index;
        public int depth, sortingLayer, sortingOrder;
        public Vector3 worldPosition, worldNormal;
        public Vector2 screenPosition;
        public bool isValid => gameObject != null;
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        static GameObject s_Target, s_Pressed;
        public static EventSystem current { get => s_Current ? s_Current : (s_Current = FindObjectOfType<EventSystem>()); set => s_Current = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        /// <summary>
        /// Selecting only stores the object here; Unity also sends OnDeselect to the old selection
        /// and OnSelect to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;
        /// <summary>True while the touch being handled was aimed at a UI element (not a world object).</summary>
        public bool IsPointerOverGameObject() => s_Target != null && s_Target.transform is RectTransform;
        /// <summary>
        /// The pointer id is ignored; Unity answers for that one pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Unity runs every active raycaster and sorts the hits; here the only hit is the
            // object the current touch is aimed at, with no depth, distance or sorting data.
            raycastResults.Clear();
            if (s_Target != null && s_Target.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = s_Target, screenPosition = eventData.position });
        }

        /// <summary>Feeds a touch aimed at an object: Input sees a press and release, and the pointer events go to it.</summary>
        public static void Click(GameObject target)
        {
            Vector3 p = Camera.main != null ? Camera.main.WorldToScreenPoint(target.transform.position) : target.transform.position;
            Input.Touch(p, target);
        }
        /// <summary>
        /// Unity also sends pointer enter, InitializePotentialDrag and, on movement, drag events; a
        /// touch here gives only down, up and click.
        /// </summary>
        internal static void OnPress(GameObject target)
        {
            s_Target = target; s_Pressed = null;
            if (target == null || !target.activeInHierarchy) return;
            var data = NewData(target);
            s_Pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            // A world object with a collider gets the mouse messages, as Unity sends them.
            if (target.GetComponent<Collider2D>() != null) target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }
        internal static void OnRelease(GameObject target)
        {
            s_Target = target;
            if (target == null) return;
            var data = NewData(target);
            ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(s_Pressed ?? target, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (target.activeInHierarchy)
                ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick((PointerEventData)d));
            if (target.activeInHierarchy && target.GetComponent<Collider2D>() != null)
            {
                target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
            s_Pressed = null;
        }
        internal static void EndFrame(bool released) { if (released) s_Target = null; }
        static PointerEventData NewData(GameObject target)
        {
            var r = new RaycastResult { gameObject = target, screenPosition = Input.mousePosition };
            return new PointerEventData(current) { position = Input.mousePosition, pressPosition = Input.mousePosition, pointerPress = target, rawPointerPress = target, pointerEnter = target, pointerClick = target, pointerCurrentRaycast = r, pointerPressRaycast = r, clickTime = Time.unscaledTime };
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler => (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler => (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler => (h, d) => h.OnEndDrag((PointerEventData)d);
        public static EventFunction<ISubmitHandler> submitHandler => (h, d) => h.OnSubmit(d);

        public static bool Execute<T>(GameObject target, BaseEventData data, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in target.GetComponents<T>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                any = true;
                try { functor(c, data); } catch (Exception e) { Debug.LogException(e); }
            }
            return any;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData data, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // A null root throws here, where Unity's ExecuteHierarchy returns null.
            for (var t = root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, data, functor)) return t.gameObject;
            return null;
        }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            // Disabled components and inactive objects count here and in CanHandleEvent below;
            // Unity's versions count only handlers on active objects whose behaviours are active
            // and enabled.
            for (var t = root?.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Length > 0) return t.gameObject;
            return null;
        }
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => go != null && go.GetComponents<T>().Length > 0;
    }
}
