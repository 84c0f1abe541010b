/*
 * Runs a timed gold-mine job. Once the structure has a level, work lasts WorkTimeHour hours of
 * server time; when it ends, collecting gold and gems restarts the job. SD_GoldMineState holds the
 * start time, finish time and started flag, and is saved with ES3 under a fixed key, so a job
 * survives across sessions. A coroutine refreshes the panel every second, switching between a
 * countdown with a progress bar and a finished view that enables collection. Opening the panel
 * through UI_CanvasCameraPair hides the main menu, name tags and pets, zooms the lobby camera and
 * turns worker mining sounds up; closing reverses this.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SD_GoldMineState
{
	public int TotalRunningTimeMin;
	public DateTime startTime;
	public DateTime finishTime;
	public bool IsStarted;

	StringBuilder sb = new StringBuilder();

	public bool IsFinish()
	{
		// Before any job starts, finishTime holds the DateTime default, which the comparison below
		// would read as finished.
		if (IsStarted == false) return false;

		return (finishTime <= Singleton<ServerTimeUtils>.Instance.GetTime());
	}

	public string GetRemainWorkTime()
	{
		// Builds hh:mm:ss from the hour, minute and second parts of the time left; 2 h 5 min 7 s
		// gives "02:05:07". The shared StringBuilder is cleared by setting its length to 0 and
		// reused on each call.
		var t = finishTime - Singleton<ServerTimeUtils>.Instance.GetTime();

		sb.Length = 0;
		sb.Append(TimeSpan.FromSeconds(t.TotalSeconds).Hours.ToString("D2"));
		sb.Append(":");
		sb.Append(TimeSpan.FromSeconds(t.TotalSeconds).Minutes.ToString("D2"));
		sb.Append(":");
		sb.Append(TimeSpan.FromSeconds(t.TotalSeconds).Seconds.ToString("D2"));

		return sb.ToString();
	}
}



[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_GoldMineManager : MonoBehaviour
{
	UI_CanvasCameraPair pair;

	public const string GoldMineDataKey = "HXD2_GOLDMINE_KEY";

	[Header("UI Elements")]
	public TextMeshProUGUI WorkStateText;
	public TextMeshProUGUI RemainingTimeText;
	public SpineGoldMineWorker[] Workers;
	public UI_GageBar WorkProgressBar;
	public Button AcquisitionButton;
	public GameObject FinishNotifyIcon;

	[Header("GoldMine Properties")]
	public BaseDungeonStructure GoldMineStructure;
	public int WorkTimeHour = 8;
	public int[] GoldProduntionByHour = new int[] { 1000, 2000, 4000 };
	public int[] GemProductionByTime = new int[] { 0, 15, 30 };

	SD_GoldMineState StateData;

	private void Awake()
	{
		pair = GetComponent<UI_CanvasCameraPair>();
		// Replaces the inspector value with the structure's workers. The structure must be a
		// DS_GoldMine for this cast to yield them.
		Workers = (GoldMineStructure as DS_GoldMine).Workers;

		pair.OnAdded += OnAdded;
		pair.OnCloseEvent += OnClose;
	}

	public float OnAddZoomLevel = -3f;

	void OnAdded()
	{
		Singleton<UI_MainMenuController>.Instance.Hide();
		Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(false);
		Singleton<LobbyManager>.Instance.SetMainCameraPosition(GoldMineStructure.Structures.transform.GetChild(0));
		Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel, 0.5f);
		Singleton<DungeonNPCManager>.Instance.HideAllPets();

		foreach (var item in Workers)
		{
			item.SetMiningSFXVolume(0.5f);
		}
	}

	void OnClose()
	{
		Singleton<UI_MainMenuController>.Instance.Show();
		Singleton<LobbyManager>.Instance.ResetCameraTarget();
		Singleton<LobbyManager>.Instance.ResetZoom();
		Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(true);
		Singleton<DungeonNPCManager>.Instance.ShowAllPets();

		foreach (var item in Workers)
		{
			item.SetMiningSFXVolume(0);
		}
	}

	// Use this for initialization
	void Start()
	{
		GoldMineStructure.OnStateChanged += OnStructureStateChanged;
		FinishNotifyIcon.SetActive(false);
		// Load must run before the check below, which reads StateData. A levelled structure with
		// no saved job starts one at once; otherwise OnStructureStateChanged starts it later.
		Load();

		if (GoldMineStructure.stateData.Level > 0 &&
			StateData.IsStarted == false)
		{
			StartWork();
		}

		UpdateUI();
		Initialized = true;
		StartCoroutine(TimeChecker());

		// A restored job that is still running resumes the worker animations. StartWork already
		// does this for a job it has just started.
		if (StateData.IsStarted == true &&
			StateData.IsFinish() == false)
		{
			foreach (var item in Workers)
			{
				item.StartMining();
			}
		}
	}

	void OnStructureStateChanged()
	{
		// Relies on the order of StructureState values: any state at or after UPGRADABLE starts
		// the first job if none has begun.
		if (GoldMineStructure.stateData.currentState >= StructureState.UPGRADABLE &&
			StateData.IsStarted == false)
		{
			StartWork();
		}
	}

	void Load()
	{
		if (ES3.KeyExists(GoldMineDataKey))
		{
			StateData = ES3.Load<SD_GoldMineState>(GoldMineDataKey);
		}
		else
		{
			StateData = new SD_GoldMineState();
			StateData.IsStarted = false;
		}
	}

	void Save()
	{
		ES3.Save<SD_GoldMineState>(GoldMineDataKey, StateData);
	}

	void StartWork()
	{
		// Both times come from ServerTimeUtils. With the default 8 hours, a start at 10:00
		// finishes at 18:00. Saving at once keeps the job if the game quits.
		StateData.finishTime = Singleton<ServerTimeUtils>.Instance.GetTime().AddHours(WorkTimeHour);
		StateData.startTime = Singleton<ServerTimeUtils>.Instance.GetTime();

		StateData.IsStarted = true;
		Save();

		foreach (var item in Workers)
		{
			item.StartMining();
		}

		UpdateUI();
	}

	void SetAllWorkersState(CharacterState state)
	{
		foreach (var item in Workers)
		{
			item.SetAniState(state);
		}
	}

	public void UpdateUI()
	{
		// While the job runs, the bar gets elapsed seconds out of the full job length; two hours
		// into an 8-hour job that is 7200 of 28800.
		if (StateData.IsFinish() == true)
		{
			RemainingTimeText.text = "작업완료";
			SetAllWorkersState(CharacterState.VICTORY);
			WorkProgressBar.SetData(1.0f, 1.0f);
			WorkStateText.color = Color.green;
			WorkStateText.text = "작업 완료!";
			AcquisitionButton.interactable = true;
			FinishNotifyIcon.SetActive(true);
		}
		else
		{
			RemainingTimeText.text = StateData.GetRemainWorkTime();
			AcquisitionButton.interactable = false;
			WorkStateText.color = Color.yellow;
			WorkStateText.text = "작업 중입니다...";
			WorkProgressBar.SetData((float)(Singleton<ServerTimeUtils>.Instance.GetTime() - StateData.startTime).TotalSeconds, WorkTimeHour * 3600f);
			FinishNotifyIcon.SetActive(false);
		}
	}

	public void OnAqquisitionButtonClick()
	{
		var level = GoldMineStructure.stateData.Level;

		// The level indexes the tables from 1, so it must lie between 1 and the table length. With
		// the defaults, level 2 gives 2000 × 8 = 16000 gold and 15 gems. The reward goes straight
		// into DataController, and StartWork begins the next job.
		var increaseGold = GoldProduntionByHour[level - 1] * WorkTimeHour;
		var increaseGem = GemProductionByTime[level - 1];

		Singleton<DataController>.Instance.assets[AssetType.GOLD] += increaseGold;
		Singleton<DataController>.Instance.assets[AssetType.GEM] += increaseGem;

		Singleton<UI_GetItemEventPanel>.Instance.ClearItemList();
		Singleton<UI_GetItemEventPanel>.Instance.AddItemData(Prefixes.AssetItemIds[(int)AssetType.GOLD], increaseGold).AddItemData(Prefixes.AssetItemIds[(int)AssetType.GEM], increaseGem).Show();

		StartWork();
	}

	bool Initialized = false;
	/// <summary>
	/// Loops for the component's lifetime, calling UpdateUI once a second after Start sets
	/// Initialized.
	/// </summary>
	IEnumerator TimeChecker()
	{
		while (true)
		{
			if (Initialized)
				UpdateUI();

			yield return new WaitForSeconds(1f);
		}
	}
}
