/*
 * Serializable state of one dungeon structure: its state, level and artifact flag.
 */
using System;

[Serializable]
public struct DungeonStructureStateData
{
    public StructureState currentState;
    public int Level;
    public bool ArtifactActivated;
}
