/*
 * Keeps a stack of MenuUIItem pages in which only the top page is visible. AddUI hides the current
 * top and shows the new page. Back returns to the previous page but never pops the first one, and
 * First unwinds to the first page. The back button shows only while more than one page is stacked,
 * and OnMenuStackChanged receives the new top after each change.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuNavigationBarController : MonoBehaviour {

	public Button backButton;
	public Button closeButton;
	public Image IconImage;
	public TextMeshProUGUI TitleText;

	public bool UseIcon = true;

	public bool UseBackToFirstOnDisable;

	public Action OnClose;
	public Action<MenuUIItem> OnMenuStackChanged;
	Stack<MenuUIItem> menuItemStack = new Stack<MenuUIItem>();


	private void Start()
	{
		if(UseIcon == false)
		{
			IconImage.gameObject.SetActive(false);

			// Without the icon, the title's left offset is zeroed so the title takes its place.
			TitleText.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
		}
	}

	public void SetIcon(Sprite _sprite)
	{
		IconImage.sprite = _sprite;
	}

	public void Close()
	{
		OnClose?.Invoke();
		Singleton<UIController>.Instance.CloseUI();
	}

	public void Back(bool _changeEventCall)
	{
		// With a single page nothing is popped, but the event still fires with that page when
		// _changeEventCall is true.
		if (menuItemStack.Count > 1)
		{
			menuItemStack.Peek().Hide();
			menuItemStack.Pop();
			menuItemStack.Peek().Show();

			if (menuItemStack.Count <= 1)
				backButton.gameObject.SetActive(false);
		}

		if (_changeEventCall)
			OnMenuStackChanged?.Invoke(menuItemStack.Peek());
	}

	public void Back()
	{
		Back(true);
	}

	public void AddUI(MenuUIItem item)
	{
		if (menuItemStack.Count > 0)
		{
			menuItemStack.Peek().Hide();
		}

		menuItemStack.Push(item);
		item.Show();

		if (menuItemStack.Count > 1)
			backButton.gameObject.SetActive(true);

		OnMenuStackChanged?.Invoke(menuItemStack.Peek());
	}

	public void OnBackButtonPressed()
	{
		// On the first page, the back button closes the whole menu instead.
		if (menuItemStack.Count <= 1)
		{
			Close();
		}
		else
		{
			Back();
		}
	}

	public void First()
	{
		// Pops without events, then raises one event for the first page.
		while (menuItemStack.Count > 1)
			Back(false);

		if (menuItemStack.Count > 0)
			OnMenuStackChanged?.Invoke(menuItemStack.Peek());
	}

	void OnDisable()
	{
		if (UseBackToFirstOnDisable)
		{
			First();
		}
	}

	public int Count()
	{
		return menuItemStack.Count;
	}
}
