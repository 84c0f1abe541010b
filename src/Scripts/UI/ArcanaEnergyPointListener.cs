/*
 * Shows the current energy, optionally as current/max, and a gauge for progress toward the next
 * refill. It polls ArcanaEnergyManager every 0.5 s. The polling coroutine stops when the object is
 * disabled. OnEnable restarts it only after Start has run, because Start launches the first one
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArcanaEnergyPointListener : MonoBehaviour
{
	public Image AssetTypeImage;
	public Image WaitTimeGage;
	public TextMeshProUGUI amountText;
	public bool ShowCurrentAndMax = true;

	bool Initialized;

	// Start is called before the first frame update
	void Start()
	{
		if (AssetTypeImage != null)
		{
			AssetTypeImage.sprite = Singleton<SpriteData>.Instance.GetAssetSpriteByType(AssetType.ARCANA_ENERGY);
		}

		Singleton<DataController>.Instance.AddAssetValueChangeListener(OnAssetChange);
		OnAssetChange(AssetType.ARCANA_ENERGY, Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY]);
		StartCoroutine(ieTimeCheck());
		Initialized = true;
	}

	private void OnAssetChange(AssetType type, int amount)
	{
		if (type == AssetType.ARCANA_ENERGY)
		{
			if (ShowCurrentAndMax)
			{
				// MaxEnergy is read again on each change, so a level-up shows up the next time
				// energy changes.
				amountText.text = amount.ToString() + '/' + Singleton<ArcanaEnergyManager>.Instance.MaxEnergy.ToString();
			}
			else
			{
				amountText.text = amount.ToString();
			}
		}
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
	private void OnEnable()
	{
		if (Initialized)
		{
			StartCoroutine(ieTimeCheck());
		}
	}

	private IEnumerator ieTimeCheck()
	{
		var remainSecond = 0;
		while (true)
		{
			remainSecond = Singleton<ArcanaEnergyManager>.Instance.GetRemainSecondsToNextRefill();
			if (WaitTimeGage != null)
			{
				// Fill is the elapsed part of the interval. For example, 45 s remaining of 180
				// gives 1 - 0.25 = 0.75.
				WaitTimeGage.fillAmount = 1f - ((float)remainSecond / (float)Singleton<ArcanaEnergyManager>.Instance.EnergyRefillTimeSec);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
}
