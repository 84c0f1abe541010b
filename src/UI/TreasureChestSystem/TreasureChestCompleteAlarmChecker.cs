/*
 * Turns an alarm image on when any checked treasure slot has finished. It rechecks on each slot
 * state change and once in Start. With syncAlarmTarget set, it hands the check to that checker and
 * copies its state through OnStateChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TreasureChestCompleteAlarmChecker : MonoBehaviour
{
	public Image AlarmImage;

	public bool IsAlarmOn;

	public Action<bool> OnStateChanged;

	public TreasureChestCompleteAlarmChecker syncAlarmTarget;

	public System.Collections.Generic.List<UI_TreasureBoxSlot> CheckTargetSlots =
		new System.Collections.Generic.List<UI_TreasureBoxSlot>();

	private bool Inited;

	private void Awake()
	{
		if (syncAlarmTarget != null)
		{
			syncAlarmTarget.OnStateChanged += SyncState;
			SyncStateTarget();
		}

		for (int i = 0; i < CheckTargetSlots.Count; i++)
		{
			CheckTargetSlots[i].OnSlotStateChanged += OnBoxSlotStateChanged;
		}
	}

	private void Start()
	{
		Inited = true;
		CheckCompletedBoxExsists();
	}

	void OnBoxSlotStateChanged(int slotIndex)
	{
		CheckCompletedBoxExsists();
	}

	public bool CheckCompletedBoxExsists()
	{
		if (syncAlarmTarget != null)
		{
			// The target's ChangeState raises OnStateChanged, which SyncState relays, so this
			// checker's image updates as well.
			return syncAlarmTarget.CheckCompletedBoxExsists();
		}

		bool isAlarmOn = false;
		for (int i = 0; i < CheckTargetSlots.Count; i++)
		{
			// Slots are looked up by loop index, so the checked slots are 0 to Count-1 in
			// UI_TreasureRoom, not the slots' own indexes.
			if (Singleton<UI_TreasureRoom>.Instance.GetSlotSD(i).slotState == WorkSlotState.FINISHED)
			{
				isAlarmOn = true;
				break;
			}
		}

		ChangeState(isAlarmOn);

		return isAlarmOn;
	}

	void ChangeState(bool stateOn)
	{
		IsAlarmOn = stateOn;
		AlarmImage.enabled = stateOn;
		Debug.Log("알람 상태 값 변화 : " + stateOn);
		if (OnStateChanged != null)
		{
			OnStateChanged(IsAlarmOn);
		}
	}

	void SyncState(bool state)
	{
		Debug.Log("싱크 변화 됨");
		ChangeState(state);
	}

	private void SyncStateTarget()
	{
		// Sets this checker's starting state from the target right after subscribing to it.
		if (syncAlarmTarget != null && syncAlarmTarget.CheckCompletedBoxExsists())
		{
			Debug.Log("싱크 상태 ON");
			ChangeState(true);
		}
		else
		{
			Debug.Log("싱크 상태 OFF");
			ChangeState(false);
		}
	}
}
