/*
 * Collects child TabObjects on the first enable, numbers them 0 to n-1 and subscribes to their
 * selection events, then selects the first tab at Start. Any selected tab calls OnTabSelected,
 * which deactivates all the others.
 */
using UnityEngine;

public class TabPanel : MonoBehaviour
{

	public int Count
	{
		get
		{
			if (tabs != null)
			{
				return tabs.Length;
			}
			else
			{ return 0; }
		}
	}

	public int currentTabIndex = 0;


	private TabObject[] tabs;
	private bool Inited = false;

	private void OnEnable()
	{
		if (!Inited)
			Initialize();
	}

	private void Initialize()
	{
		// GetComponentsInChildren skips inactive objects by default; if none are found, Inited
		// stays false and the search repeats on the next enable.
		tabs = GetComponentsInChildren<TabObject>();
		int i = 0;

		foreach (var tab in tabs)
		{
			tab.thisPanel = this;
			tab.OnTabSelect += OnTabSelected;
			tab.Index = i;
			++i;
			
		}

		if (i > 0)
		{
			Inited = true;
		}
	}

	public void Start()
	{
		if ( Count > 0)
		{
			tabs[0].OnTabButtonClick();
		}
	}
	/// <summary>
	/// Selection goes through the tab's own click handler, which calls back into OnTabSelected.
	/// </summary>
	public void TabSelect( int tabIndex)
	{
		currentTabIndex = tabIndex;
		foreach ( var tab in tabs)
		{
			if ( tab.Index == tabIndex)
			{
				tab.OnTabButtonClick();
				break;
			}
		}
		
	}

	public void OnTabSelected(int tabIndex)
	{
		currentTabIndex = tabIndex;
		foreach (var tab in tabs)
		{
			if (tab.Index != tabIndex)
			{
				tab.OnTabDeactive();
			}
		}
	}

}
