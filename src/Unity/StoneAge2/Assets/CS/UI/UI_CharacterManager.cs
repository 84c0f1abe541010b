/*
 * Refreshes the character inspector whenever the UI stack changes and this screen's pair ends up
 * on top.
 */
using UnityEngine;

public class UI_CharacterManager : MonoBehaviour
{
    UI_CanvasCameraPair pair;
    public UI_CharacterInspector inspector;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();

        UIController.Instance.OnPairStackChanged += OnPairStackChanged;
    }

    void OnPairStackChanged()
    {
        if (UIController.Instance.Peek() != null)
        {
            if (UIController.Instance.Peek() == pair)
            {
                inspector.UpdateUI();
            }
        }
    }
}
