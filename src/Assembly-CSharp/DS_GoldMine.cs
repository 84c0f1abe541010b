/*
 * Gold mine structure that shows workers by level after the base visuals update: none below level
 * 1, the first worker at level 1, and both from level 2 up. Workers needs at least two entries.
 */
using UnityEngine;

public class DS_GoldMine : BaseDungeonStructure
{
    public SpineGoldMineWorker[] Workers;
    public override void SetState()
    {
        base.SetState();

        if(stateData.Level < 1)
        {
            Workers[0].gameObject.SetActive(false);
            Workers[1].gameObject.SetActive(false);
        }
        else if(stateData.Level == 1)
        {
            Workers[0].gameObject.SetActive(true);
            Workers[1].gameObject.SetActive(false);
        }
        else if(stateData.Level > 1)
        {
            Workers[0].gameObject.SetActive(true);
            Workers[1].gameObject.SetActive(true);
        }
    }
}
