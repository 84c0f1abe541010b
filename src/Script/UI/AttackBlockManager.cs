/*
 * Picks a set of attack block levels for a round and shows them in UI slots. It also biases the
 * number generator toward those levels. When a puzzle merge happens, the pre-merge level is
 * checked against this set, and a matching slot is cleared to 0. A slot value of 0 means empty or
 * cleared. Once every value is 0, CheckCanMakeBlock and CanPlayerAttack both return true. Start
 * must run before merges are tracked, because that is where the handler is attached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AttackBlockManager : Singleton<AttackBlockManager>
{
	public UI_AttackBlock[] AttackBlocks;
	/// <summary>
	/// Level per slot, index-aligned with AttackBlocks; a value of 0 marks an empty or cleared
	/// slot.
	/// </summary>
	List<int> AttackBlockNumbers = new List<int>();
	public List<float> AttackBlockCountChance = new List<float>();
	public Image AttackReadyImage;
	/// <summary>
	/// Blocks re-entry into ShowAttackEvent until its final callback has run. A call made while the
	/// event is playing returns at once and its OnComplete is never invoked.
	/// </summary>
	bool IsAttackEventPlaying = false;

	protected override void Start()
	{
		base.Start();

		AttackReadyImage.gameObject.SetActive(false);
		Singleton<PuzzleProcessManager>.Instance.OnBlockMerged += OnBlockMerged;
	}

	private void OnBlockMerged(BlockMergeData data)
	{
		List<int> attackLevels = new List<int>();
		attackLevels.Add(data.BeforeLevel);
		AttackBlockCheck(attackLevels);
	}

	public void ShowAttackEvent(System.Action OnComplete)
	{
		if (IsAttackEventPlaying) return;
		IsAttackEventPlaying = true;

		AttackReadyImage.gameObject.SetActive(true);
		AttackReadyImage.transform.localScale = Vector3.one;
		// The sequence runs in order: shake for 0.5 s, snap back to scale 1, wait 1.25 s, shrink
		// to 0 over 0.25 s, then hide, clear the flag and call OnComplete.
		AttackReadyImage.transform.DOShakeScale(0.5f, new Vector3(1f, 1.5f, 1), 20, 90, true).OnComplete(() => {
			AttackReadyImage.transform.localScale = Vector3.one;
			AttackReadyImage.transform.DOScale(0f, 0.25f).SetDelay(1.25f).SetEase(Ease.InBack).OnComplete(() =>
			{
				AttackReadyImage.gameObject.SetActive(false);
				IsAttackEventPlaying = false;
				if (OnComplete != null)
					OnComplete();
			});
		});
	}

	public void MakeAttackBlock(System.Action OnComplete = null)
	{
		Debug.Log(System.DateTime.Now.ToLongTimeString() + "캐릭터 공격 블록 생성 시작");
		int[] AttackBlockNumberArray = Singleton<NextBlockManager>.Instance.GetRandomNumbers(Singleton<NextBlockManager>.Instance.GetNumberLimit(), AttackBlockCountChance.ToArray());
		AttackBlockNumbers.Clear();
		AttackBlockNumbers.AddRange(AttackBlockNumberArray);

		// Weights are reset first, so only this round's nonzero levels get the 5f weight update.
		Singleton<NumberGenerator>.Instance.ResetWeightArray();
		for (int i = 0; i < AttackBlockNumbers.Count; i++)
		{
			if (AttackBlockNumbers[i] > 0)
			{
				Singleton<NumberGenerator>.Instance.UpdateWeightArray(AttackBlockNumbers[i], 5f);
			}
		}
		Debug.Log(System.DateTime.Now.ToLongTimeString() + "캐릭터 공격 블록 생성 종료");
		ShowAttackBlockUI();
		if (OnComplete != null)
			OnComplete();
	}

	void ShowAttackBlockUI()
	{
		// Every slot is zeroed before filling. This needs AttackBlockNumbers to hold no more
		// entries than AttackBlocks has slots.
		for (int i = 0; i < AttackBlocks.Length; i++)
		{
			AttackBlocks[i].SetLevel(0);
		}

		int arrayIndex = 0;
		foreach (var level in AttackBlockNumbers)
		{
			AttackBlocks[arrayIndex].ShowNextNumberAnimation(level);
			arrayIndex++;
		}
	}

	public bool IsAttackBlock(int blockLevel)
	{
		return AttackBlockNumbers.Contains(blockLevel);
	}

	public bool CheckCanMakeBlock()
	{
		for (int i = 0; i < AttackBlockNumbers.Count; i++)
		{
			if (AttackBlockNumbers[i] > 0)
			{
				return false;
			}
		}
		return true;
	}

	public int AttackBlockCheck(List<int> blockLevels)
	{
		var FindCount = 0;

		for (int i = 0; i < blockLevels.Count; i++)
		{
			// Each matching level clears only the first slot holding it. For example, numbers
			// [3,3,0] checked with levels [3] become [0,3,0], and the method returns 1.
			if (AttackBlockNumbers.Contains(blockLevels[i]))
			{
				var FindIndex = AttackBlockNumbers.FindIndex(x => x == blockLevels[i]);
				AttackBlockNumbers[FindIndex] = 0;
				AttackBlocks[FindIndex].SetLevel(0);
				FindCount++;
			}
		}

		if (FindCount > 0)
		{
			// The board is refreshed only when at least one slot was cleared.
			Singleton<BlockStageManager>.Instance.UpdateAllBlocks();
		}

		return FindCount;
	}

	public bool CanPlayerAttack()
	{
		for (int i = 0; i < AttackBlockNumbers.Count; i++)
		{
			if (AttackBlockNumbers[i] > 0)
			{
				return false;
			}
		}
		return true;
	}
}
