/*
 * Plays a sequence of dialogues loaded by id, typing each sentence with a tween and advancing on
 * screen taps. PlayDialogue loads the data and calls Play, which starts the dialogue at
 * currentDialogueIndex. StartDialogue queues that dialogue's sentences, and DisplayNextSentence
 * types them one at a time through ieTypeSentence. When a dialogue's queue runs out, EndDialogue
 * calls OnDialogueEnd, which PlayDialogue points at Play, so the next dialogue starts until Play
 * sees the index past the end and calls the completion callback. The isTyping and
 * readyToNextSentence flags decide what each tap does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiniDialoguePlayer : MonoBehaviour
{
    public Image CharacterImage;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI dialogueText;

    private Dialogue currentDialogue;
    private bool isTyping = false;
    private bool dialogueShowing = false;
    private bool skipping = false;
    private bool isVisible = false;

    private bool UseSkipLast = false;
    private int currentDialogueIndex = 0;
    private bool IsLastDialogue = false;
    private bool DialogueFinished = false;

    public Image DialogueStateIcon;
    public Sprite ContinueIcon;
    public Sprite EndIcon;

    private DialogueData currentDialogueData;
    private Queue<DialogueSentence> sentences = new Queue<DialogueSentence>();

    private Action OnDialogueClosed;

    private Action OnDialogueFinish;
    private Action OnDialogueEnd;

    /// <summary>
    /// False from the start of a typing coroutine until ReadyToNextSentence runs; while it is
    /// false, taps that arrive outside the typing phase are ignored.
    /// </summary>
    bool readyToNextSentence = true;
    string currentSentence = string.Empty;
    public void PlayDialogue(int dialogue_id, Action OnComplete)
    {
        Debug.Log("PlayDialogue : " + DateTime.Now.ToLongTimeString());
        dialogueShowing = true;
        isVisible = true;

        gameObject.SetActive(true);
        currentDialogueData = Singleton<DialogueDataController>.Instance.GetDialogueData(dialogue_id);

        // When the data is missing the callback still fires at once, so the caller is not left
        // waiting, but the object stays active.
        if (currentDialogueData == null)
        {
            Debug.LogError("다이얼로그ID = " + dialogue_id + "의 데이터가 없다! 확인해봐.");
            OnComplete();
            return;
        }

        this.OnDialogueFinish = OnComplete;
        // Routing OnDialogueEnd to Play chains the dialogues: each time a dialogue's sentences run
        // out, Play moves on to the next one.
        this.OnDialogueEnd = Play;

        DialogueFinished = false;
        IsLastDialogue = false;
        currentDialogueIndex = 0;
        Play();
    }

    void Play()
    {
        if (DialogueFinished)
        {
            return;
        }

        // Example with two one-sentence dialogues: the first Play starts index 0 and sets the
        // index to 1, and that dialogue's only sentence sets IsLastDialogue. The next tap finds
        // the queue empty, and Play sees 1 < 2, starts index 1 and sets the index to 2. The tap
        // after that reaches this check with 2 >= 2 and finishes.
        if (IsLastDialogue && currentDialogueIndex >= currentDialogueData.dialogues.Count)
        {
            Debug.Log(DateTime.Now + " Play, Is Last Dialogue");
            DialogueFinished = true;
            OnDialogueFinish?.Invoke();
            return;
        }

        if (currentDialogueIndex < currentDialogueData.dialogues.Count)
        {
            StartDialogue(currentDialogueData.dialogues[currentDialogueIndex]);
            currentDialogueIndex++;
        }
    }


    void StartDialogue(Dialogue dialogue)
    {
        Debug.Log("StartDialogue : " + DateTime.Now.ToLongTimeString());
        currentDialogue = dialogue;
        NameText.text = dialogue.imageData.name;


        sentences.Clear();
        foreach (DialogueSentence sentence in dialogue.sentences)
        {
            sentences.Enqueue(sentence);
        }

        DisplayNextSentence();
    }

    void DisplayNextSentence()
    {
        if (!dialogueShowing)
            return;


        // A tap during typing completes the current sentence instead of advancing.
        if (isTyping)
        {
            FinishCurrentSentence();
        }
        else
        {
            // Drops taps during the pause before typing and during the delays before
            // ReadyToNextSentence.
            if (!readyToNextSentence)
                return;

            // Stops any earlier typing coroutine so that only one of them writes to dialogueText.
            StopAllCoroutines();

            if (sentences.Count == 0)
            {
                EndDialogue();
                return;
            }

            var currentDialogueSentence = sentences.Dequeue();
            currentSentence = currentDialogueSentence.Sentence;

            // This is set on the last sentence of every dialogue, not only the final one, so Play
            // also requires the index to be past the end before finishing.
            if (sentences.Count == 0)
            {
                IsLastDialogue = true;
            }

            StartCoroutine(ieTypeSentence(currentSentence));
        }
    }

    public void SetUseLastSkip()
    {
        Debug.Log("Last Skip setting");
        UseSkipLast = true;
        // With UseSkipLast set, ReadyToNextSentence ends the final dialogue on its own once the
        // last sentence is typed, without waiting for a tap.
        IsLastDialogue = false;
    }

    IEnumerator ieTypeSentence(string sentence)
    {
        DialogueStateIcon.gameObject.SetActive(false);

        readyToNextSentence = false;

        dialogueText.text = string.Empty;
        // isTyping is still false during this pause, so a tap here falls through to the
        // readyToNextSentence check and is dropped.
        yield return new WaitForSeconds(skipping ? 0.1f : 0.3f);

        isTyping = true;

        bool skipApplied = false;

        dialogueText.DOKill();
        // Typing takes 0.02 seconds per character, so a 50-character sentence takes 1 second. The
        // tween's OnComplete clears isTyping, which ends the loop below.
        Tweener textTween = dialogueText.DOText(sentence, 0.02f * sentence.Length).SetEase(Ease.Linear).OnComplete(() =>
        {
            isTyping = false;
        });


        while (isTyping)
        {
            if (skipping && !skipApplied)
            {
                textTween.Complete();
                yield return new WaitForSeconds(0.2f);

            }
            yield return new WaitForEndOfFrame();
        }
        isTyping = false;
        if (skipping == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return new WaitForSeconds(0.05f);

        }
        ReadyToNextSentence();
    }

    void ReadyToNextSentence()
    {
        readyToNextSentence = true;
        DialogueStateIcon.gameObject.SetActive(true);

        // if it is last bubble
        if (sentences.Count == 0)
        {
            // The last sentence shows the end icon fully opaque. Earlier tweens on the icon are
            // completed and killed first so that a running blink cannot override it.
            DialogueStateIcon.sprite = EndIcon;
            DialogueStateIcon.DOComplete();
            DialogueStateIcon.DOKill();
            DialogueStateIcon.DOFade(1, 0);
            Debug.Log("Use Skip Last = " + UseSkipLast);
            // This fires only once the last dialogue has been started, so earlier dialogues still
            // wait for a tap.
            if (UseSkipLast && currentDialogueIndex >= currentDialogueData.dialogues.Count)
            {
                EndDialogue();
            }
        }
        else
        {
            DialogueStateIcon.sprite = ContinueIcon;
            DialogueStateIcon.DOComplete();
            DialogueStateIcon.DOKill();
            // Other sentences get the continue icon, which snaps to full opacity and then blinks
            // forever between 1 and 0 every 0.33 seconds.
            DialogueStateIcon.DOFade(1, 0).OnComplete(() =>
            {
                DialogueStateIcon.DOFade(0, 0.33f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            });
        }

    }

    void FinishCurrentSentence()
    {
        // Stopping the typing coroutine means ReadyToNextSentence is reached through the Invoke
        // below. During those 0.3 seconds readyToNextSentence stays false, so taps are ignored.
        StopAllCoroutines();
        dialogueText.DOComplete();
        dialogueText.text = currentSentence;
        isTyping = false;

        Invoke(nameof(ReadyToNextSentence), 0.3f);
    }

    public void EndDialogue()
    {
        Debug.Log(DateTime.Now + " End Dialogue");
        OnDialogueEnd?.Invoke();
    }

    void OnDisable()
    {
        // Runs whenever the object is deactivated, including through HideDialogue and
        // CloseDialogue. DialogueFinished and currentDialogueIndex are left as they are, and the
        // next PlayDialogue resets them.
        StopAllCoroutines();
        sentences.Clear();

        dialogueShowing = false;
        skipping = false;
        readyToNextSentence = true;
        UseSkipLast = false;
        IsLastDialogue = false;
        isTyping = false;
        dialogueText.text = string.Empty;
        NameText.text = string.Empty;
    }

    public void OnTouchScreen()
    {
        if (skipping)
        {
            return;
        }

        if (DialogueFinished)
            return;

        if (isVisible)
        {
            // The click sound plays only for taps that advance, not for taps that complete typing.
            if (!skipping && !isTyping)
            {
                Singleton<AudioManager>.Instance.PlaySFX(SFX.DIALOGUE_CLICK);
            }

            DisplayNextSentence();
        }
    }

    public void HideDialogue()
    {
        gameObject.SetActive(false);
    }

    public void CloseDialogue()
    {
        Debug.Log("Close Dialog");
        UseSkipLast = false;
        dialogueShowing = false;
        skipping = false;
        readyToNextSentence = true;
        sentences.Clear();
        gameObject.SetActive(false);
        OnDialogueClosed?.Invoke();
    }
}
