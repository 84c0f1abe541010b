/*
 * A tutorial made of child steps that run one after another in a coroutine. Each incomplete child
 * is started, and the coroutine waits one frame at a time until that child's callback fires.
 * Children already complete are skipped, and when the list is done the item completes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialProgressItem : BaseTutorialItem
{
    public string TutorialId;
    public BaseTutorialItem[] ChildTutorialItems;

    public override void Run(Action _OnComplete)
    {
        base.Run(_OnComplete);
        StartCoroutine(ChildTutorialItemRun());
    }

    IEnumerator ChildTutorialItemRun()
    {
        bool Running = false;
        Debug.Log("Tutorial Item " + gameObject.name + "Start");

        for (int i = 0; i < ChildTutorialItems.Length; i++)
        {
            if (!ChildTutorialItems[i].IsComplete())
            {
                Running = true;
                Debug.Log("Child Tutorial Item " + ChildTutorialItems[i].gameObject.name + "Start");
                ChildTutorialItems[i].Run(() =>
                {
                    Running = false;
                });

                // If a child never calls its completion callback, the sequence waits here for
                // good.
                while (Running)
                {
                    yield return null;
                }
            }
        }

        Complete();
    }
}
