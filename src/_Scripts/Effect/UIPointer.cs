/*
 * Shows a particle marker that sits on a target transform and follows it every frame while active.
 * Show sets the target and tints the marker: yellow with the click text visible for a click guide,
 * white without it otherwise. Hide only deactivates the object and keeps the last target.
 */
using TMPro;
using UnityEngine;

public class UIPointer : MonoBehaviour
{
    public ParticleSystem PointerParticle;
    public TextMeshProUGUI ClickText;

    Color PointingColor;
    Color ClickGuideColor;

    Transform target;

    private void Awake()
    {
        PointingColor = Color.white;
        ClickGuideColor = Color.yellow;
    }

    public void Show(Transform targetTransform, bool IsClickGuider)
    {
        // Activating first matters when the object starts inactive: its Awake then runs here and
        // sets the colors read below.
        gameObject.SetActive(true);

        target = targetTransform;
        transform.position = targetTransform.position;

        var main = PointerParticle.main;
        if (IsClickGuider)
        {
            main.startColor = ClickGuideColor;
        }
        else
        {
            main.startColor = PointingColor;
        }

        ClickText.gameObject.SetActive(IsClickGuider);
    }

    private void Update()
    {
        if (target != null && gameObject.activeSelf)
        {
            transform.position = target.position;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
