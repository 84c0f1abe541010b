/*
 * Shows and recolors a ring sprite for touch feedback. Play enables it in StartColor,
 * ShowConfirmColor and ShowCancelColor recolor it, and Stop hides it. IsPlaying reports whether
 * Play has run without a later Stop.
 */
using UnityEngine;

public class TouchParticleController : MonoBehaviour {

    public Color StartColor;
    public Color ConfirmColor;
    public Color CancelColor;
    bool isPlaying;

    public SpriteRenderer ringSprite;

    public bool IsPlaying()
    {
        return isPlaying;
    }

	public void Play () {
        ringSprite.enabled = true;
        ringSprite.color = StartColor;
        isPlaying = true;
    }

    public void ShowConfirmColor()
    {
        ringSprite.color = ConfirmColor;
    }

    public void ShowCancelColor()
    {
        ringSprite.color = CancelColor;
    }

    public void Stop()
    {
        ringSprite.enabled = false;

        isPlaying = false;
    }
}
