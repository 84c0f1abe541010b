/*
 * Plays a stored dialogue as a story scene. If asked, it hides the main UI, then opens the
 * dialogue window and fades in through a camera transition. It feeds each Dialogue block to
 * DialogueSystem and waits for that block's end event before starting the next. It then fades out,
 * closes the window and restores the UI. The end event sets DialogueEnd, which the coroutine polls
 * each frame; the closed event runs the caller's finish callback.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialoguePlayer : Singleton<DialoguePlayer>
{
    private DialogueData currentDialogueData;
    public ProCamera2DTransitionsFX transitionsFx;
    
    private bool DialoguePlaying = false;
    private bool DialogueEnd = false;
    private bool ConversationEnd = false;

    /// <summary>
    /// Holds only the latest caller's callback, so a second PlayStory before the window closes
    /// replaces it.
    /// </summary>
    private System.Action OnStoryPlayFinished;
    
    void Awake()
	{
        // DialogueSystem's instance must exist by this Awake; OnDestroy removes both handlers.
        DialogueSystem.Instance.OnDialgueEnd += OnDialogueEnd;
        DialogueSystem.Instance.OnDialogueClosed += OnDialogueClosed;

        transitionsFx = FindObjectOfType<ProCamera2DTransitionsFX>();
        if(transitionsFx == null)
        {
            Debug.LogWarning("카메라 트랜지션 효과 오브젝트가 씬에 존재하지 않습니다.");
        }
    }

    public void PlayStory(int dialogue_id, bool controlMainUI, System.Action OnEndCallback, bool UseTransitionsFx = true)
    {
        DialogueData new_dialogue_data = DialogueDataController.Instance.GetDialogueData(dialogue_id);
        if (new_dialogue_data == null)
        {
            Debug.LogWarning("플레이하고자 하는 다이얼로그의 ID값이 없습니다. = " + dialogue_id);
            // A missing id ends at once by calling OnEndCallback, which must not be null on this
            // path.
            OnEndCallback();
            return;
        }

        // The callback runs later, from OnDialogueClosed, not at the end of iePlay.
        OnStoryPlayFinished = OnEndCallback;
        StartCoroutine(iePlay(new_dialogue_data, controlMainUI, UseTransitionsFx));
    }

    IEnumerator iePlay(DialogueData current, bool ControlMainUI, bool UseTransitionsFx)
    {
        if (UIController.Instance != null && ControlMainUI)
        {
            UIController.Instance.CloseAllUI(true);

            UIController.Instance.HideMenuBar();
            UIController.Instance.HideMainUI();
        }

        DialogueSystem.Instance.ShowDialogue();
        // Needs at least one Dialogue block, because the first one supplies the opening
        // background.
        DialogueSystem.Instance.SetInitializeBackgroundImage(current.dialogues[0]);
        if(transitionsFx != null && UseTransitionsFx)
        {
            Debug.Log("트랜지션 enter");
            // Example: waits 0.35 s delay plus 1 s enter = 1.35 s, then restores the previous
            // enter duration and sets the delay to 0 rather than to its earlier value.
            float beforeDurationEnter = transitionsFx.DurationEnter;
            transitionsFx.DelayEnter = 0.35f;
            transitionsFx.DurationEnter = 1f;
            transitionsFx.BackgroundColorEnter = Color.black;
            transitionsFx.UpdateTransitionsColor();
            transitionsFx.TransitionEnter();
            yield return new WaitForSeconds(transitionsFx.DelayEnter + transitionsFx.DurationEnter);
            transitionsFx.DurationEnter = beforeDurationEnter;
            transitionsFx.DelayEnter = 0;
        }
        currentDialogueData = current;

        int dialogueIndex = 0;

        DialogueSystem.Instance.InitializeCharacterImage(current.InitImageLeft, current.InitImageRight);
        ConversationEnd = false;
        while (dialogueIndex < current.dialogues.Count)
        {
            // Cleared before each block so a flag left over from the previous block cannot end
            // this wait early.
            DialogueEnd = false;

            DialogueSystem.Instance.StartDialogue(current.dialogues[dialogueIndex]);
            dialogueIndex++;
            // ConversationEnd becomes true just before waiting on the final block.
            if (dialogueIndex >= current.dialogues.Count)
                ConversationEnd = true;
            while (!DialogueEnd)
            {
                yield return null;
            }
        }

        AudioManager.Instance.PlaySFX(SFX.CONVERSATION_FINISH, 1f);

        if (transitionsFx != null && UseTransitionsFx)
        {
            // The exit uses a fixed 1 s and puts the earlier duration back afterwards.
            float beforeDurationExit = transitionsFx.DurationExit;
            transitionsFx.DurationExit = 1f;
            transitionsFx.BackgroundColorExit = Color.black;
            transitionsFx.UpdateTransitionsColor();
            transitionsFx.TransitionExit();
            yield return new WaitForSeconds(transitionsFx.DurationExit);
            transitionsFx.DurationExit = beforeDurationExit;
        }
        DialogueSystem.Instance.CloseDialogue(true);

        if (UIController.Instance != null && ControlMainUI)
        {
            UIController.Instance.ShowMainUI();
            UIController.Instance.ShowMenuBar();
        }
    }

    private void OnDialogueEnd()
    {
        Debug.Log("Dialogue End");
        DialogueEnd = true;
    }
    private void OnDialogueClosed()
    {
        if (OnStoryPlayFinished != null)
        {
            OnStoryPlayFinished();
        }
    }

    private void OnDestroy()
    {
        DialogueSystem.Instance.OnDialgueEnd -= OnDialogueEnd;
        DialogueSystem.Instance.OnDialogueClosed -= OnDialogueClosed;
    }

    public void OnTouchDialogue()
    {
        // The click sound plays only while a non-final block is showing and neither typing nor
        // skipping; the tap itself is always forwarded.
        if(ConversationEnd == false && DialogueSystem.Instance.IsTyping == false && DialogueSystem.Instance.IsSkipping == false && DialogueSystem.Instance.dialogueShowing == true)
        {
            AudioManager.Instance.PlaySFX(SFX.DIALOGUE_CLICK, 1f);
        }
        DialogueSystem.Instance.OnTouchScreen();
    }
}
