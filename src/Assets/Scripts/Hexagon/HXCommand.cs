/*
 * Base for queued puzzle steps. The single-argument Execute stores the completion callback, and a
 * subclass calls Finished when its work ends. Finished fires that callback so the queue can move
 * on.
 */
using UnityEngine;
using DG.Tweening;

public class HXCommand
{
    public bool IsActiveImmediatly;
    protected System.Action finishCallback;

    public virtual void SetActor(HXCommandActor actor) { }
    public virtual void Execute(System.Action _finishCallback)
    {
        finishCallback = _finishCallback;
    }
    public virtual void Execute(HXCommandActor actor, System.Action _finishCallback = null)
    {

    }

    public virtual void Finished()
    {
        if (finishCallback != null)
            finishCallback();
    }
    public virtual void Undo() { }
    public virtual void Preparation() { }
}
