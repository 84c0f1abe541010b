/*
 * Selectable UI slot that forwards pointer clicks to its slotItem. Awake registers either
 * slotItem.Select or slotItem.OnClick as the click listener, chosen by UseSelect. It also gives
 * the item a callback that turns this slot's interactable state on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Slot : Selectable, IPointerClickHandler {

    public ISlotItem slotItem;
    public Image SlotTitle;

    public Image SlotTooltip;

    public UnityEngine.Events.UnityEvent OnClickEvent;

    public bool UseSelect = false;

    protected override void Awake()
    {
        base.Awake();

        // slotItem must be assigned before Awake; otherwise only listeners already on OnClickEvent
        // run.
        if ( slotItem != null)
        {
            if (UseSelect)
            {
                UnityEngine.Events.UnityAction act = new UnityEngine.Events.UnityAction(slotItem.Select);

                OnClickEvent.AddListener(act);
                slotItem.OnItemClickable = OnItemClickable;
            }
            else
            {
                UnityEngine.Events.UnityAction act = new UnityEngine.Events.UnityAction(slotItem.OnClick);
                OnClickEvent.AddListener(act);
                slotItem.OnItemClickable = OnItemClickable;
            }
        }
        
    }

    // Use this for initialization
    protected override void Start () {
        base.Start();
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        //이건 어차피 컨펌되어진 상태임.
        //누르면 무조건 반응함.
        OnClickEvent.Invoke();
        
    }

    void OnItemClickable(bool clickable)
    {
        this.interactable = clickable;
    }
}
