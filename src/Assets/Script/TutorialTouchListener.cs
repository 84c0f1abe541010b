/*
 * A configurable tutorial step that dims the screen and can show a pointer, a target image and a
 * mini dialogue while it waits for one of several finish conditions. Run sets up TutorialScreen,
 * registers Complete as the screen's finish action, and subscribes to the events the chosen
 * condition needs; the handlers end the step when that condition is met. A touch target is either
 * a UI transform covered by the screen's delegate button, or stage blocks counted as they are set.
 * Complete stops at once if already complete; otherwise it unsubscribes, restores UI pair and dim
 * state, completes every function item and closes the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPointAndTouchListener : BaseTutorialItem
{
    public TutorialItemFinishCondition finishCondition;

    [Header("[타겟 표시기가 있는 경우]")]
    public bool UseTargetPointImage;
    public bool ShowingAfterMiniDialogueEnd;
    public bool DeactiveRaycastOnShow;
    public GameObject TargetPointObject;

    [Header("[가리킬 대상을 표시해야할 경우]")]
    public bool UsePointer;
    public Camera PointTargetUICamera;
    public Transform PointTargetTransform;
    public bool UsePointerToBlock;
    public Vector3 TargetPointBlockCoord;

    [Header("[버튼을 눌러서 진행 할 경우]")]
    public UnityEngine.UI.Button TargetButton;
    public WorldObjectButton TargetWorldObjectButton;

    [Header("[미니 다이얼로그로 설명이 필요한 경우]")]
    public bool UseMiniDialogue;
    public int MiniDialogueId;
    /// <summary>
    /// Index into the screen's MiniDialogueBoxPosition array, so the range expects at least five
    /// positions there.
    /// </summary>
    [Range(0, 4)]
    public int DialoguePositionValue = 1;
    public bool StartAfterUIPairAdded;
    public bool TargetUIPairCannotBack;
    /// <summary>
    /// Holds the pair's own IsCannotBack value from before Run so that Complete can put it back.
    /// </summary>
    bool BeforePairCannotBack;
    public UI_CanvasCameraPair TargetUIPair;

    [Header("[터치 대상이 필요한 경우]")]
    public bool UseTouchListener;
    public Camera TargetUICamera;
    public Transform TouchTarget;
    public bool UseTouchTargetBlock;
    public List<Vector3> TouchTargetBlockCoords = new List<Vector3>();
    /// <summary>
    /// Counts OnSetBlock calls with a positive level since the touch targets were last shown.
    /// </summary>
    int blockTouchCompleteCount = 0;

    public float DimAlpha = 0.2f;

    [Header("실행 전 처리할 기능 컴포넌트")]
    public BaseTutorialItem[] FunctionItems;

    //설정한 대상 지점을 터치하면, 다음 튜토리얼로 진행합니다
    public override void Run(Action _OnComplete)
    {
        base.Run(_OnComplete);
        TutorialScreen.Instance.SetDimValue(DimAlpha);
        // Function items run with a null callback, so they do not report back; each one is
        // completed in Complete instead.
        if (FunctionItems != null)
        {
            for (int i = 0; i < FunctionItems.Length; i++)
            {
                FunctionItems[i].Run(null);
            }
        }

        Debug.Log("포인터 시작");
        TutorialScreen.Instance.SetFinishAction(Complete);  //튜토리얼이 완료되면 지금 튜토리얼도 완료로 상태 갱신합니다

        ShowTargetPointer();

        if (UsePointer)
        {
            if (UsePointerToBlock)
            {
                // Block mode replaces PointTargetTransform with the block at
                // TargetPointBlockCoord, so the field keeps that block for any later run too.
                PointTargetTransform = BlockStageManager.Instance.GetBlock(TargetPointBlockCoord).transform;
            }

            TutorialScreen.Instance.SetPointer(PointTargetUICamera, PointTargetTransform);
        }

        // When the target image waits for the dialogue, the dialogue box gets SetUseLastSkip, and
        // OnDialoguePlayEnd shows the image instead of ShowTargetPointer.
        if (UseTargetPointImage && ShowingAfterMiniDialogueEnd)
        {
            TutorialScreen.Instance.SetMiniDialogueSkipLast();
        }

        //터치 리스너를 사용하고 미니 다이얼로그를 사용하지 않는경우, 바로 리스너를 띄워줍니다
        if (UseTouchListener && !UseMiniDialogue)
        {
            ShowTouchTarget();
        }

        // The dialogue box is moved even when no mini dialogue is used.
        TutorialScreen.Instance.SetMiniDialoguePosition(DialoguePositionValue);

        if (TargetUIPairCannotBack && TargetUIPair != null)
        {
            BeforePairCannotBack = TargetUIPair.IsCannotBack;
            TargetUIPair.IsCannotBack = true;
        }

        // PRESS_FINISH_BUTTON and DIALOGUE_END end through the screen's finish action, which is
        // Complete. PRESS_TOUCH_BUTTON relies on the delegate button doing the same, and
        // TOUCH_BLOCKS ends in OnSetBlock. TOUCH_BLOCKS_AND_WAIT_FOR ends when the puzzle
        // finishes, after a merge has hidden the target image.
        switch (finishCondition)
        {
            case TutorialItemFinishCondition.PRESS_FINISH_BUTTON:
                TutorialScreen.Instance.SetFinishButton();
                break;
            case TutorialItemFinishCondition.DIALOGUE_END:
                TutorialScreen.Instance.SetCloseByDialogueEnd();
                break;
            case TutorialItemFinishCondition.PRESS_TOUCH_BUTTON:
                break;
            case TutorialItemFinishCondition.TOUCH_BLOCKS:
                break;
            case TutorialItemFinishCondition.TOUCH_BLOCKS_AND_WAIT_FOR:
                // The drag start and cancel handlers change which blocks are locked during a drag;
                // Complete removes them only when UseTouchTargetBlock is on.
                PuzzleProcessManager.Instance.OnStartMerge += OnStartMerge;
                PuzzleProcessManager.Instance.OnPuzzleEnd += OnPuzzleEnd;
                BlockInterfaceManager.Instance.OnDragStartAction += OnBlockDragStart;
                BlockInterfaceManager.Instance.OnCanceled += OnBlockDragCancel;
                break;
            case TutorialItemFinishCondition.PRESS_TARGET_BUTTON:
                if (TargetButton != null)
                {
                    Debug.Log("버튼 이벤트 등록");
                    TargetButton.onClick.AddListener(OnTargetButtonClick);
                }
                else if (TargetWorldObjectButton != null)
                {
                    Debug.Log("월드버튼 이벤트 등록");
                    TargetWorldObjectButton.OnClick.AddListener(OnTargetButtonClick);
                }

                break;
            case TutorialItemFinishCondition.ANOTHER_PAIR_ADDED:
                // Any later change of the UI pair stack that leaves a different pair on top ends
                // the step.
                UIController.Instance.OnPairStackChanged += OnPairStackChanged;
                break;
            default:
                break;
        }

        Debug.Log("미니 다이얼로그 재생...");
        if (UseMiniDialogue)
        {
            // An id of zero or less plays nothing, so OnDialoguePlayEnd never runs and touch
            // targets are not shown through it.
            if (MiniDialogueId > 0)
            {
                if (!StartAfterUIPairAdded)
                {
                    TutorialScreen.Instance.PlayMiniDialogue(MiniDialogueId, OnDialoguePlayEnd);
                }
                else
                {
                    //UI페어가 추가 되었을때 다이얼로그가 실행되어야 하는경우 아래를 따른다
                    if (TargetUIPair != null)
                    {
                        TargetUIPair.OnAdded += OnTargetUIPairAdded;
                    }

                    // If the target pair is already on top, the dialogue starts now. It also plays
                    // again each time the pair is added, until Complete unsubscribes.
                    if (UIController.Instance.Peek() == TargetUIPair)
                    {
                        TutorialScreen.Instance.PlayMiniDialogue(MiniDialogueId, OnDialoguePlayEnd);
                    }
                }
            }
        }
        else
        {
            TutorialScreen.Instance.HideMiniDialogue();
        }
    }

    private void OnPairStackChanged()
    {
        //내가 관심을 가지는 대상 페이지가 아닌 다른거가 열렸다면?
        if (UIController.Instance.Peek() != TargetUIPair)
        {
            UIController.Instance.OnPairStackChanged -= OnPairStackChanged;
            Complete();
        }
    }

    /// <summary>
    /// Ignored unless this step is running. The listener is removed before finishing, so later
    /// clicks on the same button no longer reach this step. Finish also calls Complete through the
    /// finish action set in Run, so Complete can be reached twice here.
    /// </summary>
    private void OnTargetButtonClick()
    {
        Debug.Log("버튼 클릭! " + IsRun);
        if (IsRun)
        {
            Debug.Log("버튼 클릭하여 완료!");
            if (TargetButton != null)
            {
                TargetButton.onClick.RemoveListener(OnTargetButtonClick);
            }
            else if (TargetWorldObjectButton != null)
            {
                TargetWorldObjectButton.OnClick.RemoveListener(OnTargetButtonClick);
            }

            TutorialScreen.Instance.Finish();
            Complete();
        }
    }

    private void OnTargetUIPairAdded()
    {
        TutorialScreen.Instance.PlayMiniDialogue(MiniDialogueId, OnDialoguePlayEnd);
    }

    private void OnStartMerge()
    {
        if (finishCondition == TutorialItemFinishCondition.TOUCH_BLOCKS_AND_WAIT_FOR)
        {
            PuzzleProcessManager.Instance.OnStartMerge -= OnStartMerge;
            // Hides the target image as soon as a merge starts; the step itself keeps waiting for
            // OnPuzzleEnd.
            TargetPointObject.SetActive(false);
        }
    }

    private void OnPuzzleEnd()
    {
        if (finishCondition == TutorialItemFinishCondition.TOUCH_BLOCKS_AND_WAIT_FOR)
        {
            PuzzleProcessManager.Instance.OnPuzzleEnd -= OnPuzzleEnd;
            // Raycasts are turned back on for the dim image before the screen finishes.
            TutorialScreen.Instance.SetDimRaycastTarget(true);
            TutorialScreen.Instance.Finish();
            Complete();
        }
    }

    private void ShowTargetPointer()
    {
        // When ShowingAfterMiniDialogueEnd is set, the image is shown later in OnDialoguePlayEnd
        // instead. DeactiveRaycastOnShow turns off the dim image's raycast so that touches reach
        // what lies under it.
        if (UseTargetPointImage && !ShowingAfterMiniDialogueEnd)
        {
            TargetPointObject.SetActive(true);
            TutorialScreen.Instance.SetDimRaycastTarget(!DeactiveRaycastOnShow);
        }
    }

    private void OnDialoguePlayEnd()
    {
        Debug.Log(System.DateTime.Now + " 다이얼로그 플레이 끝!");
        if (UseTargetPointImage && ShowingAfterMiniDialogueEnd)
        {
            Debug.Log(System.DateTime.Now + " 포인트 타겟 표시!");
            TargetPointObject.SetActive(true);
            TutorialScreen.Instance.SetDimRaycastTarget(!DeactiveRaycastOnShow);
        }

        // When a mini dialogue is used, touch targets appear only after it ends; otherwise Run
        // shows them at once.
        ShowTouchTarget();
    }

    private void ShowTouchTarget()
    {
        if (UseTouchListener)
        {
            // Each block handler is removed before it is added, so showing the targets again does
            // not subscribe twice, and the count starts again from zero. The stage is unlocked,
            // then LockBlockStageBlock is called with only the first coordinate, so the list must
            // hold at least one. The dim raycast is turned off so the stage receives touches.
            if (UseTouchTargetBlock)
            {
                blockTouchCompleteCount = 0;
                for (int i = 0; i < TouchTargetBlockCoords.Count; i++)
                {
                    BlockStageManager.Instance.GetBlock(TouchTargetBlockCoords[i]).OnSetBlock -= OnSetBlock;
                    BlockStageManager.Instance.GetBlock(TouchTargetBlockCoords[i]).OnSetBlock += OnSetBlock;
                }

                BlockStageManager.Instance.UnlockAll();
                BlockStageManager.Instance.LockBlockStageBlock(new List<Vector3>() {TouchTargetBlockCoords[0]},
                    true);

                TutorialScreen.Instance.SetDimRaycastTarget(false);
            }
            else
            {
                TutorialScreen.Instance.SetTouchListener(TargetUICamera, TouchTarget);
            }
        }
    }

    private void OnBlockDragCancel()
    {
        // A cancelled drag puts the stage back to the first-coordinate setting used in
        // ShowTouchTarget.
        if (UseTouchTargetBlock)
        {
            BlockStageManager.Instance.UnlockAll();

            BlockStageManager.Instance.LockBlockStageBlock(new List<Vector3>() {TouchTargetBlockCoords[0]},
                true);
        }
    }

    private void OnBlockDragStart()
    {
        // Once a drag starts, the call is widened to every target coordinate; with a single
        // coordinate this is skipped.
        if (UseTouchTargetBlock && TouchTargetBlockCoords.Count > 1)
        {
            BlockStageManager.Instance.UnlockAll();

            BlockStageManager.Instance.LockBlockStageBlock(TouchTargetBlockCoords, true);
        }
    }

    /// <summary>
    /// Only a positive level counts, and counts are not tied to a block, so two sets on the same
    /// block count twice. With three coordinates, the third positive set brings the count to 3 and
    /// finishes the step when the condition is TOUCH_BLOCKS. Under any other condition the count
    /// only grows.
    /// </summary>
    private void OnSetBlock(int level)
    {
        if (UseTouchTargetBlock)
        {
            if (level > 0)
            {
                blockTouchCompleteCount++;
            }

            //원하는 블록을 모두 터치했다면 완료 처리합니다
            if (blockTouchCompleteCount >= TouchTargetBlockCoords.Count &&
                finishCondition == TutorialItemFinishCondition.TOUCH_BLOCKS)
            {
                Complete();
                TutorialScreen.Instance.SetDimRaycastTarget(true);
                TutorialScreen.Instance.Finish();
            }
        }
    }

    private void TutorialFinishAfter3Sec()
    {
        TutorialScreen.Instance.Finish();
    }

    public override void Complete()
    {
        // Returning early when already complete keeps the teardown from running twice when both a
        // handler and the screen's finish action call this.
        if (IsComplete())
        {
            return;
        }

        Debug.Log(gameObject.name + " 튜토리얼 이벤트 끝!");
        if (UseTargetPointImage)
        {
            TargetPointObject.SetActive(false);
        }

        if (UseTouchTargetBlock)
        {
            BlockStageManager.Instance.UnlockAll();
            BlockInterfaceManager.Instance.OnDragStartAction -= OnBlockDragStart;
            BlockInterfaceManager.Instance.OnCanceled -= OnBlockDragCancel;
            for (int i = 0; i < TouchTargetBlockCoords.Count; i++)
            {
                BlockStageManager.Instance.GetBlock(TouchTargetBlockCoords[i]).OnSetBlock -= OnSetBlock;
            }
        }

        // The UI pair handler is removed whether or not it was added, while IsCannotBack is
        // restored only under the same flags that let Run change it.
        if (TargetUIPair != null)
        {
            TargetUIPair.OnAdded -= OnTargetUIPairAdded;
        }

        if (TargetUIPairCannotBack && TargetUIPair != null)
        {
            TargetUIPair.IsCannotBack = BeforePairCannotBack;
        }

        // The dim raycast is turned back on and the screen is closed before base.Complete runs.
        TutorialScreen.Instance.SetDimRaycastTarget(true);

        for (int i = 0; i < FunctionItems.Length; i++)
        {
            FunctionItems[i].Complete();
        }

        TutorialScreen.Instance.Close();
        base.Complete();
    }
}
