/*
 * Base for one tutorial step. Run stores the completion callback and marks the step running.
 * Complete marks it done, stops it and invokes that callback if one was given.
 */
using UnityEngine;
using System;
public class BaseTutorialItem : MonoBehaviour
{

    Action OnComplete;
    private bool IsCompleted;
    protected bool IsRun;


    public virtual void Run(Action _OnComplete)
    {
        OnComplete = _OnComplete;
        IsRun = true;
    }

    public virtual void Complete()
    {
        IsCompleted = true;
        IsRun = false;

        Debug.Log("튜토리얼 아이템 종료");

        if(OnComplete != null)
            OnComplete.Invoke();
    }

    public bool IsComplete()
    {
        return IsCompleted;
    }


}
