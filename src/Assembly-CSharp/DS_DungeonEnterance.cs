/*
 * Dungeon entrance structure whose SetState override only calls the base; it adds references to a
 * pan-and-zoom controller and move buttons.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.UI;

public class DS_DungeonEnterance : BaseDungeonStructure
{
    public ProCamera2DPanAndZoom PAZController;
    public Button[] MoveButtons;

    public override void SetState()
    {
        base.SetState();
    }
}
