/*
 * Shows the sprite for an asset type on the required Image. The sprite is looked up from the
 * SpriteData singleton at Start and again whenever ChangeType is called.
 */
using UnityEngine;
using UnityEngine.UI;
 
[RequireComponent(typeof(Image))]
public class AssetTypeImage : MonoBehaviour
{
    private Image image;
    public AssetType type ;
    private void Awake()
    {
        image = GetComponent<Image>();
        
    }

    private void Start()
    {
        ChangeType(type);
    }

    public void ChangeType(AssetType _type)
    {
        type = _type;
        // Without a SpriteData instance the sprite is cleared rather than left showing the
        // previous type.
        if (Singleton<SpriteData>.Instance != null)
        {
            image.sprite = Singleton<SpriteData>.Instance.GetAssetSpriteByType(type);
        }
        else
        {
            image.sprite = null;
        }
    }
}
