/*
 * Runs touch selection of hexagon blocks as a stack of modes, each with its own length limit and
 * result callback. SetInterfaceState pushes a mode; ModePop removes the top one, calls its
 * callback and restores the mode below. Input comes from the block handlers: pointer down starts a
 * fresh selection, entering blocks while dragging extends it, and pointer up either completes it,
 * passing the list to the top callback, or cancels it. In block-putting mode, guide and preview
 * blocks colored by the upcoming numbers trace the path, and Update shows whether a release would
 * confirm or cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One pushed mode, restored as the current mode and limit when the states above it are popped.
/// </summary>
public struct BlockInterfaceState
{
    public BlockInterfaceManager.Mode mode;
    public int dragLength;
    public System.Action<bool, List<HexagonBlock>> onSelectedCallback;

    public BlockInterfaceState(BlockInterfaceManager.Mode _mode, int _dragLength, System.Action<bool, List<HexagonBlock>> _onSelectedCallback)
    {
        mode = _mode;
        dragLength = _dragLength;
        onSelectedCallback = _onSelectedCallback;
    }
}

public class BlockInterfaceManager : Singleton<BlockInterfaceManager>
{
    public enum Mode
    {
        BLOCK_PUTTING,
        // 다음 블럭 놓기 모드, 띄울 다음 숫자는 NextBlockManager에서 결정합니다.
        // Level에 따른 Color가 지정되어 이미 Block Object가 존재, 해당 Block Component의 Color를 자유롭게 접근 가능.
        // 특정 블럭 선택 모드
        // Level에 상관없이 이미 생성된 Block Object 존재.
        BLOCK_SELECT,
        BLOCK_EMPTY_SELECT,
        SELECT_ANYWHERE,
        /// <summary>
        /// WAIT matches no branch in BlockPress or AddBlock, so presses select nothing.
        /// </summary>
        WAIT
    }
    public GuideBlockManager guideBlockManager;
    public TouchParticleController touchParticle;
    public Mode currentMode = Mode.WAIT;
    private List<HexagonBlock> selectedBlockList = new List<HexagonBlock>();
    [Range(0f, 2f)]
    public float DragCancelRange = 0.4f;
    public Camera CanvasCamera;

    private Stack<BlockInterfaceState> modeStack = new Stack<BlockInterfaceState>();

    /// <summary>
    /// SetInterfaceState sets this true. Only ModePop on an empty stack sets it false, so popping
    /// the last mode leaves it true with the mode at WAIT.
    /// </summary>
    private bool IsEnabled = false;
    public bool EnableInterface
    {
        get { return IsEnabled; }
        set { IsEnabled = value; }
    }

    private bool IsDragging = false;
    /// <summary>
    /// Set only in the block-putting branch of BlockPress, so drags can begin only in that mode;
    /// the other modes select on a press alone.
    /// </summary>
    private bool CanDrag = false;

    /// <summary>
    /// Copied from NextBlockManager at press time; entry k supplies the level whose color marks
    /// path index k, so it needs at least DragLengthLimit entries.
    /// </summary>
    private int[] CurrentLevelNumerList;

    public int DragLengthLimit
    {
        get;set;
    }

    public System.Action OnCanceled;

    public System.Action OnDragStartAction;

    /// <summary>
    /// Enabling pushes a new state and clears any current selection. Disabling pops the top state,
    /// which calls its callback with false and no list.
    /// </summary>
    public void SetInterfaceState(bool enabled, Mode mode, int dragLength = 0, System.Action<bool, List<HexagonBlock>> endCallback = null)
    {
        // enable
        if (enabled)
        {
            BlockInterfaceState state = new BlockInterfaceState(mode, dragLength, endCallback);
            modeStack.Push(state);

            currentMode = mode;
            DragLengthLimit = dragLength;

            EnableInterface = enabled;

            Clear(true);
        }
        // disable
        else
        {
            ModePop();
        }
    }

    /// <summary>
    /// 직전에 호출한 sertInterfaceState의 설정을 취소합니다.
    /// </summary>
    public void CancelLast()
    {
        ModePop();
    }


    /// <summary>
    /// The popped state's callback receives result and list. Afterwards, the mode and limit come
    /// from the new top, or the mode becomes WAIT when none remain. With nothing to pop, the
    /// interface is disabled instead.
    /// </summary>
    private void ModePop(bool result = false, List<HexagonBlock> list = null)
    {
        if (modeStack.Count > 0)
        {
            var poped = modeStack.Pop();

            if (poped.onSelectedCallback != null)
            {
                poped.onSelectedCallback(result, list);
            }

            if(modeStack.Count > 0)
            {
                currentMode = modeStack.Peek().mode;
                DragLengthLimit = modeStack.Peek().dragLength;
            }
            else
            {
                currentMode = Mode.WAIT;
            }

        }
        else
        {
            EnableInterface = false;
        }
    }

    public void OnDragStart(GameObject startingPoint)
    {
        if (!EnableInterface) return;

        // Only a press that passed CheckPushable allows a drag; a second begin-drag during a drag
        // does nothing.
        if (!IsDragging && CanDrag)
        {
            IsDragging = true;

            if(OnDragStartAction != null)
            {
                OnDragStartAction();
            }
        }
    }

    public void OnPointerDown(GameObject obj)
    {
        if (!EnableInterface) return;

        // A press during an active drag is ignored; otherwise the old selection and guides are
        // wiped before the new press is tried.
        if (!IsDragging)
        {
            Clear(true);

            BlockPress(obj);
        }
    }

    /// <summary>
    /// Example for block putting, with DragLengthLimit 3 and numbers 2, 4, 1: the first empty block
    /// gets a guide in LevelColors[2] and is added. Since 1 &lt; 3, a preview in LevelColors[4]
    /// marks the next step.
    /// </summary>
    private void BlockPress(GameObject obj)
    {
        // 블록 놓기 모드
        if (currentMode == Mode.BLOCK_PUTTING)
        {
            CurrentLevelNumerList = Singleton<NextBlockManager>.Instance.currentNumbers.ToArray();

            HexagonBlock block = obj.transform.parent.GetComponent<HexagonBlock>();

            if(block == null)
            {
                Debug.LogWarning("block is null");
                return;
            }

            if (CheckPushable(block))
            {
                CanDrag = true;
                
                Singleton<AudioManager>.Instance.PlaySFX(SFX.BLOCK_SELECT_START, 1f);
                Singleton<AudioManager>.Instance.PlaySFXWithLoop(SFX.BLOCK_SELECT_LOOP);

                guideBlockManager.AddGuideBlock(block, Prefixes.LevelColors[CurrentLevelNumerList[selectedBlockList.Count]]);

                selectedBlockList.Add(block);

                // 다음 프리뷰가 존재할 시 추가
                if (selectedBlockList.Count < DragLengthLimit)
                {
                    Color color = Prefixes.LevelColors[CurrentLevelNumerList[selectedBlockList.Count]];

                    guideBlockManager.AddPreviewBlock(block, selectedBlockList, color);
                }
            }
            else
            {
                // A block that can't start a path shakes and plays the negative sound, and CanDrag
                // stays false.
                block.Shake();
                Singleton<AudioManager>.Instance.PlaySFX(SFX.BLOCK_NEGATIVE, 1.0f);
            }
        }

        // 최대한 많은 블럭 선택 : 그냥 아무 모양이나
        else if (currentMode == Mode.BLOCK_SELECT)
        {
            HexagonBlock block = obj.transform.parent.GetComponent<HexagonBlock>();

            if (block != null && selectedBlockList.Count < DragLengthLimit && block.BlockLevel > 0)
            {
                selectedBlockList.Add(block);
            }
        }

        else if (currentMode == Mode.BLOCK_EMPTY_SELECT)
        {
            HexagonBlock block = obj.transform.parent.GetComponent<HexagonBlock>();

            if (block != null && selectedBlockList.Count < DragLengthLimit && block.BlockLevel == 0)
            {
                selectedBlockList.Add(block);
            }
        }

        else if (currentMode == Mode.SELECT_ANYWHERE)
        {
            HexagonBlock block = obj.transform.parent.GetComponent<HexagonBlock>();

            if (block != null && selectedBlockList.Count < DragLengthLimit)
            {
                selectedBlockList.Add(block);
            }
        }
    }

    public void OnPointerUp(GameObject obj)
    {
        if (!EnableInterface)
        {
            if (IsDragging)
            {
                Clear(true);
            }
            return;
        }

        touchParticle.Stop();

        Singleton<AudioManager>.Instance.StopLoopingSFX(SFX.BLOCK_SELECT_LOOP);

        // Guides are removed but the list is kept, because it may be handed to the callback below.
        Clear();
        IsDragging = false;
        CanDrag = false;

        // 선택 마무리
        if (selectedBlockList.Count == DragLengthLimit)
        {
            Vector2 worldPoint = CanvasCamera.ScreenToWorldPoint(Input.mousePosition);
            float dist = Vector2.Distance(selectedBlockList[selectedBlockList.Count - 1].transform.position, worldPoint);

            if (dist < DragCancelRange)
            {
                ModePop(true, selectedBlockList);
            }
            else
            {
                Singleton<AudioManager>.Instance.PlaySFX(SFX.BLOCK_SELECT_CANCEL, 1f);

                if(OnCanceled != null)
                {
                    OnCanceled();
                }
            }
        }
        else // 선택 중간에 놓거나 길이가 맞지 않은 경우 마지막 모드 콜백에 실패 통보
        {
            // A short or abandoned path tells the top callback false but leaves the mode on the
            // stack, so selection can be tried again.
            if(OnCanceled != null)
            {
                OnCanceled();
            }

            if (modeStack.Count > 0 && modeStack.Peek().onSelectedCallback != null)
            {
                modeStack.Peek().onSelectedCallback(false, null);
            }
        }
    }

    private void Update()
    {
        // Runs only once the path is full. The touch particle follows the pointer and shows the
        // cancel color beyond DragCancelRange, the same test OnPointerUp applies.
        if (IsDragging && selectedBlockList.Count == DragLengthLimit)
        {
            Vector2 worldPoint = CanvasCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 v3Pos = new Vector3(worldPoint.x, worldPoint.y, 0);

            touchParticle.transform.position = v3Pos;

            if (Vector2.Distance(selectedBlockList[selectedBlockList.Count - 1].transform.position, worldPoint) > DragCancelRange)
            {
                touchParticle.ShowCancelColor();
            }
            else
            {
                touchParticle.ShowConfirmColor();
            }

            if (!touchParticle.IsPlaying())
            {
                touchParticle.Play();
            }
        }
    }

    public void OnBlockEnter(GameObject obj)
    {
        if (!EnableInterface) return;
        
        if (IsDragging)
        {
            AddBlock(obj);
        }
    }

    private void AddBlock(GameObject obj)
    {
        HexagonBlock block = obj.transform.parent.GetComponent<HexagonBlock>();


        // 블록 놓기 모드
        if (currentMode == Mode.BLOCK_PUTTING)
        {
            if (block != null && CheckPushable(block))
            {
                // Existing previews are replaced by a guide on the new block and, while the path
                // still has room, by a fresh preview for the next step.
                guideBlockManager.RemovePreviews();

                try
                {
                    Singleton<AudioManager>.Instance.PlaySFX(SFX.BLOCK_SELECT, 1f);
                    guideBlockManager.AddGuideBlock(block, Prefixes.LevelColors[CurrentLevelNumerList[selectedBlockList.Count]]);
                }
                catch
                {

                }

                selectedBlockList.Add(block);

                // 다음 프리뷰가 존재할 시 추가
                if (selectedBlockList.Count < DragLengthLimit)
                {
                    Color color = Prefixes.LevelColors[CurrentLevelNumerList[selectedBlockList.Count]];

                    guideBlockManager.AddPreviewBlock(block, selectedBlockList, color);
                }
            }
        }
        // 최대한 많은 블럭 선택 : 그냥 아무 모양이나
        else if (currentMode == Mode.BLOCK_SELECT)
        {
            if (block != null && selectedBlockList.Count < DragLengthLimit && block.BlockLevel > 0)
            {
                selectedBlockList.Add(block);
            }
        }

        else if(currentMode == Mode.SELECT_ANYWHERE)
        {
            if (block != null && selectedBlockList.Count < DragLengthLimit)
            {
                selectedBlockList.Add(block);
            }
        }
    }

    /// <summary>
    /// A block is accepted only while the path has room, isn't already in it, and is empty; after
    /// the first, it must also neighbor the last selected block. Example: with limit 2 and one
    /// block chosen, an empty block two cells away is refused.
    /// </summary>
    private bool CheckPushable(HexagonBlock block)
    {
        // 선택 가능한 길이를 초과 시 선택하지 않음
        if (selectedBlockList.Count >= DragLengthLimit) return false;

        // 선택된 블록 중 하나랑 같으면 선택되지 않음
        for (int i = 0; i < selectedBlockList.Count; i++)
        {
            if (selectedBlockList[i] == block)
            {
                return false;
            }
        }

        if (selectedBlockList.Count == 0)
        {
            return block.IsEmptyBlock();
        }
        else
        {
            return block.IsEmptyBlock() && selectedBlockList[selectedBlockList.Count - 1].IsNeighbor(block);
        }
    }

    /// <summary>
    /// Guides and previews are always removed; the selection list is cleared only on request.
    /// </summary>
    private void Clear(bool clearList = false)
    {
        guideBlockManager.RemoveAll();

        if (clearList)
        {
            selectedBlockList.Clear();
        }
    }
}
