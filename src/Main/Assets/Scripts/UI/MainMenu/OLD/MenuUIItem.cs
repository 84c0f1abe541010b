/*
 * Is one page in MenuNavigationBarController's stack. A Default page pushes itself in Awake; any
 * other page hides itself. Show can slide the page down from one own height above its rest
 * position. Enabling the page sends OnMenuItemEnable up the hierarchy.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class MenuUIItem : MonoBehaviour
{
	public MenuNavigationBarController menuController;
	public bool Default;
	public bool UseTweeningOnShow;
	public float TweeningDuration = 0.5f;

	private void Awake()
	{
		if (Default == false)
		{
			Hide();
		}
		else
		{
			menuController.AddUI(this);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);

		if (UseTweeningOnShow)
		{
			transform.DOLocalMoveY(GetComponent<RectTransform>().rect.height, TweeningDuration).From(true).SetEase(Ease.InOutBack);
		}
	}

	void OnEnable()
	{
		gameObject.SendMessageUpwards("OnMenuItemEnable", SendMessageOptions.DontRequireReceiver);
	}
}
