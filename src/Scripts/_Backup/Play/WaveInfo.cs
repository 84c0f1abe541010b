/*
 * Plain data holders: a wave's stage number, boss flag, move flag and enemy list, and a summoned
 * monster controller paired with its merge count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WaveInfo
{
    public static int MAX_ENEMY_COUNT = 3;
    public int stageNumber;
    public bool isBossBattle;
    public List<StageWaveMonsterData> EnemyList;
    public bool needMove;
    public WaveInfo()
    {
        // The constructor creates the enemy list, so a new wave never holds a null list.
        EnemyList = new List<StageWaveMonsterData>();
    }
}

public class SummoningMonsterInfo
{
    public HXCharacterController monster;
    public int mergeCount;

    public SummoningMonsterInfo(HXCharacterController _monster, int _mergeCount)
    {
        monster = _monster;
        mergeCount = _mergeCount;
    }
}
