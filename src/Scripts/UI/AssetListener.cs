/*
 * Shows the amount of one asset type and sets its icon. Start pushes the current value once, and
 * the text then updates on each DataController change for that type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AssetListener : MonoBehaviour
{
	public AssetType assetType;
	public Image AssetTypeImage;
	public TextMeshProUGUI amountText;

	// Start is called before the first frame update
	void Start()
	{
		if (AssetTypeImage != null)
		{
			AssetTypeImage.sprite = Singleton<SpriteData>.Instance.GetAssetSpriteByType(assetType);
		}

		Singleton<DataController>.Instance.AddAssetValueChangeListener(OnAssetChange);
		OnAssetChange(assetType, Singleton<DataController>.Instance.assets[assetType]);
	}

	private void OnAssetChange(AssetType type, int amount)
	{
		// Changes to any other asset type are ignored.
		if (assetType == type)
		{
			amountText.text = amount.ToString();
		}
	}
}
