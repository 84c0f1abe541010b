/*
 * Base for puzzle skills. Initialize picks a cost from a three-entry per-level table. A subclass's
 * Run checks IsUsable, calls base.Run to mark the skill running, and calls SkillExecute when its
 * effect is done. SkillExecute takes the cost from the resource named by costType, clears the
 * running flag and reports SkillID. Cancel clears the running flag without paying.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;




public class BasePuzzleSkill : MonoBehaviour {

	/// <summary>
	/// 스킬 아이디
	/// </summary>
	public int SkillID;


	/// <summary>
	/// 스킬의 소모량
	/// </summary>
	protected float consumptionAmount;
	private float initConsumption;

	public HXCharacterBehaviour player;

	public Sprite skillIcon;

	public int skillLevel;
	public float[] consumptionAmountByLevel;
	/// <summary>
	/// Running total added by AddCostChangeAmount and removed again by InitCostChangeAmount.
	/// </summary>
	int CostChangeAmount;

	public System.Action OnChangeConsumption;

	/// <summary>
	/// 사용한 스킬 아이디를 쏴준다
	/// </summary>
	public System.Action<int> OnSkillExecuted;

	public CostType costType = CostType.SP;

	bool isEnable;
	bool isRunning;
	bool IsInited;

	/// <summary>
	/// Returns false without a toast outside the PUZZLE state or while a skill is running.
	/// Otherwise it checks the matching resource against the cost cut to an int (2.9 checks 2) and
	/// shows a toast when it falls short.
	/// </summary>
	public bool IsUsable(){
		bool bUsable = false;
		if(Singleton<PlayManager>.Instance.currentState != GameState.PUZZLE || isRunning ){
			return false;
		}
		switch(costType){
		case CostType.GOLD :
			bUsable = Singleton<DataController>.Instance.assets[AssetType.GOLD] >= (int) consumptionAmount;
			break;
		case CostType.GEM :
			bUsable = Singleton<DataController>.Instance.assets[AssetType.GEM] >= (int) consumptionAmount;
			break;
		case CostType.SOUL_CRYSTAL :
			bUsable = Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL] >= (int) consumptionAmount;
			break;		
		case CostType.AP :
			bUsable = player.ability.currentAP >= (int) consumptionAmount;
			break;
		case CostType.HP :
			bUsable = player.ability.CurrentHP >= (int) consumptionAmount;
			break;
		case CostType.SP :
			bUsable = player.ability.currentSP >= (int) consumptionAmount;
			break;
		case CostType.MANA :
			bUsable = Singleton<ArcanaSystem>.Instance.IsEnough((int)consumptionAmount);
			break;
		}
		if(bUsable == false)
			Singleton<ToastPopupManager>.Instance.NotEnoughToasts(costType);
		return bUsable;
	}

	public void Cancel(){
		isRunning = false;
	}

	/// <summary>
	/// The skill is enabled only when the level is positive and exactly three costs are set; level
	/// n uses entry n-1 (level 2 uses index 1). The player is cached here for the AP, HP and SP
	/// paths.
	/// </summary>
	public void Initialize(int _level){
		skillLevel = _level;
		isEnable = skillLevel > 0 && consumptionAmountByLevel.Length == 3;
		if(isEnable){
			consumptionAmount = consumptionAmountByLevel[skillLevel -1];
			initConsumption = consumptionAmount;
		}

		player = Singleton<BattleManager>.Instance.player;
		IsInited = true;
	}

	/// <summary>
	/// Reads the level table plus the running change, not consumptionAmount, so a value set by
	/// ChangeConsumption isn't reflected; returns -1 when disabled.
	/// </summary>
	public float GetConsumptionAmount(){
		if(isEnable){
			return consumptionAmountByLevel[skillLevel - 1] + CostChangeAmount;
		}else{
			return -1f;
		}
	}

	public virtual void Run(){
		if(isEnable == false)
			return;
		isRunning = true;
	}



	/// <summary>
	/// Reverses the added changes: base 10 plus 3 is 13, and this brings it back to 10.
	/// </summary>
	public void InitCostChangeAmount(){
		consumptionAmount -= CostChangeAmount;
		CostChangeAmount = 0;
		if(OnChangeConsumption != null)
			OnChangeConsumption();
	}

	public void AddCostChangeAmount(int amount){
		CostChangeAmount += amount;
		consumptionAmount += amount;
		if(OnChangeConsumption != null)
			OnChangeConsumption();		
	}

	/// <summary>
	/// Replaces the cost outright without resetting CostChangeAmount, so a later
	/// InitCostChangeAmount subtracts from the new value.
	/// </summary>
	public void ChangeConsumption(float amount){
		consumptionAmount = amount;

		if(OnChangeConsumption != null)
			OnChangeConsumption();
	}

	public void RecoverConsumption(){
	}

	public virtual void SkillExecute(){
		switch(costType){
		case CostType.GOLD :
			Singleton<DataController>.Instance.assets[AssetType.GOLD] -= (int) consumptionAmount;
			break;
		case CostType.GEM :
			Singleton<DataController>.Instance.assets[AssetType.GEM] -= (int) consumptionAmount;
			break;
		case CostType.SOUL_CRYSTAL :
			Singleton<DataController>.Instance.assets[AssetType.SOUL_CRYSTAL] -= (int) consumptionAmount;
			break;		
		case CostType.AP :
			player.ability.UseAP((int) consumptionAmount);
			break;
		case CostType.HP :
			// The HP cost is applied as damage from the player's own controller.
			player.ability.Damage(consumptionAmount, player.controller);
			break;
		case CostType.SP :
			player.ability.UseSP(consumptionAmount);
			break;
		case CostType.MANA :
			Singleton<ArcanaSystem>.Instance.Use((int)consumptionAmount);
			break;
		}

		isRunning = false;
		if(OnSkillExecuted != null)
			OnSkillExecuted(SkillID);
	}
}
