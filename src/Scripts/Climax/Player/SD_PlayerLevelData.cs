/*
 * Serializable per-level player record with experience requirements, attack and HP increases, gold
 * and soul crystal costs, and an ArcanaPower value.
 */
using Boomlagoon.JSON;
using System;
using UnityEngine;

[System.Serializable]
public class PlayerLevelData : DatabaseObject
{
    public int level;
    public int requiredExpCurrent;
    public int requiredAccExp;
    public int atkIncCurrent;
    public int atkIncAcc;
    public int hpIncCurrent;
    public int hpIncAcc;
    public int GoldCost;
    public int SoulCrystalCost;
    public int ArcanaPower;
}
