/*
 * Holds one named group of items in a grid and keeps its own height matched to the content.
 * AddItem reparents an item under the grid and then calls Resize. Resize sets the height to the
 * name label plus the rows needed at four items per row, with spacing between rows.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_GroupItemContainer : MonoBehaviour
{
  public string GroupID;
  public TextMeshProUGUI GroupNameText;
  public GridLayoutGroup layoutGroup;
  public RectTransform rectTransform;

  public string GroupName
  {
    get { return GroupNameText.text; }
    set { GroupNameText.text = value; }
  }

  public void Awake()
  {
    rectTransform = GetComponent<RectTransform>();
  }

  public void AddItem(GameObject item)
  {
    item.transform.SetParent(layoutGroup.transform, false);

    Resize();
  }

  public int ItemCount()
  {
    return layoutGroup.transform.childCount;
  }

  public void Resize()
  {
    float height = rectTransform.rect.height;

    // With 9 items there are 3 rows, so the height is label + 3 × cellSize.y + 2 × spacing.y. With
    // 0 items the clamp keeps the spacing term at zero, so the height is the label alone.
    height =
      GroupNameText.GetComponent<
        RectTransform
      >().rect.height +
      layoutGroup.cellSize.y *
      Mathf.CeilToInt((float) ItemCount() / 4) +
      layoutGroup.spacing.y *
      Mathf.Clamp(Mathf.CeilToInt((float) ItemCount() / 4) - 1, 0, 999)
      ;
    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
  }
}
