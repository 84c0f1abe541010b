/*
 * Shows a dropped item in the world. It fades in while sliding down, plays a sound and particles,
 * lingers, fades out, then reports the loot and returns itself to the object pool.
 */
using UnityEngine;
using DG;
using DG.Tweening;
using System;

public class DropItem : MonoBehaviour
{
    public SpriteRenderer itemSprite;
    public ParticleSystem dropEffect;
    public float ExistTime = 3f;
    public float DisappearTime = 1f;
    public float DropDistance = 0.1f;
    public bool PoolObjectOnDisappeared = true;
    public Action OnDropItemPickUp;

    BaseItemData item;
    /// <summary>
    /// Returns this so the call can chain straight into Show.
    /// </summary>
    public DropItem SetupItem(string item_id, Vector3 drop_position)
    {
        item = ItemDatabase.Instance.GetObject(item_id);
        itemSprite.sprite = SpriteData.Instance.GetData(item.ItemImageName);
        transform.position = drop_position;

        return this;
    }

    public void Show()
    {
        itemSprite.color = new Color(1f, 1f, 1f, 0f);
        gameObject.SetActive(true);

        itemSprite.DOFade(1f, 0.2f);
        // From() makes the tween start at local Y DropDistance and end at the current height. With
        // the defaults, the item stays on screen for 0.2 + 3 + 1 = 4.2 seconds before
        // OnDisappeared runs.
        transform.DOLocalMoveY(DropDistance, 0.2f).From().OnComplete(() => {
            AudioManager.Instance.PlaySFX(SFX.ITEM_DROP, 1f);
            dropEffect.Play();
            itemSprite.DOFade(0f, DisappearTime).SetDelay(ExistTime).OnComplete(OnDisappeared);
        });
    }

    void OnDisappeared()
    {
        if (GameUIManager.Instance != null)
        {
            GameUIManager.Instance.ShowLootedItem(item.DataID, TranslateTextDataManager.Instance.GetNonParamText(item.NameTextId));
        }

        // Deactivated before OnDropItemPickUp and pooling, so the object is already hidden when
        // other code reacts.
        gameObject.SetActive(false);
        if (OnDropItemPickUp != null)
        {
            OnDropItemPickUp();
        }

        if (PoolObjectOnDisappeared && ObjectPool.current != null)
        {
            ObjectPool.current.PoolObject(this.gameObject);
        }
    }
}
