/*
 * Turn-based mana pool capped at MAX_MANA. It gains CurrentManaGeneration per turn end plus
 * StartingManaPoint once at Start. Every change is pushed to listeners as (current, max), with the
 * gauge bar subscribed in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ArcanaSystem : Singleton<ArcanaSystem>
{
	public const int MAX_MANA = 100;
	public int CurrentMana;
	public int CurrentManaGeneration = 5;
	public int StartingManaPoint = 50;

	public int AddAtk;
	public int AddHp;
	public UI_GageBar ManaGageBar;
	public Action<float, float> OnManaChange;

	protected override void Start()
	{
		OnManaChange += ManaGageBar.SetData;
		GenerateMana(StartingManaPoint);
	}

	public void OnTurnEnd(Action OnEndCallback)
	{
		GenerateMana();
		OnEndCallback();
	}

	public void GenerateMana()
	{
		GenerateMana(CurrentManaGeneration);
	}

	public void GenerateMana(int amount)
	{
		CurrentMana += amount;
		// Gains clamp at the cap, so 98 + 5 gives 100.
		if (CurrentMana > MAX_MANA)
		{
			CurrentMana = MAX_MANA;
		}
		OnManaChange(CurrentMana, MAX_MANA);
	}

	public bool Use(int amount)
	{
		// When there is not enough mana, the call fails and mana is left unchanged.
		if (CurrentMana < amount)
		{
			return false;
		}

		CurrentMana -= amount;
		OnManaChange(CurrentMana, MAX_MANA);
		return true;
	}

	public bool IsEnough(int amount)
	{
		if (CurrentMana < amount)
		{
			return false;
		}

		return true;
	}
}
