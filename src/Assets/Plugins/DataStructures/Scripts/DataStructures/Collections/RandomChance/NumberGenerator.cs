/*
 * Draws distinct weighted numbers for other code and keeps adjustable weights. Start snapshots
 * numberChance so ResetWeightArray can undo UpdateWeightArray changes. GetRandomNumber draws from
 * a per-call copy, so neither side disturbs the other.
 */
using System;
using System.Collections.Generic;

public class NumberGenerator : Singleton<NumberGenerator>
{
  public float[] numberChance;

  float[] InitNumberChanceArr;

  protected override void Start()
  {
    base.Start();

    // Taken after base.Start, so ResetWeightArray only has a snapshot to restore once Start has
    // run.
    InitNumberChanceArr = new float[numberChance.Length 
    ];
    Array.Copy(numberChance, InitNumberChanceArr, numberChance.Length);
  }

  // 랜덤으로 숫자를 만들어주는 함수
  public void GetRandomNumber(ref Queue<int> numberQueue, int numberCount, int maxNumber)
  {
    numberQueue.Clear();
    UnityEngine.Debug.Log(DateTime.Now.ToLongTimeString() + "랜덤 숫자 생성 시작");

    // Cloned so that zeroing drawn entries below never alters the persistent weights.
    float[] newNumberChance = (float[])numberChance.Clone();

    for (int i = 0; i < numberCount; i++)
    {
      int randomValue = Drarevia.Utils.RandomChance.Choose(newNumberChance, maxNumber);
      bool isContain = false;

      // 큐에 한번 뽑힌 녀석들은 다시 안나오도록 함
      newNumberChance[randomValue] = 0;
      isContain = numberQueue.Contains(randomValue);

      if (!isContain)
      {
        numberQueue.Enqueue(randomValue);
      }
      else
      {
        UnityEngine.Debug.Log($"중복 : {randomValue}");
        // A repeat undoes the increment, so the loop only advances on a value not yet queued.
        i--;
      }
    }

    UnityEngine.Debug.Log(DateTime.Now.ToLongTimeString() + "랜덤 숫자 생성 끝");
  }

  public void UpdateWeightArray(int TargetLevel, float AddOrSubtractValue)
  {
    numberChance[TargetLevel] += AddOrSubtractValue;
  }

  public void ResetWeightArray()
  {
    Array.Copy(InitNumberChanceArr, numberChance, numberChance.Length);
  }
}
