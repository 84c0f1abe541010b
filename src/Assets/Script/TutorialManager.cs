/*
 * Holds the list of tutorials and starts one by id, remembering which one is current and whether
 * it is still running. PlayTutorial runs the first tutorial with a matching id that is not yet
 * complete. Its completion callback clears the running flag first and then calls the caller's
 * callback.
 */
using System;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>

{
    public TutorialProgressItem[] TutorialItems;

    private Action OnTutorialCompleted;

    private bool IsRun;
    private TutorialProgressItem currentTutorialItem;

    public bool IsRunning()
    {
        return IsRun;
    }

    public bool HasBlockGenerator()
    {
        if (currentTutorialItem != null)
        {
            // Searches the current tutorial's children, so it reports a generator only when the
            // last PlayTutorial found a tutorial to run.
            return currentTutorialItem.GetComponentInChildren<TutorialBlockQueueGenerator>() != null;    
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Matches by id only, so it returns true even for a tutorial that is already complete.
    /// </summary>
    public bool TutorialExists(string tutorial_id)
    {
        for (int i = 0; i < TutorialItems.Length; i++)
        {
            if (TutorialItems[i].TutorialId == tutorial_id)
            {
                return true;
            }
        }

        return false;
    }

    public void PlayTutorial(string tutorial_id, Action OnComplete)
    {
        OnTutorialCompleted = OnComplete;

        // currentTutorialItem is reset to null for every non-matching entry before the match. If
        // no entry matches, or every match is complete, it ends as null, nothing runs and the
        // callback is not invoked.
        for (int i = 0; i < TutorialItems.Length; i++)
        {
            if (TutorialItems[i].TutorialId == tutorial_id && !TutorialItems[i].IsComplete())
            { 
            currentTutorialItem = TutorialItems[i];
                IsRun = true;
                TutorialItems[i].Run(() => { Complete(); if (OnComplete != null) OnComplete(); });
                break;
            }
            else
            {
                currentTutorialItem = null;
            }
        }
    }

    private void Complete()
    {
        IsRun = false;
    }
}
