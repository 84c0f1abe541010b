/*
 * Shows the combo count and plays a combo sound, then finishes at once.
 */
using UnityEngine;
using DG.Tweening;

public class HXCMD_ShowComboCount : HXCommand
{
    int combo;

    public HXCMD_ShowComboCount(int _comboCount)
    {
        combo = _comboCount;
    }

    public override void Execute(System.Action _finishCallback)
    {
        base.Execute(_finishCallback);

        // A combo of 1 or less shows nothing and plays no sound. Combos of 2 and 3 have their own
        // sounds, and 4 or more share COMBO_4.
        if (combo > 1)
        {
            Singleton<GameUIManager>.Instance.ShowComboCount(combo);
        }

        if (combo == 2)
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.COMBO_2, 1f);
        }
        else if (combo == 3)
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.COMBO_3, 1f);
        }
        else if (combo > 3)
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.COMBO_4, 1f);
        }

        Finished();
    }
}
