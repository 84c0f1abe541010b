/*
 * Stores one skill's effect values, one per level, along with whether they are percentages or flat
 * values. Level n reads the n-th value that was added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 블록 스킬별 효과 적용 수치
/// </summary>
public class BlockSkillFactorData : DatabaseObject, System.ICloneable
{
    public enum FactorType
    {
        PERCENT,
        VALUE
    }

    public FactorType factorType;
    List<int> FactorByLevel;

    public BlockSkillFactorData (string dataId) {
        DataID = dataId;
    }

    /// <summary>
    /// Creates the list on first use and returns the new count, which is the level just filled. The
    /// first call returns 1.
    /// </summary>
    public int AddFactor (int _value) {
        if (FactorByLevel == null) {
            FactorByLevel = new List<int>();
        }
        FactorByLevel.Add(_value);
        return FactorByLevel.Count;
    }

    public int GetFactor (int level) {
        // Valid levels run from 1 to the number of values added; anything else logs an error and
        // returns 0. AddFactor must be called at least once before this, because that is where the
        // list is created.
        if (level - 1 >= FactorByLevel.Count || level <= 0) {
            Debug.LogError("잘못된 레벨 정보 : " + level);
            return 0; }

        return FactorByLevel[level - 1];
    }

    public FactorType GetFactorType () {

        return factorType;
    }

    public object Clone() {
        BlockSkillFactorData var = new BlockSkillFactorData(DataID);
        var.factorType = factorType;
        var.FactorByLevel = new List<int>();
        // ToList copies the values, so changing the clone's list leaves the original's list
        // unchanged.
        var.FactorByLevel = FactorByLevel.ToList();
        return var;
    }
}
