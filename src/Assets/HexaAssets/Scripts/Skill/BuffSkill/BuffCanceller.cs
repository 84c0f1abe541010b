/*
 * Shows a row of condition sprites over a character and removes a target buff once every condition
 * is broken. SetCondition picks a random number of conditions, shows them in the first child slots
 * and subscribes to the character's damage event. Each hit breaks a condition matching the
 * attacker's block level and animates it out; when none remain, OnBreakAll unsubscribes and
 * removes the buff. Ordering spaces the active slots 0.15 apart from an offset based on how many
 * conditions remain.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Linq;
public class BuffCanceller : MonoBehaviour
{
    public Sprite[] ConditionSprites;
    public SpriteRenderer[] Conditions;

    public HXBaseBuff targetBuff;

    public HXCharacterController character;
    public int[] tempConditions;

    private List<int> currentConditionList = new List<int>();
    private List<int> currentConditionSlotList = new List<int>();

    /// <summary>
    /// Weights passed to the random picker; only the first n are used when n conditions are made.
    /// </summary>
    public float[] BlockCountChanceList = new float[] { 0, 5, 10, 2 };

    private void Awake()
    {
        if (ConditionSprites.Length < 7)
        {
            Debug.LogWarning("버프 해제 컨트롤러의 스프라이트 등록 갯수가 7개 미만입니다. 스프라이트를 확인해주세요.");
        }
        // Every child SpriteRenderer becomes a condition slot, so the slot count is the number of
        // renderers under this object.
        Conditions = GetComponentsInChildren<SpriteRenderer>();
    }

    public void SetCondition(Vector2Int createCountMinMax, HXCharacterController target)
    {
        currentConditionList.Clear();
        currentConditionSlotList.Clear();


        // Random.Range with ints excludes its upper bound, so the count runs from x to y, capped
        // at the weight list length of 4; e.g. (1, 3) gives 1 to 3.
        float[] tempArr = new float[Random.Range(createCountMinMax.x, Mathf.Min(createCountMinMax.y + 1, BlockCountChanceList.Length + 1))];

        for (int i = 0; i < tempArr.Length; i++)
        {
            tempArr[i] = BlockCountChanceList[i];
        }

        int[] randomNumbers = NextBlockManager.Instance.GetRandomNumbers(ConditionSprites.Length, tempArr);

        if (target != null)
        {
            target.ability.OnDamage += OnCharacterDamage;
            character = target;
        }

        if (Conditions.Length <= randomNumbers.Length)
        {
            Debug.LogWarning("버프 해제 조건의 개수가 너무 많습니다. 현재 설정할 수 있는 해제제 조건의 개수는 " + Conditions.Length + "입니다");
        }

        int k = 0;
        for (int i = 0; i < Conditions.Length; i++)
        {
            if (i < randomNumbers.Length)
            {
                Conditions[i].gameObject.SetActive(true);
                // Picked numbers start at 1, hence the -1 when choosing the sprite; k moves in
                // step with i.
                Conditions[i].sprite = ConditionSprites[randomNumbers[k]-1];
                // An instant fade back to full alpha undoes the fade left by an earlier break.
                Conditions[i].DOFade(1, 0);
                currentConditionList.Add(randomNumbers[k]);
                currentConditionSlotList.Add(i);
                k++;
            }
            else
            {
                Conditions[i].gameObject.SetActive(false);
            }
        }
        Ordering();
    }

    private void OnCharacterDamage(float damage, HXCharacterController attacker)
    {
        print("buff canceller : on damage by " + attacker.name);
        BreakCondition(attacker.ability.status.BlockLevel);
    }

    public void BreakCondition(int number)
    {
        // Zero or negative numbers never match a condition and never reach the empty check.
        if (number <= 0)
        {
            return;
        }

        if (currentConditionList.Contains(number))
        {
            int listIndex = currentConditionList.IndexOf(number);
            BreakConditionAnimation(currentConditionSlotList[listIndex]);
            currentConditionList.RemoveAt(listIndex);
            currentConditionSlotList.RemoveAt(listIndex);
        }


        // Checked after every valid hit, so a hit that matches nothing still ends the canceller
        // when the list is already empty.
        if (currentConditionList.Count == 0)
        {
            OnBreakAll();
        }
    }

    void BreakConditionAnimation(int index)
    {
        var seq = DOTween.Sequence();
        seq.Append(Conditions[index].transform.DOShakePosition(0.3f, Vector3.one * 0.03f, 20));
        seq.Append(Conditions[index].DOFade(0, 0.3f));
        // The slot is hidden and the row is laid out again only when the fade finishes.
        seq.OnComplete(() =>
            {
                Conditions[index].gameObject.SetActive(false);
                Ordering();
            });
    }

    private void OnDisable()
    {
        if (character != null)
        {
            try
            {
                character.ability.OnDamage -= OnCharacterDamage;
            }
            catch
            {
                print("구독해지 실패");
            }
        }
    }

    public void OnBreakAll()
    {
        if (character != null)
        {
            character.ability.OnDamage -= OnCharacterDamage;
        }
        currentConditionList.Clear();
        currentConditionSlotList.Clear();
        targetBuff.buffTarget.skillController.RemoveBuff(targetBuff);
    }

    public void Ordering()
    {
        float baseInterval = 0.075f;
        int count = currentConditionList.Count;
        
        print("정렬.." + count);
        float startPoint = 0;
        if (count % 2 == 0)
        {
            baseInterval = 0.15f;
            // Even counts centre on a half step: two slots sit at -0.075 and 0.075.
            startPoint = (baseInterval / 2f) + (count / 2) * baseInterval * -1;
        }
        else
        {
            baseInterval = 0.15f;
            // Odd counts put the middle slot at zero: three slots sit at -0.15, 0 and 0.15.
            startPoint = ((count - 1) * 0.5f)* baseInterval * -1f;
        }

        int k = 0;
        for (int i = 0; i < Conditions.Length; i++)
        {
            if (Conditions[i].gameObject.activeSelf)
            {
                Conditions[i].transform.localPosition = new Vector3(startPoint + k * baseInterval, Conditions[i].transform.localPosition.y, Conditions[i].transform.localPosition.z);
                ++k;
            }
        }
    }
}
