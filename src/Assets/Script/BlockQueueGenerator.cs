/*
 * A tutorial step that hands a fixed block queue to NextBlockManager and then completes at once.
 * Each Vector3Int becomes one inner queue of levels, and the whole list is handed over before
 * Initialize is called on the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBlockQueueGenerator : BaseTutorialItem
{
    //큐 데이터는 하나의 조각으로 2개의 레벨값. 3레벨인 데이터를 넘길때는, 레벨3의 2개조각이 된 값인 3,3을 넘겨주어야 한다.
    public List<Vector3Int> CustomQueueData = new List<Vector3Int>();

    public override void Run(Action _OnComplete)
    {
        base.Run(_OnComplete);
        Debug.Log("블록 생성기 시작");
        if (CustomQueueData.Count > 0)
        {
            if (NextBlockManager.Instance != null)
            {
                Queue<Queue<int>> queueElement = new Queue<Queue<int>>();

                for (int i = 0; i < CustomQueueData.Count; i++)
                {
                    Queue<int> queue = new Queue<int>();
                    queue.Enqueue(CustomQueueData[i].x);
                    // A zero or negative y ends the entry, so z is read only when y is positive;
                    // for example (3,3,0) gives the queue 3,3 and (2,0,5) gives just 2.
                    if (CustomQueueData[i].y > 0)
                    {
                        queue.Enqueue(CustomQueueData[i].y);
                        if (CustomQueueData[i].z > 0)
                        {
                            queue.Enqueue(CustomQueueData[i].z);
                        }
                    }

                    queueElement.Enqueue(queue);
                }

                NextBlockManager.Instance.SetCustomBlockQueue(queueElement);
                NextBlockManager.Instance.Initialize(3);
            }
            else
            {
                Debug.LogError("NextBlockManager가 초기화 되지 않았거나, Null입니다.");
            }
        }

        // Complete runs even when the data list is empty or the manager is missing, so the
        // tutorial does not wait on this step.
        Complete();
    }
}
