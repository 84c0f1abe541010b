/*
 * A tutorial step that switches the lobby to the dungeon view when SetDungeon is on and a lobby
 * exists; it does not complete itself.
 */
using System;
using UnityEngine;

public class TutorialStartSettingOnLobby : BaseTutorialItem
{
    public bool SetDungeon;

    public override void Run(Action _OnComplete)
    {
        base.Run(_OnComplete);
        if (SetDungeon && LobbyManager.Instance != null)
        {
            LobbyManager.Instance.ToDungeon();
        }
    }
}
