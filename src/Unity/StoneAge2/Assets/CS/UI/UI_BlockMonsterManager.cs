/*
 * Component that only exposes a dungeon structure reference for the inspector.
 */
using UnityEngine;

public class UI_BlockMonsterManager : MonoBehaviour
{
    public BaseDungeonStructure TargetStructure;
}
