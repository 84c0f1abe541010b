/*
 * Provides a pooled list view and its row base classes. BaseListView clears editor-placed children
 * and marks itself ready in Start, then rebuilds on every Refresh: rows go back to the ObjectPool,
 * the subclass's BuildList makes new ones through MakeItem and AddItem, the empty-list text is
 * toggled and OnRefresh fires. Enabling the view refreshes it, and disabling it pools its rows.
 * ListItemObject is the row contract that MakeItem fills through SetData. BasePopupableListItem
 * shows a pooled mini popup with an item's title and description on pointer down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public abstract class BaseListView<T1> : MonoBehaviour where T1 : ListItemObject
{
    public Transform Content;
    public GameObject ListItemPrefab;

    protected List<T1> ItemList;
    protected bool Initialized = false;
    public System.Action OnRefresh;

    public TextMeshProUGUI NoListItemText; // 리스트 아이템 없을때 표시되는 텍스트

    protected virtual void Start()
    {
        ItemList = new List<T1>();

        // 영웅도감 예시 : 에디터에서 축출된 프리팹을 제거 
        for (int i = 0, n = Content.childCount; i < n; i++)
        {
            Destroy(Content.GetChild(i).gameObject);
        }

        // Only logs; setup goes on, and later MakeItem calls rely on the pool holding this prefab.
        if (ObjectPool.current.ItemExist(ListItemPrefab) == false)
        {
            Debug.LogError(gameObject.name + " 이 리스트의 아이템 프리펩 정보가 오프젝트 풀에 없습니다.");
        }

        // Set before Refresh, which returns early while this is false.
        Initialized = true;
        Refresh();
    }

    /// <summary>
    /// On first activation OnEnable runs before Start, so Initialized is still false and Start does
    /// the first build; later enables rebuild here.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (Initialized)
        {
            Refresh();
        }
    }

    public abstract void BuildList();

    public abstract void AddItem(T1 item);
    public abstract void AddItem(T1 item, int count);
    public abstract void AddItem(string item_id);
    public abstract void AddItem(string item_id, int count);

    public virtual void Clear()
    {
        if (ItemList != null)
        {
            foreach (T1 item in ItemList)
            {
                if (item != null)
                    ObjectPool.current.PoolObject(item.gameObject);
            }
            ItemList.Clear();
        }
    }

    public virtual void Refresh()
    {
        if (!Initialized) // OnEnable시에 Refresh가 호출되니 아직 초기화가 안됬을시 방어 코드
            return;

        Clear();
        BuildList();
        if (NoListItemText != null)
        {
            // Counts only active rows, so a list whose rows are all hidden by a filter still shows
            // the empty-list text.
            NoListItemText.gameObject.SetActive(GetActiveItemCount() == 0);
        }

        if (OnRefresh != null)
            OnRefresh();
    }

    public int GetActiveItemCount()
    {
        int count = 0;
        foreach (T1 item in ItemList)
        {
            if (item.gameObject.activeSelf)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Returning rows to the pool here means the rebuild on the next enable starts from an empty
    /// list.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (Initialized)
        {
            Clear();
        }
    }

    public virtual T1 MakeItem(string item_id)
    {
        return MakeItem(item_id, 1);
    }

    /// <summary>
    /// Does not add the row to ItemList; AddItem implementations must do so, or Clear will never
    /// return the row to the pool.
    /// </summary>
    public virtual T1 MakeItem(string item_id, int count)
    {
        T1 new_making_object = ObjectPool.current.GetObject(ListItemPrefab).GetComponent<T1>();
        new_making_object.gameObject.SetActive(true);
        new_making_object.transform.SetParent(Content, false);
        new_making_object.transform.localScale = Vector3.one;
        new_making_object.SetData(item_id, count);
        return new_making_object;
    }

    public T1 FindListItem(string item_id)
    {
        // Returns the first row with a matching ItemId, or null if there is none.
        return ItemList.Find(x => x.ItemId == item_id);
    }
}

/// <summary>
/// Contract for a row made by BaseListView.MakeItem: SetData receives the id and count, UpdateUI
/// redraws, and pointer down and up are empty hooks for subclasses.
/// </summary>
public abstract class ListItemObject : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	protected bool Initialized = false;

	public string ItemId;
    public int Count;
	public bool IsEnable;

	protected virtual void Awake()
	{
        transform.GetOrAddComponent<Selectable>();
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{

	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{

	}

    public abstract void OnPointerClick(PointerEventData eventData);

    public abstract void SetData(string id, int count);

    public abstract void UpdateUI();

}

public abstract class BasePopupableListItem : MonoBehaviour, IMiniPopupVisibleItem
{
    public enum DisplayMethod
    {
        TOUCH_AND_HOLD, CLICK
    }

    public Transform DisplayParent;
    public Vector3 DisplayOffset = Vector3.zero;
    public DisplayMethod displayMethod = DisplayMethod.CLICK;
    public UnityEvent OnClick;
    public bool UseMiniPoup = true;

    UI_MiniPopup minipopup;

    protected bool Initialized = false;

    protected Selectable selectable;

    protected virtual void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Runs once; displayMethod is read only here, so changing it afterwards does not add or remove
    /// the pointer-up trigger.
    /// </summary>
    protected virtual void Initialize()
    {
        if (Initialized)
            return;

        selectable = transform.GetOrAddComponent<Selectable>();

        EventTrigger eventTrigger = gameObject.GetComponent<Component>().GetOrAddComponent<EventTrigger>();
        // 마우스 누름 시작
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener(OnPointerDown);
        eventTrigger.triggers.Add(entry);
        // 마우스 누름 종료
        if (displayMethod == DisplayMethod.TOUCH_AND_HOLD)
        {
            EventTrigger.Entry entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerUp;
            entry2.callback.AddListener(OnPointerUp);
            eventTrigger.triggers.Add(entry2);
        }
        Initialized = true;
    }

    public virtual void OnPointerDown(BaseEventData eventData)
    {
        if (UseMiniPoup)
        {
            ShowPopup();
        }
        else
        {
            if (OnClick != null)
                OnClick.Invoke();
        }
    }

    /// <summary>
    /// The old popup's OnClosed is replaced before closing it, because OnMinipopupClosed would pool
    /// and null the new popup stored in minipopup rather than the old one.
    /// </summary>
    public void ShowPopup()
    {
        if (Initialized == false)
            return;

        if (minipopup != null)
        {
            UI_MiniPopup previous = minipopup;
            previous.OnClosed = () => ObjectPool.current.PoolObject(previous.gameObject);
            previous.Close();
        }

        minipopup = ObjectPool.current.GetObject("MiniPopup").GetComponent<UI_MiniPopup>();
        if (minipopup == null)
            return;

        minipopup.gameObject.SetActive(true);
        minipopup.OnClosed = OnMinipopupClosed;
        minipopup.transform.SetParent(DisplayParent, false);
        minipopup.transform.localScale = Vector3.one;
        minipopup.transform.localPosition = DisplayOffset;
        minipopup.Show(GetTitleText(), GetDescriptionText());
    }

    /// <summary>
    /// Registered only in TOUCH_AND_HOLD mode, so releasing closes the popup opened on pointer
    /// down; in CLICK mode the popup stays until it is closed elsewhere.
    /// </summary>
    public virtual void OnPointerUp(BaseEventData eventData)
    {
        if (Initialized == false)
            return;

        if (UseMiniPoup)
        {
            minipopup.Close();
        }
    }

    /// <summary>
    /// Clearing the field keeps the next ShowPopup from closing a popup that is already back in the
    /// pool.
    /// </summary>
    void OnMinipopupClosed()
    {
        minipopup.OnClosed -= OnMinipopupClosed;
        ObjectPool.current.PoolObject(minipopup.gameObject);
        minipopup = null;
    }

    public abstract string GetDescriptionText();
    public abstract string GetTitleText();

    protected virtual void OnEnable()
    {
        if (Initialized == true && minipopup != null)
        {
            minipopup.CloseImmediately();
        }
    }
}
