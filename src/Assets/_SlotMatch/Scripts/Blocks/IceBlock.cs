/*
 * Buffer that grows in from zero scale over 0.2 seconds when set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IceBlock : BlockBuffer
{
    protected override void OnSetBuffer()
    {
        base.OnSetBuffer();
        this.transform.DOScale(0, 0.2f).From();
    }
}
