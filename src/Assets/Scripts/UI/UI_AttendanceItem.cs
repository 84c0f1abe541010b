/*
 * One day cell in the attendance grid. Initialize looks up the item by ItemId and fills in the
 * 1-based day label, amount and sprite, hiding the check mark. SetCheck shows the mark.
 * SetReceiveToday shows the mark, runs a text tween, and then passes the item and amount to its
 * callback.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class UI_AttendanceItem : MonoBehaviour
{
    private int index;

    public string ItemId;
    public int amount;
    public Image ItemImage;
    public Image AttendanceCheckPanel;
    public TextMeshProUGUI AttendanceCheckText;
    public TextMeshProUGUI DayText;
    public TextMeshProUGUI AmountText;

    BaseItemData item;

    public void Initialize(int _index)
    {
        index = _index;
        item = GameDatabase<BaseItemData, ItemDatabase>.Instance.GetObject(ItemId);

        // Day labels are 1-based, so index 0 shows "1일차".
        DayText.text = (index + 1).ToString() + "일차";
        AmountText.text = amount.ToString();
        ItemImage.sprite = Singleton<SpriteData>.Instance.GetData(item.ItemImageName);
        AttendanceCheckPanel.gameObject.SetActive(false);
    }

    public void SetCheck()
    {
        AttendanceCheckPanel.gameObject.SetActive(true);
    }

    public void SetReceiveToday(System.Action<BaseItemData, int> OnEndCallback)
    {
        AttendanceCheckPanel.gameObject.SetActive(true);
        // The tween's target is the label's current text, so it works mainly as a 0.8-second wait
        // before the callback fires.
        AttendanceCheckText.DOText(AttendanceCheckText.text, 0.8f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (OnEndCallback != null)
            {
                OnEndCallback(item, amount);
                return;
            }
        });
    }

    public BaseItemData GetTodayReward()
    {
        return item;
    }
}
