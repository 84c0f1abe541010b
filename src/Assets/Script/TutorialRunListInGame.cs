/*
 * A battle-time version of the child step list that waits for a given wave before running. Run
 * subscribes to BattleManager's wave start event. When the wave index equals
 * StartTutorialWaveNumber, the children run in order, one at a time, and Complete unsubscribes
 * from the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialProgressItemInGame : BaseTutorialItem
{
    public int StartTutorialWaveNumber;
    public BaseTutorialItem[] ChildTutorialItems;

    public override void Run(Action _OnComplete)
    {
        Debug.Log("튜토리얼 아이템 시작 : " + gameObject.name);
        base.Run(_OnComplete);
        BattleManager.Instance.OnWaveStart += CheckWave;
    }

    /// <summary>
    /// 웨이브에 정해진 특정 번호면 튜토리얼 아이템 실행
    /// </summary>
    /// <param name="waveIndex"></param>
    private void CheckWave(int waveIndex)
    {
        Debug.Log("웨이브 체크..." + waveIndex);
        // Only an exact match starts the children; any other wave index is logged and ignored.
        if (waveIndex == StartTutorialWaveNumber)
        {
            Debug.Log("튜토리얼 실행. 웨이브 = " + waveIndex);
            StartCoroutine(ChildTutorialItemRun());
        }
    }

    /// <summary>
    /// Unsubscribing here stops later wave starts from calling CheckWave after the step has ended.
    /// </summary>
    public override void Complete()
    {
        base.Complete();
        BattleManager.Instance.OnWaveStart -= CheckWave;
    }

    IEnumerator ChildTutorialItemRun()
    {
        bool Running = false;

        for (int i = 0; i < ChildTutorialItems.Length; i++)
        {
            if (!ChildTutorialItems[i].IsComplete())
            {
                Running = true;

                ChildTutorialItems[i].Run(() =>
                {
                    Running = false;
                });

                // Polls once per frame until the current child's callback sets Running back to
                // false.
                while (Running)
                {
                    yield return null;
                }
            }
        }

        Complete();
    }
}
