/*
 * Shows highlight overlays on hexagon cells. AddPreviewBlock puts a twinkling preview overlay on
 * each empty, unselected neighbor of a target cell. AddGuideBlock puts one non-twinkling overlay
 * on a given cell. Both take instances from ObjectPool, stretch them over the parent cell, grow
 * them from zero scale after visibleDelay, and record them in a list. RemovePreviews and RemoveAll
 * stop the overlay image tweens, hand the objects back to the pool and clear the lists, so
 * overlays should be removed only through these methods to keep the lists in step.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class GuideBlockManager : MonoBehaviour
{
    #region Public variables

    public Transform guideBlockParent;
    public GameObject guideBlockPrefab;

    /// <summary>
    /// Filled by AddPreviewBlock and emptied by both RemovePreviews and RemoveAll; guideBlockList
    /// is emptied only by RemoveAll.
    /// </summary>
    public List<GameObject> previewBlockList = new List<GameObject>();
    public List<GameObject> guideBlockList = new List<GameObject>();

    /// <summary>
    /// Passed to SetTwinkle for preview overlays only; guide overlays use a fixed 0.5 instead.
    /// </summary>
    [Range(0, 1)]
    public float blockFadeValue = 0.5f;

    /// <summary>
    /// Delay before an overlay starts scaling in; previews also pass it to SetTwinkle as their
    /// twinkle delay.
    /// </summary>
    [Range(0, 3)]
    public float visibleDelay = 0.3f;

    #endregion

    #region Private variables

    Tweener fadeTween;

    #endregion

    #region Public functions

    /// <summary>
    /// Adds one overlay per neighbor that IsEmptyBlock reports as empty (level 0 and no active
    /// buffer) and that is not in selectedBlockList. For example, six neighbors with two filled and
    /// one already selected gives three overlays. Cells that already have a preview are not
    /// checked, so calling it twice adds a second overlay to the same cell.
    /// </summary>
    public void AddPreviewBlock(HexagonBlock targetBlock, List<HexagonBlock> selectedBlockList, Color color)
    {
        for (int i = 0; i < targetBlock.neighbors.Count; i++)
        {
            if (targetBlock.neighbors[i].block.IsEmptyBlock() == true &&
                selectedBlockList.Contains(targetBlock.neighbors[i].block) == false)
            {
                HexagonBlock neighborBlock = targetBlock.neighbors[i].block;
                GameObject previewBlock = ObjectPool.current.GetObject(guideBlockPrefab);

                previewBlock.SetActive(true);

                // A pooled object may still carry a scale tween from its last use; completing it
                // first stops that tween from overwriting the zero scale set below.
                previewBlock.transform.DOComplete();
                // Parented without keeping world position, then moved onto the cell's position.
                previewBlock.transform.SetParent(neighborBlock.transform, false);
                previewBlock.transform.position = neighborBlock.transform.position;
                previewBlock.transform.localScale = Vector3.zero;

                // Anchors from 0 to 1 with zero offsets make the overlay fill the parent cell's
                // rect exactly.
                RectTransform rect = previewBlock.GetComponent<RectTransform>();
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.offsetMin = rect.offsetMax = Vector2.zero;

                previewBlock.GetComponent<GuideBlock>().SetTwinkle(true, blockFadeValue, 0.3f, visibleDelay);
                previewBlock.GetComponent<GuideBlock>().ChangeType(GuideBlock.GuideBlockType.PreivewBlock);
                previewBlock.GetComponent<GuideBlock>().SetColor(color);

                // Grows to full size over 0.1 s once the delay has passed; with the default 0.3 s
                // delay it is fully shown at 0.4 s.
                previewBlock.transform.DOScale(1, 0.1f).SetDelay(visibleDelay);
                previewBlockList.Add(previewBlock);
            }
        }
    }

    /// <summary>
    /// Works like a preview, but for the given cell itself: it keeps world position when parented,
    /// does not twinkle, uses fixed twinkle values and goes into guideBlockList.
    /// </summary>
    public void AddGuideBlock(HexagonBlock hexagonBlock, Color color)
    {
        GameObject guideBlock = ObjectPool.current.GetObject(guideBlockPrefab);

        guideBlock.SetActive(true);

        guideBlock.transform.DOComplete();
        guideBlock.transform.SetParent(hexagonBlock.transform, true);
        guideBlock.transform.position = hexagonBlock.transform.position;
        guideBlock.transform.localScale = Vector3.zero;

        RectTransform rect = guideBlock.GetComponent<RectTransform>();

        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = rect.offsetMax = Vector2.zero;

        guideBlock.GetComponent<GuideBlock>().SetTwinkle(false, 0.5f, 0.3f, 0.3f);
        guideBlock.GetComponent<GuideBlock>().ChangeType(GuideBlock.GuideBlockType.GuideBlock);
        guideBlock.GetComponent<GuideBlock>().SetColor(color);

        guideBlock.transform.DOScale(1, 0.1f).SetDelay(visibleDelay);
        guideBlockList.Add(guideBlock);
    }

    /// <summary>
    /// Stops any tween on each overlay's Image before pooling, so a running fade cannot keep
    /// changing an object that is reused later. Guide overlays are left in place.
    /// </summary>
    public void RemovePreviews()
    {
        int count = previewBlockList.Count;
        for(int i = 0; i < count; i++)
        {
            GameObject targetBlock = previewBlockList[i];

            targetBlock.GetComponent<Image>().DOKill();
            ObjectPool.current.PoolObject(targetBlock);
        }

        previewBlockList.Clear();
    }

    /// <summary>
    /// Pools every preview and guide overlay. Only Image tweens are killed here; a leftover
    /// transform scale tween is finished by the DOComplete call when the object is next taken from
    /// the pool.
    /// </summary>
    public void RemoveAll()
    {
        int count = previewBlockList.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject targetBlock = previewBlockList[i];

            targetBlock.GetComponent<Image>().DOKill();
            ObjectPool.current.PoolObject(targetBlock);
        }

        count = guideBlockList.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject targetBlock = guideBlockList[i];

            targetBlock.GetComponent<Image>().DOKill();
            ObjectPool.current.PoolObject(targetBlock);
        }

        previewBlockList.Clear();
        guideBlockList.Clear();
    }

    #endregion
}
