/*
 * Runs queued commands one at a time as a turn. ProceedTurn starts a coroutine that dequeues each
 * command and executes it with EndWaiting as its callback. The coroutine then polls at every end
 * of frame until that callback or a WaitCommand timer clears the wait flag, and finally calls the
 * turn's end callback. Executed commands go into a bounded history that is cleared at each turn
 * start, and Undo unwinds it newest first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HXCommandQueue : Singleton<HXCommandQueue>
{
    Queue<HXCommand> queue = new Queue<HXCommand>();
    System.Action EndCallback;
    List<HXCommand> history = new List<HXCommand>();
    public int historySize = 100;
    public void Enqueue(HXCommand command)
    {
        queue.Enqueue(command);
    }

    void Next()
    {
        if (queue.Count > 0)
        {
            HXCommand current = queue.Dequeue();
            current.Execute(EndWaiting);
            WriteHistory(current);
        }
    }

    bool WaitCommandEnd;

    void EndWaiting()
    {
        WaitCommandEnd = false;
    }

    public void Undo()
    {
        // The loop runs history.Count times and pops from the end on each pass, so every recorded
        // command is undone in reverse order and the history ends empty.
        for (int i = history.Count; i > 0; i--)
        {
            HXCommand cmd = PopCommand();
            if (cmd != null)
                cmd.Undo();
        }
    }

    bool IsLast()
    {
        return queue.Count == 0;
    }

    void WriteHistory(HXCommand command)
    {
        // Drops the oldest entry once historySize is reached; with the default of 100, the 101st
        // command pushes out the first.
        if (history.Count >= historySize)
        {
            history.RemoveAt(0);
        }

        history.Add(command);
    }

    HXCommand PopCommand()
    {
        if (history.Count > 0)
        {
            HXCommand last = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            return last;
        }

        return null;
    }

    public HXCommand Peek()
    {
        return queue.Peek();
    }

    bool IsTurnProceeding;

    public void ProceedTurn(System.Action endCallback)
    {
        // A call made while a turn is running is ignored, and so is its callback.
        if (!IsTurnProceeding)
            StartCoroutine(ieProceedTurn(endCallback));
    }

    IEnumerator ieProceedTurn(System.Action endCallback)
    {
        EndCallback = endCallback;
        IsTurnProceeding = true;
        history.Clear();

        while (!IsLast())
        {
            WaitCommandEnd = true;
            Next();

            while (WaitCommandEnd)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        EndOfTurn();
    }

    void EndOfTurn()
    {
        IsTurnProceeding = false;
        if (EndCallback != null)
            EndCallback();

        EndCallback = null;
    }

    public void WaitCommand(float time)
    {
        // EndWaiting is invoked by its name as a string, so renaming that method breaks this
        // timer; the flag clears after the given number of seconds.
        Invoke("EndWaiting", time);
    }
}
