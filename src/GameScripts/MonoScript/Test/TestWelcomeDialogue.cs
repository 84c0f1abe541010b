/*
 * Plays a fixed series of dialogues through the shared DialogueSystem, one at a time. Each waits
 * for the system's end event before the next starts. iePlay subscribes to the end and skip events,
 * runs the dialogues, closes the dialogue and unsubscribes. startedByThisTrigger makes sure only
 * end events that arrive while this component is playing move it forward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
public class TestWelcomeDialogue : MonoBehaviour
{
    public int DialogueId;

    public DialogCharacterImageData InitImageLeft;
    public DialogCharacterImageData InitImageRight;

    public Dialogue[] dialogues;

    private bool DialogueEnd;

    /// <summary>
    /// index is never reset. A later Play goes on from where the last run stopped, and plays
    /// nothing once every dialogue has been shown.
    /// </summary>
    private int index;

    private bool OnSkip;
    public bool startedByThisTrigger = false;

    private void Awake()
    {
        InitImageLeft.positionLeft = true;
        InitImageRight.positionLeft = false;
    }


    public void Play()
    {
        StartCoroutine(iePlay());
    }

    IEnumerator iePlay()
    {
        OnSkip = false;
        startedByThisTrigger = true;

        Singleton<DialogueSystem>.Instance.OnDialgueEnd += OnDialgueEnd;
        Singleton<DialogueSystem>.Instance.OnSkipStart += OnSkipping;

        // A short 0.1-second wait comes before the first dialogue starts.
        yield return new WaitForSeconds(0.1f);

        while (index < dialogues.Length)
        {
            Singleton<DialogueSystem>.Instance.StartDialogue(dialogues[index]);
            DialogueEnd = false;
            // Each frame, the loop polls the flag that OnDialgueEnd sets.
            while (!DialogueEnd)
            {
                yield return null;
            }
            index++;
            yield return null;
        }

        Singleton<DialogueSystem>.Instance.CloseDialogue(false);
        
        Singleton<DialogueSystem>.Instance.OnDialgueEnd -= OnDialgueEnd;
        Singleton<DialogueSystem>.Instance.OnSkipStart -= OnSkipping;

        startedByThisTrigger = false;
    }

    private void OnDialgueEnd()
    {
        // End events that arrive while this component is not playing are ignored.
        if (startedByThisTrigger)
        {
            print("다이얼로그 종료");
            DialogueEnd = true;
        }
    }

    private void OnSkipping()
    {
        OnSkip = true;
    }

}
