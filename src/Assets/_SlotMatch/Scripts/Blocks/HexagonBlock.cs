/*
 * One cell of the hexagonal board. It holds the cell's level (0 means no piece), its neighbor
 * links, cube coordinates, an optional BlockBuffer, and the outline, edge effect and cover visuals
 * around a child MonsterBlock that draws the piece. Level changes go through SetBlockLevel, which
 * updates the text and raises OnSetBlock; the clear, move and break methods drive monsterBlock
 * separately. MakeMatchedBlockList marks cells as visited and nothing here unmarks them, so
 * visited must be reset before each new search. Two buffer references are kept: currentBuffer
 * decides emptiness and breakability, while tempBuffer drives the break animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HexagonBlock : HXCommandActor
{
    #region Public variables

    /// <summary>
    /// Set through the SetMergeBase methods; Start turns it off and hides the outline.
    /// </summary>
    public bool IsMergeBase = true;

    /// <summary>
    /// Adjacent cells; Start only logs a warning when this list is empty, and the neighbor searches
    /// then find nothing.
    /// </summary>
    public List<NeighborBlock> neighbors = new List<NeighborBlock>();

    public int BlockLevel { get { return blockLevel; } }
    public Color BlockColor { get { return blockImage.color; } }

    /// <summary>
    /// 0 means empty; UpgradeBlockLevelImmediate caps it at 7 and DowngradeBlockLevelImmediate
    /// keeps it at least 1.
    /// </summary>
    private int blockLevel;

    public Image blockImage;
    public Image BlockOutlineImage;

    public Image CoverImage;
    public RawImage blockEdgeEffectImage;

    public MonsterBlock monsterBlock;

    public bool IsClickable = true;

    public Text blockDataText;
    /// <summary>
    /// Cube coordinates used by SearchRelativeDepth to measure hex distance.
    /// </summary>
    public Vector3 coordnates;
    /// <summary>
    /// Set by MakeMatchedBlockList and never cleared in this class.
    /// </summary>
    public bool visited;
    /// <summary>
    /// Hex distance to the base cell, recorded when this cell joins a match list.
    /// </summary>
    public int relativeDepth;
    public bool selected;

    public BlockBuffer currentBuffer;
    public BlockInterfaceHandler button;

    #endregion

    #region Private variables

    /// <summary>
    /// Second reference to the buffer. It survives BreakBufferImmediate, which clears only
    /// currentBuffer, so the break animation can still play later.
    /// </summary>
    private BlockBuffer tempBuffer;

    #endregion

    public Action<int> OnSetBlock;

    #region Public functions

    /// <summary>
    /// Uses the child named "MonsterBlock" when none is assigned, copies IsClickable to the button,
    /// and starts both the cell and its monster at level 0 with no animation.
    /// </summary>
    void Awake()
    {
        if(monsterBlock == null)
        {
            monsterBlock = transform.Find("MonsterBlock").GetComponent<MonsterBlock>();
        }

        button.IsEnable = IsClickable;

        SetBlockLevel(0);
        monsterBlock.SetLevel(0, false);
    }

    void Start()
    {
        if (neighbors == null || neighbors.Count == 0)
        {
            Debug.LogWarning(this.gameObject.name + " : 이웃한 블록이 설정되지 않았습니다.");
        }

        SetMergeBaseImmediate(false);

        blockDataText.enabled = false;
    }

    /// <summary>
    /// This overload takes the edge effect color from the monster's edge image; the next one takes
    /// it from the caller.
    /// </summary>
    public void SetMergeBaseImmediate(bool enable)
    {
        IsMergeBase = enable;

        blockEdgeEffectImage.color = monsterBlock.edgeImage.color;
        BlockOutlineImage.gameObject.SetActive(enable);
    }

    public void SetMergeBaseImmediate(bool enable, Color color)
    {
        IsMergeBase = enable;

        blockEdgeEffectImage.color = color;
        BlockOutlineImage.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Turning off grows the outline to 1.2 and fades it out over 0.15 s. It then snaps scale and
    /// alpha back so a later enable shows it at full size, hides it, restores the edge color from
    /// the monster edge image and only then calls back. In that path the color argument is not
    /// used. Turning on is immediate.
    /// </summary>
    public void SetMergeBase(bool enable, Color color, Action callback = null)
    {
        IsMergeBase = enable;

        if(enable == false)
        {
            BlockOutlineImage.transform.DOScale(1.2f, 0.15f);
            BlockOutlineImage.DOFade(0.0f, 0.15f).OnComplete(() =>
            {
                BlockOutlineImage.transform.DOScale(1, 0);
                BlockOutlineImage.DOFade(1.0f, 0);
                blockEdgeEffectImage.color = monsterBlock.edgeImage.color;

                BlockOutlineImage.gameObject.SetActive(enable);

                if(callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            BlockOutlineImage.gameObject.SetActive(enable);
            blockEdgeEffectImage.color = color;

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// When showing, alpha fades in over half of playTime while the scale grows over the full
    /// playTime, and the callback fires when the scale ends. For example, playTime 0.4 is opaque at
    /// 0.2 s and calls back at 0.4 s. When hiding, everything is reset at once and the callback
    /// runs before returning.
    /// </summary>
    public void SetCoverImage(bool isShow, Color color, float playTime, Action callback)
    {
        CoverImage.color = color;

        if (isShow == true)
        {
            CoverImage.enabled = isShow;
            // Expects the cover's first child to hold a ParticleSystem, whose start color is
            // tinted to match the cover.
            ParticleSystem ps = CoverImage.transform.GetChild(0).GetComponent<ParticleSystem>();
            ParticleSystem.MainModule mps = ps.main;

            mps.startColor = color;

            ps.Play();
            // Alpha and scale are zeroed first so the fade and scale tweens start from nothing.
            CoverImage.DOFade(0, 0.0f);
            CoverImage.transform.localScale = Vector3.zero;
            CoverImage.DOFade(1, playTime / 2.0f);
            CoverImage.transform.DOScale(1, playTime).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });

            Singleton<AudioManager>.Instance.PlaySFX(SFX.SET_COVERING, 1.0f);
        }
        else
        {
            CoverImage.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();

            CoverImage.DOComplete();
            CoverImage.transform.DOComplete();
            CoverImage.DOFade(0, 0.0f);
            CoverImage.transform.localScale = Vector3.zero;
            CoverImage.enabled = isShow;

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Takes effect only when no buffer is set; a second buffer is ignored while one is present.
    /// </summary>
    public void AddBlockBuffer(BlockBuffer buffer)
    {
        if (currentBuffer == null)
        {
            tempBuffer = buffer;
            currentBuffer = buffer;
            buffer.SetBuffer(this);
        }
    }

    /// <summary>
    /// Drops only currentBuffer, so IsEmptyBlock can become true while tempBuffer still waits for
    /// its break animation.
    /// </summary>
    public void BreakBufferImmediate()
    {
        currentBuffer = null;
    }

    /// <summary>
    /// Plays the break only while the buffer object is still active, then forgets it so the break
    /// runs once.
    /// </summary>
    public void BreakBufferAnimation()
    {
        if (tempBuffer != null && tempBuffer.gameObject.activeSelf == true)
        {
            tempBuffer.BreakBlockBuffer();
            tempBuffer = null;
        }
    }

    public bool IsBufferBreakable()
    {
        return currentBuffer != null && currentBuffer.gameObject.activeSelf == true && currentBuffer.IsBreakable == true;
    }

    public bool IsBuffExist()
    {
        return currentBuffer != null && currentBuffer.gameObject.activeSelf == true;
    }

    public void SetBlockColor(Color color)
    {
        blockImage.color = color;
        blockEdgeEffectImage.color = color;
    }

    public void SetEdgeColor(Color color)
    {
    }

    public void SetBlockLevel(int level)
    {
        blockLevel = level;
        blockDataText.text = blockLevel.ToString();

        if(OnSetBlock != null)
        {
            OnSetBlock(level);
        }
    }

    public bool IsEmptyBlock()
    {
        return blockLevel == 0 && IsBuffExist() == false;
    }

    public bool IsNeighbor(HexagonBlock block)
    {
        for (int i = 0; i < neighbors.Count; i++)
        {
            if (neighbors[i].block == block)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passing 0 asks whether any neighbor has level 0, which ignores buffers, unlike IsEmptyBlock.
    /// </summary>
    public bool IsNeighborLevel(int level)
    {
        for (int i = 0; i < neighbors.Count; i++)
        {
            if (neighbors[i].block.blockLevel == level)
            {
                return true;
            }
        }

        return false;
    }

    public int GetNonEmptyNeighborCount()
    {
        int result = 0;
        for (int i = 0; i < neighbors.Count; i++)
        {
            if (neighbors[i].block.blockLevel > 0)
            {
                ++result;
            }
        }

        return result;
    }

    /// <summary>
    /// Depth-first flood fill over neighbors that have level _blockLevel. Each matching cell is
    /// inserted at the front and records its distance to baseBlock. Non-matching cells are marked
    /// visited too, so they are not checked again from another side. It returns false only for an
    /// already visited cell, so the return value does not say whether this cell matched. Example:
    /// base, A and B all at level 3 and chained gives [B, A, base].
    /// </summary>
    public bool MakeMatchedBlockList(HexagonBlock baseBlock, int _blockLevel, ref List<HexagonBlock> list, HexagonBlock prevBlock)
    {
        if (visited == true)
        {
            return false;
        }

        bool valid = false;
        if (this.blockLevel == _blockLevel)
        {
            list.Insert(0, this);
            relativeDepth = SearchRelativeDepth(baseBlock);
            valid = true;
        }

        visited = true;

        if (valid == true)
        {
            for (int i = 0; i < neighbors.Count; i++)
            {
                if (neighbors[i].block != prevBlock)
                {
                    neighbors[i].block.MakeMatchedBlockList(baseBlock, _blockLevel, ref list, this);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Hex distance in cube coordinates is half the sum of the absolute differences. For example,
    /// (0,0,0) to (2,-1,-1) gives (2+1+1)/2 = 2.
    /// </summary>
    public int SearchRelativeDepth(HexagonBlock target)
    {
        return (int)(Mathf.Abs(coordnates.x - target.coordnates.x) + Mathf.Abs(coordnates.y - target.coordnates.y) + Mathf.Abs(coordnates.z - target.coordnates.z)) / 2;
    }

    /// <summary>
    /// At level 7 the level stays 7, but the text still refreshes and OnSetBlock still fires.
    /// Prefixes.LevelColors is indexed up to 7.
    /// </summary>
    public int UpgradeBlockLevelImmediate()
    {
        ++blockLevel;

        if (blockLevel > 7)
        {
            blockLevel = 7;
        }

        SetEdgeColor(Prefixes.LevelColors[blockLevel]);
        SetBlockLevel(blockLevel);

        return blockLevel;
    }

    /// <summary>
    /// Because of the lower clamp, an empty cell at level 0 comes out at level 1.
    /// </summary>
    public int DowngradeBlockLevelImmediate()
    {
        --blockLevel;
        if (blockLevel < 1)
        {
            blockLevel = 1;
        }

        SetEdgeColor(Prefixes.LevelColors[blockLevel]);
        SetBlockLevel(blockLevel);

        return blockLevel;
    }

    /// <summary>
    /// With an active buffer it drops only the buffer reference and keeps the level; otherwise it
    /// sets the level to 0.
    /// </summary>
    public void ClearImmediate()
    {
        if (currentBuffer != null && currentBuffer.gameObject.activeSelf == true)
        {
            BreakBufferImmediate();
            Debug.Log("버퍼가 있어 클리어 할 수 없음");
        }
        else
        {
            SetBlockLevel(0);
        }
    }

    /// <summary>
    /// Checks tempBuffer, so a cell still counts as buffered here after BreakBufferImmediate until
    /// the animation has run. In that case it breaks a breakable buffer, leaves the monster alone
    /// and calls back at once. Otherwise the monster plays a clear effect tinted by _blockLevel and
    /// calls back from it. blockLevel itself is not changed here.
    /// </summary>
    public void ClearBlock(int _blockLevel, Action ClearEndCallback = null)
    {
        if (tempBuffer != null && tempBuffer.gameObject.activeSelf == true)
        {
            if (tempBuffer.IsBreakable == true)
            {
                BreakBufferAnimation();
            }

            if (ClearEndCallback != null)
            {
                ClearEndCallback();
            }
        }
        else
        {
            monsterBlock.StartClearEffect(Prefixes.LevelColors[_blockLevel], ClearEndCallback);
        }
    }

    /// <summary>
    /// The monster slides to the target cell, then is cleared and snapped back to its own cell's
    /// local origin so that it is ready for reuse. With punchScale, the target's monster scales to
    /// 0.75 over 0.15 s before the callback. Buffered cells take the same shortcut as ClearBlock
    /// and also hide the cover.
    /// </summary>
    public void MoveClearBlock(int _blockLevel, HexagonBlock to, bool punchScale, Action EndCallback)
    {
        if (tempBuffer != null && tempBuffer.gameObject.activeSelf == true)
        {
            if (tempBuffer.IsBreakable == true)
            {
                BreakBufferAnimation();
            }

            SetCoverImage(false, Color.white, 0, null);

            if (EndCallback != null)
            {
                EndCallback();
            }
        }
        else
        {
            monsterBlock.MoveToAnimation(to.transform.position, () =>
            {
                SetCoverImage(false, Color.white, 0, null);
                monsterBlock.SetLevel(0, false);
                monsterBlock.transform.localPosition = Vector3.zero;

                Singleton<AudioManager>.Instance.PlaySFX(SFX.BLOCK_MOVE_MERGE, 1.0f);

                if (punchScale == true)
                {
                    to.monsterBlock.transform.DOScale(0.75f, 0.15f).OnComplete(() =>
                    {
                        if (EndCallback != null)
                        {
                            EndCallback();
                        }
                    });
                }
                else
                {
                    if (EndCallback != null)
                    {
                        EndCallback();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Zeroes the level even when a buffer is present. currentBuffer is dropped first, and the
    /// still-active tempBuffer then plays its break.
    /// </summary>
    public void ForceClearImmediate()
    {
        SetBlockLevel(0);
        BreakBufferImmediate();
        BreakBufferAnimation();
        currentBuffer = null;
    }

    /// <summary>
    /// Hides the monster at once and plays the clear effect in the color of the current level;
    /// blockLevel is not changed.
    /// </summary>
    public void BreakBlock()
    {
        monsterBlock.SetLevel(0, false);
        monsterBlock.StartClearEffect(Prefixes.LevelColors[blockLevel], null);
    }

    public void Shake()
    {
        // Finishing earlier tweens first stops repeated shakes from adding their offsets together.
        monsterBlock.transform.DOComplete();
        monsterBlock.transform.DOShakePosition(0.3f, new Vector3(15, 15, 1), 20, 90);
    }    

    public void UpdateUI()
    {
        monsterBlock.UpdateUI();
    }

    #endregion
}
