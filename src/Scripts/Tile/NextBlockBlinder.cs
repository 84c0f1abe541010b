/*
 * Smoke overlay that covers the next-block preview for a number of turns. Play activates it,
 * registers its turn-end handler, shows the remaining count, and stretches it over the first next
 * block's parent before fading and scaling the smoke in. Each turn end while active decrements the
 * count and calls Stop at zero. Stop unsubscribes, starts a fade-out and returns the object to the
 * pool.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NextBlockBlinder : MonoBehaviour
{
    public Image SmokeImage;
    public Text TurnRemainText;
    public int turnRemainCount;
    public RectTransform TargetUI;

    private void Awake()
    {
        PlayManager.Instance.OnTurnEndAction += OnTurnEnd;
    }

    public void Play(int turn_count)
    {
        gameObject.SetActive(true);
        // Removing before adding keeps exactly one subscription, even though Awake already
        // subscribed, so a reused instance does not count turns twice.
        PlayManager.Instance.OnTurnEndAction -= OnTurnEnd;
        PlayManager.Instance.OnTurnEndAction += OnTurnEnd;

        turnRemainCount = turn_count;
        UpdateTurnRemainCount();
        // The overlay is parented to the container of the first next-block entry.
        TargetUI = (RectTransform)NextBlockManager.Instance.nextBlocks[0].transform.parent;
        transform.SetParent(TargetUI, false);

        
        RectTransform rt = transform as RectTransform;
        RectTransform parent = transform.parent as RectTransform;

        // Pixel offsets become anchor fractions. With a parent 200 wide, an anchorMin.x of 0 and
        // an offsetMin.x of 20, the new anchor is 0.1. Zeroing the offsets afterwards keeps the
        // same rect, now scaling with the parent.
        Vector2 newAnchorsMin = new Vector2(rt.anchorMin.x + rt.offsetMin.x / parent.rect.width,
                                                   rt.anchorMin.y + rt.offsetMin.y / parent.rect.height);
        Vector2 newAnchorsMax = new Vector2(rt.anchorMax.x + rt.offsetMax.x / parent.rect.width,
                                            rt.anchorMax.y + rt.offsetMax.y / parent.rect.height);

        rt.anchorMin = newAnchorsMin;
        rt.anchorMax = newAnchorsMax;

        rt.offsetMax = rt.offsetMin = new Vector2(0, 0);
        
        SmokeImage.DOFade(1f, 1f);
        transform.localScale = Vector3.one;
        // From() tweens the smoke from scale 0 up to its current scale.
        SmokeImage.transform.DOScale(0f, 0.5f).From();
    }

    void OnTurnEnd()
    {
        // Inactive instances ignore turn ends.
        if( gameObject.activeSelf )
        {
            turnRemainCount--;
            UpdateTurnRemainCount();
            if ( turnRemainCount <= 0)
            {
                Stop();
            }
        }        
    }
    
    void UpdateTurnRemainCount()
    {
        TurnRemainText.text = turnRemainCount.ToString();
    }

    public void Stop()
    {
        PlayManager.Instance.OnTurnEndAction -= OnTurnEnd;
        
        // The fade completes by deactivating the object, while the pooling call below runs at
        // once.
        SmokeImage.DOFade(0f, 2f).OnComplete(()=> {
            gameObject.SetActive(false);
        });
        ObjectPool.current.PoolObject(gameObject);

    }
}
