/*
 * Shows short toast messages by cycling through a fixed pool of popups, each displayed for three
 * seconds. With three popups, calls use slots 0, 1 and 2, then 0 again, so a new toast reuses the
 * oldest slot. NotEnoughToasts builds a fixed Korean message: the subject phrase for the type,
 * then a shared suffix.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToastPopupManager : Singleton<ToastPopupManager>
{
	public UI_ToastPopup[] Popups;
	public Transform InitPosition;

	private int index;

	private void Awake()
	{
		for (int i = 0; i < Popups.Length; i++)
		{
			Popups[i].Initialize(InitPosition);
		}
	}

	public void Show(string contentText)
	{
		Popups[index].Show(contentText, 3f);

		index++;

		if (index >= Popups.Length)
		{
			index = 0;
		}
	}

	public void NotEnoughToasts(CostType type)
	{
		// A type not listed leaves the prefix empty, so only the suffix is shown.
		string _type = string.Empty;

		switch (type)
		{
			case CostType.GOLD:
				_type = "금화가";
				break;
			case CostType.GEM:
				_type = "보석이";
				break;
			case CostType.SOUL_CRYSTAL:
				_type = "소울 크리스탈이";
				break;
			case CostType.AP:
				_type = "행동력이";
				break;
			case CostType.HP:
				_type = "체력이";
				break;
			case CostType.SP:
				_type = "SP가";
				break;
			case CostType.MANA:
				_type = "마나가";
				break;
		}

		Show(_type + "부족합니다.");
	}

	public void NotEnoughToasts(AssetType type)
	{
		string _type = string.Empty;

		switch (type)
		{
			case AssetType.GOLD:
				_type = "금화가";
				break;
			case AssetType.GEM:
				_type = "보석이";
				break;
			case AssetType.SOUL_CRYSTAL:
				_type = "소울 크리스탈이";
				break;
			case AssetType.LUMBER:
				_type = "나무가";
				break;
			case AssetType.IRONORE:
				_type = "철광석이";
				break;
			case AssetType.SOUL_FRAGMENTS:
				_type = "소울 크리스탈 조각이";
				break;
			case AssetType.SKULL_COIN:
				_type = "해골주화가";
				break;
			case AssetType.KITCHEN_TOOL:
				_type = "조리 도구가";
				break;
			case AssetType.ARCANA_ENERGY:
				_type = "아르카나 에너지가";
				break;
		}

		Show(_type + "부족합니다.");
	}
}
