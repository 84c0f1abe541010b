/*
 * Adds click feedback to the Button on the same object: each click plays the configured sound and
 * a 0.3 s scale punch, completing any running tween first so fast taps do not stack.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class UI_ButtonAnimation : MonoBehaviour
{
    private Button button;

    public Vector3 punchScaleValue = Vector3.one * 0.2f;

    public SFX ButtonClickSFX = SFX.UI_BUTTON_CLICK_POSITIVE;

    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnButtonClick);   
    }

    void OnButtonClick()
    {
        Singleton<AudioManager>.Instance.PlaySFX(ButtonClickSFX, 1f);
        transform.DOComplete();
        transform.DOPunchScale(punchScaleValue, 0.3f);
    }


}
