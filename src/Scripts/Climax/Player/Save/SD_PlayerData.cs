/*
 * Serializable player save that starts at level 1 with Beelzevela as the selected character.
 */
using System;

[Serializable]
public class PlayerData
{
    public long playerId;
    public string LastSelectedCharacterId;
    public int Level;

    public PlayerData()
    {
        playerId = 0;
        LastSelectedCharacterId = "Beelzevela";
        Level = 1;
    }
}
