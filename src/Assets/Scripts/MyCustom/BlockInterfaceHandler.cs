/*
 * Relays pointer events from a block's hit image to the block interface manager. Start adds
 * begin-drag, pointer-enter, pointer-down and pointer-up entries to the inherited trigger list.
 * Each entry calls a handler that passes this game object on, unless IsEnable is false. The
 * manager looks for the HexagonBlock on this object's parent, so this component sits on a child of
 * the block.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BlockInterfaceHandler : EventTrigger
{
    /// <summary>
    /// BlockStageManager's lock methods clear this, and the block's events then stop reaching the
    /// manager.
    /// </summary>
    public bool IsEnable = true;
    public float AlphaThreshold = 0.1f;

    private void Start()
    {
        // Pixels whose alpha is below the threshold don't receive hits, so transparent parts of
        // the image let pointer events pass to what lies beneath.
        GetComponent<Image>().alphaHitTestMinimumThreshold = AlphaThreshold;

        EventTrigger.Entry dragStart = new EventTrigger.Entry();
        dragStart.eventID = EventTriggerType.BeginDrag;
        dragStart.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> callbackDrag = new UnityEngine.Events.UnityAction<BaseEventData>(OnDragStart);
        dragStart.callback.AddListener(callbackDrag);
        triggers.Add(dragStart);
        var enter = new EventTrigger.Entry();
        enter.eventID = EventTriggerType.PointerEnter;
        enter.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(OnPointerEnter);
        enter.callback.AddListener(callback);
        triggers.Add(enter);

        var down = new Entry();
        down.eventID = EventTriggerType.PointerDown;
        down.callback = new TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> downCallback = new UnityEngine.Events.UnityAction<BaseEventData>(OnPointerDown);
        down.callback.AddListener(downCallback);
        triggers.Add(down);


        var up = new Entry();
        up.eventID = EventTriggerType.PointerUp;
        up.callback = new TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> upCallback = new UnityEngine.Events.UnityAction<BaseEventData>(OnPointerUp);
        up.callback.AddListener(upCallback);
        triggers.Add(up);
    }

    private void OnDragStart(BaseEventData baseEvent)
    {
        if (!IsEnable) return;
        Singleton<BlockInterfaceManager>.Instance.OnDragStart(gameObject);
    }

    private void OnPointerEnter(BaseEventData baseEvent)
    {
        if (!IsEnable) return;
        Singleton<BlockInterfaceManager>.Instance.OnBlockEnter(gameObject);
    }

    private void OnPointerDown(BaseEventData baseEvent)
    {
        if (!IsEnable) return;
        Singleton<BlockInterfaceManager>.Instance.OnPointerDown(gameObject);

    }

    private void OnPointerUp(BaseEventData baseEvent)
    {
        if (!IsEnable) return;
        Singleton<BlockInterfaceManager>.Instance.OnPointerUp(gameObject);
    }
}
