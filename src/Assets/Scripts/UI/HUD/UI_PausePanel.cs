/*
 * Hooks UpdateUI to the OnAdded event of the UI_CanvasCameraPair on the same object, so it runs
 * each time that pair raises OnAdded.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_PausePanel : MonoBehaviour
{
    UI_CanvasCameraPair pair;

    [Header("DarkStarCalculatePanel UI")]
    public Image[] DarkStarReqs;
    public TextMeshProUGUI[] DarkStarReqTexts;
    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnAdded += UpdateUI;
    }

    private void UpdateUI()
    {
      
    }

}
