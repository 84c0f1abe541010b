/*
 * One tab in a TabPanel. A click shows tabContent and, once the panel has subscribed to
 * OnTabSelect, sends this tab's Index so the panel deactivates the other tabs. The tab then
 * applies its selected sprite or color to the button and labels. OnTabDeactive applies the
 * unselected look and hides the content.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class TabObject : MonoBehaviour
{
    [HideInInspector]
    public TabPanel thisPanel;

    /// <summary>
    /// Stays -1 until TabPanel numbers its tabs during initialization.
    /// </summary>
    public int Index = -1;

    public bool Selected = false;

    public Button tabButton;

    // 탭 버튼의 Text
    public Text tabButtonText;


    public TextMeshProUGUI tabButtonTextTMP;
    // 탭 버튼의 배경색
    public Color SelectedButtonColor = Color.white;

    [Header("-- 탭 버튼 색상 변화 사용 시 --")]
    public Color SelectedTextColor;
    public Color UnselectedTextColor;
    public Color UnselectedButtonColor;

    [Header("-- 탭 버튼 스프라이트 교체 사용 시 --")]
    public Sprite SelectedSprite;
    public Sprite UnselectedSprite;

    // 이 탭 비활성화시 같이 비활성화 되야할 UI의 GameObject
    public GameObject tabContent;

    public bool UseTabButtonSprite;

    public event Action<int> OnTabSelect;

    private void Awake()
    {
        
    }

	public void OnTabButtonClick()
	{
		tabContent.SetActive(true);

		// Without a subscriber, the content is shown but the tab is neither marked selected nor
		// restyled.
		if (OnTabSelect != null)
		{
			// This is invoked before the tab restyles itself, so the panel resets the other tabs
			// first.
			OnTabSelect(Index);
			Selected = true;
			if (UseTabButtonSprite)
            {
				tabButton.image.sprite = SelectedSprite;
			}
            else
            {
				tabButton.image.color = SelectedButtonColor;
			}

			if (tabButtonText != null)
			{
				tabButtonText.color = SelectedTextColor;
			}

			if (tabButtonTextTMP != null)
			{
				tabButtonTextTMP.color = SelectedTextColor;
			}

			// As the last sibling, this tab is drawn above the others under the same parent.
			transform.SetAsLastSibling();
		}
	}

    public void OnTabDeactive()
    {
        Selected = false;
		if (UseTabButtonSprite)
		{
			tabButton.image.sprite = UnselectedSprite;
		}
		else
		{
			tabButton.image.color = UnselectedButtonColor;
		}

		if (tabButtonText != null)
        {
			tabButtonText.color = UnselectedTextColor;
			
		}

        if (tabButtonTextTMP != null)
        {
			tabButtonTextTMP.color = UnselectedTextColor;
		}

        tabContent.SetActive(false);

    }
}
