/*
 * Refills energy over time: one unit per EnergyRefillTimeSec since LastEnergyCheckTime, capped at
 * MaxEnergy. The energy count itself lives in DataController's assets; this class only keeps and
 * saves the check time through ES3. Whenever energy is full, the clock is reset to now, so time
 * spent full does not bank extra refills. Refills are calculated lazily, on GetEnergy, Consume,
 * asset changes and remaining-time queries.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ArcanaEnergyManager : Singleton<ArcanaEnergyManager>
{
	/// <summary>
	/// MaxEnergy is this value plus 5 per player level.
	/// </summary>
	public const int MinimumEnergyCount = 45;
	private SD_ArcanaEnergy energy;
	public int EnergyRefillTimeSec = 180;

	/// <summary>
	/// For example, player level 3 gives 45 + 15 = 60.
	/// </summary>
	public int MaxEnergy
	{
		get
		{
			return MinimumEnergyCount + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.playerData.Level * 5;
		}
	}

	void Awake()
	{
		// Loading in Awake makes the energy record exist before any Start-time listener or query
		// uses it.
		Load();
	}

	protected override void Start()
	{
		base.Start();
		Singleton<DataController>.Instance.AddAssetValueChangeListener(OnArcanaEnergyValueChanged);
	}

	private void OnArcanaEnergyValueChanged(AssetType type, int value)
	{
		if (type == AssetType.ARCANA_ENERGY)
		{
			// While energy is full, the clock keeps being moved to now, so refill time only counts
			// once energy drops below max.
			if (Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] >= MaxEnergy)
			{
				energy.LastEnergyCheckTime = Singleton<ServerTimeUtils>.Instance.GetTime();
			}
			else
			{
				CheckEnergy();
			}
			Save();
		}
	}

	private void Save()
	{
		if (energy != null)
		{
			ES3.Save(SD_ArcanaEnergy.SaveKey, energy);
		}
	}

	private void Load()
	{
		if (ES3.KeyExists(SD_ArcanaEnergy.SaveKey))
		{
			energy = ES3.Load<SD_ArcanaEnergy>(SD_ArcanaEnergy.SaveKey);
		}
		else
		{
			energy = new SD_ArcanaEnergy();
			energy.InitTime();
			Save();
		}
		//  현재 에너지가 최대치가 되었으면 현재 시간으로 초기화 해버리자
		if (Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] >= MaxEnergy)
		{
			energy.LastEnergyCheckTime = Singleton<ServerTimeUtils>.Instance.GetTime();
			Debug.Log("행동력 가득 차있네?!");
		}
	}

	public int GetEnergy()
	{
		CheckEnergy();
		return Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY];
	}

	void CheckEnergy()
	{
		var nowTime = Singleton<ServerTimeUtils>.Instance.GetTime();
		var diffTime = (nowTime - energy.LastEnergyCheckTime).TotalSeconds;
		//  에너지 최대치가 아니고 NN분이 지났다
		if (Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] < MaxEnergy && diffTime > EnergyRefillTimeSec)
		{
			// For example, a difference of 400 s with a 180 s interval gives 2 units. The clock
			// then moves forward only 360 s, so the leftover 40 s counts toward the next unit.
			var refillableEnergy = Mathf.FloorToInt((float)(diffTime / EnergyRefillTimeSec));
			energy.LastEnergyCheckTime = energy.LastEnergyCheckTime.AddSeconds(refillableEnergy * EnergyRefillTimeSec);
			// The total is capped at MaxEnergy even when more units have built up.
			Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] = Mathf.Min(MaxEnergy, Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] + refillableEnergy);
			Debug.Log("마지막 체크시간 : " + energy.LastEnergyCheckTime.ToString());
		}
	}

	public bool Consume(int energy_amount)
	{
		// Resetting the clock before consuming from full means the first refill comes one full
		// interval after this consume.
		if (Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] >= MaxEnergy)
		{
			energy.LastEnergyCheckTime = Singleton<ServerTimeUtils>.Instance.GetTime();
			Debug.Log("행동력 가득 차있네?!");
		}

		var consumeResult = Singleton<DataController>.Instance.assets.Consume(AssetType.ARCANA_ENERGY, energy_amount);
		if (consumeResult)
		{
			if (Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] < MaxEnergy)
			{
				CheckEnergy();
			}
			return true;
		}

		return false;
	}

	public int GetRemainSecondsToNextRefill()
	{
		CheckEnergy();
		if (Singleton<DataController>.Instance.assets[AssetType.ARCANA_ENERGY] < MaxEnergy)
		{
			var nowTime = Singleton<ServerTimeUtils>.Instance.GetTime();
			var diffTime = (nowTime - energy.LastEnergyCheckTime).TotalSeconds;
			// For example, 40 s since the clock gives 180 - 40 = 140 s remaining. At max energy
			// the full interval is returned.
			return EnergyRefillTimeSec - Mathf.FloorToInt((float)(diffTime % EnergyRefillTimeSec));
		}
		return EnergyRefillTimeSec;
	}
}
