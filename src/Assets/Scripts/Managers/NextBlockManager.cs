/*
 * Keeps the current group of block levels and a queue of upcoming groups, and shows them on the
 * current and preview blocks. Initialize and Next each dequeue one group into currentNumbers and
 * generate one more, so after either call blockQueue holds one waiting group for ShowNextNumber
 * and ieShowNextBlock to peek. Groups from customQueue are used before random ones. A level of 0
 * marks an empty slot throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NextBlockManager : Singleton<NextBlockManager>
{
  public Queue<Queue<int>> blockQueue = new Queue<Queue<int>>();
  // 커스텀 큐
  Queue<Queue<int>> customQueue = new Queue<Queue<int>>();
  public Queue<int> currentNumbers = new Queue<int>();

  // 현재 블럭들
  public List<HexagonBlock> currentBlocks = new List<HexagonBlock>();
  // 대기블럭들
  public List<NextBlock> nextBlocks = new List<NextBlock>();

  /// <summary>
  /// Held at one above the limit passed to SetNumberLimit; SaveNumberLimit subtracts that one
  /// again.
  /// </summary>
  private int NumberLimit = 3;

  public float[] BlockCreateCountRate;

  public int CurrentBlockLength
  {
    get
    {
      int count = 0;
      // Counts only nonzero levels; for example, 2,0,0 gives 1.
      foreach (int number in currentNumbers)
      {
        if (number != 0)
        {
          count++;
        }
      }
      return count;
    }
  }

  /// <summary> 몇 개의 블록이 나올지 확률로 정함 </summary>
  public int[] GetRandomNumbers(int maxNumber = 0, float[] BlockCountChanceList = null)
  {
    Queue<int> randomNumbers = new Queue<int>();
    int blockCount = 0;
    if (BlockCountChanceList == null)
    {
      blockCount = Drarevia.Utils.RandomChance.Choose(BlockCreateCountRate, 0);
    }
    else
    {
      blockCount = Drarevia.Utils.RandomChance.Choose(BlockCountChanceList, BlockCountChanceList.Length);
    }

    // With the default maxNumber of 0 and a drawn count of 2, maxNumber becomes 2 before the draw.
    if (maxNumber < blockCount)
    {
      Debug.LogError("최대로 나올수있는 숫자가 배열길이보다 작음! 체크해봐야됨");
      maxNumber = blockCount;
    }

    Singleton<NumberGenerator>.Instance.GetRandomNumber(ref randomNumbers, blockCount, maxNumber);

    return randomNumbers.ToArray();
  }

  /// <summary>
  /// 커스텀 블럭큐 세팅
  /// </summary>
  public void SetCustomBlockQueue(Queue<Queue<int>> customBlockQueue)
  {
    customQueue = customBlockQueue;
  }

  public void Initialize(int NumberLimit = 3)
  {
    SetNumberLimit(NumberLimit);
    // 처음 나올 숫자그룹1 과 대기블럭 숫자그룹2 생성
    GenerateNextNumber();

    // Two groups are generated first so that one remains queued as the preview after this dequeue.
    currentNumbers = blockQueue.Dequeue();
    GenerateNextNumber();

    ShowCurrentNumber();
    ShowNextNumber();
  }

  public void SetNumberLimit(int limit)
  {
    limit++;

    // Only raises the limit: with NumberLimit at 4, SetNumberLimit(2) makes limit 3 and is
    // ignored.
    if (limit > NumberLimit)
    {
      NumberLimit = limit;
    }
  }

  // 다음에 나올 숫자 enqueue
  void GenerateNextNumber()
  {
    // Custom groups are taken in order until customQueue is empty; after that, random groups are
    // built with a count drawn from BlockCreateCountRate and levels bounded by NumberLimit.
    if (customQueue.Count <= 0)
    {
      Queue<int> blockQueue = new Queue<int>();
      int blockCount = Drarevia.Utils.RandomChance.Choose(BlockCreateCountRate, 0);
      Singleton<NumberGenerator>.Instance.GetRandomNumber(ref blockQueue, blockCount, NumberLimit);

      this.blockQueue.Enqueue(blockQueue);
    }
    else
    {
      blockQueue.Enqueue(customQueue.Dequeue());
    }
  }

  public void MakeNextNumber(int[] numbers)
  {
    Queue<int> blockQueue = new Queue<int>();

    for (int i = 0; i < numbers.Length; i++)
    {
      blockQueue.Enqueue(numbers[i]);
    }

    this.blockQueue.Enqueue(blockQueue);
  }

  public void ShowCurrentNumber()
  {
    // All slots are reset to level 0 and Idle first, so slots past the end of currentNumbers stay
    // empty; currentNumbers must not outnumber currentBlocks.
    for (int i = 0; i < currentBlocks.Count; i++)
    {
      currentBlocks[i].monsterBlock.SetLevel(0, false, null);
      currentBlocks[i].transform.parent.GetComponent<Animator>().Play("Idle");
    }


    int index = 0;
    foreach (int number in currentNumbers)
    {
      currentBlocks[index].transform.DOComplete();
      currentBlocks[index].monsterBlock.SetLevel(number, false, null);
      // Random.Range with ints excludes 3, so the block spins 0, 360 or 720 degrees.
      currentBlocks[index].transform.DOLocalRotate(Vector3.right * 360 * Random.Range(0, 3), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);

      if (number > 0)
      {
        currentBlocks[index].transform.parent.GetComponent<Animator>().Play("Focused");
      }
      index++;
    }
  }

  public void CurrentBlocksClearAnimation(System.Action OnComplete = null)
  {
    StartCoroutine(ieCurrentBlocksClearAnimation(OnComplete));
  }

  IEnumerator ieCurrentBlocksClearAnimation(System.Action OnComplete)
  {
    for (int i = 0; i < currentBlocks.Count; i++)
    {
      currentBlocks[i].monsterBlock.DisappearAnimation(null, null);
      currentBlocks[i].transform.parent.GetComponent<Animator>().Play("Idle");

      // Staggers the disappear animations 0.1 s apart before OnComplete runs.
      yield return new WaitForSeconds(0.1f);
    }

    if(OnComplete != null)
      OnComplete();
  }

  // 다음에 나올 블록들을 보여주는 애니메이션
  IEnumerator ieShowNextBlock(System.Action OnComplete)
  {
    for (int i = 0; i < nextBlocks.Count; i++)
    {
      if (i < currentNumbers.Count)
      {
        // ToArray in queue order gives the i-th current level; the callback applies it only when
        // the flight ends.
        nextBlocks[i].MoveToCurrentBlockPositionAnimation(currentBlocks[i], currentNumbers.ToArray()[i], delegate (HexagonBlock block, int lv) 
        { 
          block.transform.DOComplete();
          block.monsterBlock.SetLevel(lv, false, null);

          block.monsterBlock.StartUpgradeAnimation(lv, null, null);
          if (lv > 0)
          {
            block.transform.parent.GetComponent<Animator>().Play("Focused");
          }
          else
          {
            block.transform.parent.GetComponent<Animator>().Play("Idle");
          }
        });

        yield return new WaitForSeconds(0.1f);
      }
    }

    for (int i = 0; i < nextBlocks.Count; i++)
    {
      nextBlocks[i].SetLevel(0);
    }

    int index = 0;

    // Peek sees the group that Next generated before starting this coroutine, so the previews show
    // the following turn.
    foreach (int item in blockQueue.Peek())
    {
      nextBlocks[index].ShowNextNumberAnimation(item, null);
      index++;
      yield return new WaitForSeconds(0.1f);
    }

    // 다음 블럭 준비

    yield return new WaitForSeconds(0.2f);

    if(OnComplete != null)
      OnComplete();
  }

  public void ShowNextNumber()
  {
    for (int i = 0; i < nextBlocks.Count; i++)
    {
      nextBlocks[i].SetLevel(0);
    }

    // 각 nextblock 들은 큐에 있어야 하고, nextBlooks 와 Peek 사이즈는 같아야함
    int index = 0;
    // Indexes nextBlocks by position, so the peeked group must not be longer than nextBlocks.
    foreach (int item in blockQueue.Peek())
    {
      nextBlocks[index].SetLevel(item);
      nextBlocks[index].transform.DOLocalRotate(Vector3.up * 360 * Random.Range(0, 3), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine);
      index++;
    }
  }

  public void testRandomNumberGen()
  {
    // Advances the turn the same way Next does, but shows the result at once without animation.
    currentNumbers = blockQueue.Dequeue();
    GenerateNextNumber();

    ShowCurrentNumber();
    ShowNextNumber();
  }

  public void Next(System.Action OnComplete)
  {
    currentNumbers = blockQueue.Dequeue();
    GenerateNextNumber();

    StartCoroutine(ieShowNextBlock(OnComplete));
  }

  public void Copy()
  {
    // With one waiting group, as Initialize and Next leave it, this replaces the preview with a
    // copy of the current levels.
    blockQueue.Dequeue();
    MakeNextNumber(currentNumbers.ToArray());
    ShowNextNumber();
  }

  public void CutOutLastNumber(int amount, bool ShowCurrent = true)
  {
    for (int i = 0; i < amount; i++)
    {
      // Removes from the front of the queue and stops at one level, so at least one level stays.
      if (currentNumbers.Count == 1)
        break;
      currentNumbers.Dequeue();
    }

    if (ShowCurrent)
    {
      ShowCurrentNumber();
    }
  }

  public void SetCurrentNumber(int level)
  {
    currentNumbers.Clear();
    currentNumbers.Enqueue(level);

    ShowCurrentNumber();
  }

  public void ChangeCurrentNumbers(bool ShowCurrent = true)
  {
    int[] changedNumbers = GetRandomNumbers(NumberLimit);

    currentNumbers.Clear();

    // Pads or truncates to exactly three slots; for example, 4,1 becomes 4,1,0.
    for (int i = 0; i < 3; i++)
    {
      if (i < changedNumbers.Length)
      {
        currentNumbers.Enqueue(changedNumbers[i]);
      }
      else
      {
        currentNumbers.Enqueue(0);
      }
    }

    if (ShowCurrent)
    {
      ShowCurrentNumber();
    }
  }

  public void ChangeCurrentNumbers(int[] level)
  {
    currentNumbers.Clear();

    for (int i = 0; i < 3; i++)
    {
      if (i < level.Length)
      {
        currentNumbers.Enqueue(level[i]);
      }
      else
      {
        currentNumbers.Enqueue(0);
      }
    }

    ShowCurrentNumber();
  }



  const string KeyNumberLimit = "HXD_NUMBER_LIMIT";
  public void SaveNumberLimit()
  {
    // The stored value drops the extra one; LoadNumberLimit assigns the stored value as it is, or
    // 3 when no key exists.
    ES3.Save<int>(KeyNumberLimit, NumberLimit - 1);   // 나올 수 있는 최대 등급
  }

  public int LoadNumberLimit()
  {
    if(ES3.KeyExists(KeyNumberLimit))
    {
      NumberLimit = ES3.Load<int>(KeyNumberLimit);  
    }
    else
    {
      NumberLimit = 3;
    }

    return NumberLimit;
  }

  public int GetNumberLimit()
  {
    Debug.Log("현재 나올 수 있는 최대 등급 : " + NumberLimit);
    return NumberLimit;
  }
}
