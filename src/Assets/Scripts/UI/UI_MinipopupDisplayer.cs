/*
 * Hooks pointer events onto a set of UI images so that touching them can drive a mini popup. Start
 * takes a "MiniPopup" object from ObjectPool, then gives each target a Selectable and an
 * EventTrigger. Every target gets a pointer-down entry. In TOUCH_AND_HOLD mode each target also
 * gets a pointer-up entry that closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Sirenix.OdinInspector;

public class UI_MinipopupDisplayer : MonoBehaviour
{
    public Transform DisplayParent;
    public Transform ItemListParent;
    public Vector3 DisplayOffset = Vector3.zero;

    public Image[] TouchTargets;

    public DisplayMethod displayMethod;

    public UI_MiniPopup minipopup;

    /// <summary>
    /// Set only at the end of Start, so pointer-up events that arrive before the popup is fetched
    /// are ignored.
    /// </summary>
    bool Initialized;

    private void Start()
    {
        minipopup = ObjectPool.current.GetObject("MiniPopup").GetComponent<UI_MiniPopup>();

        FindTargets();

        Initialized = true;
    }

    void FindTargets()
    {
        for (int i = 0; i < TouchTargets.Length; i++)
        {
            TouchTargets[i].GetOrAddComponent<Selectable>();

            // GetOrAddComponent reuses an existing trigger, and entries are appended rather than
            // replaced, so each run of this loop adds another handler set per target.
            EventTrigger trigger = TouchTargets[i].GetOrAddComponent<EventTrigger>();

            EventTrigger.Entry pointDown = new EventTrigger.Entry();
            pointDown.eventID = EventTriggerType.PointerDown;
            pointDown.callback.AddListener(OnPointerDown);
            trigger.triggers.Add(pointDown);

            // displayMethod is read only here, so changing it after Start neither adds nor removes
            // the pointer-up entry.
            if(displayMethod == DisplayMethod.TOUCH_AND_HOLD)
            {
                EventTrigger.Entry pointUp = new EventTrigger.Entry();
                pointUp.eventID = EventTriggerType.PointerUp;
                pointUp.callback.AddListener(OnPointerUp);
                trigger.triggers.Add(pointUp);
            }
        }
    }

    public void OnPointerDown(BaseEventData eventData)
    {
    }

    public void OnPointerUp(BaseEventData eventData)
    {
        if (!Initialized)
            return;

        minipopup.Close();
    }

    public enum DisplayMethod
    {
        TOUCH_AND_HOLD,
        CLICK
    }
}
