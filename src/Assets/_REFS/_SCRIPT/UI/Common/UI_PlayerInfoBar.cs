/*
 * Shows the player's level and experience gauge from PlayerDataManager. Start draws it once, and
 * UpdateUI can be called again after the data changes.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// 플레이어의 정보를 보여주는 바
/// </summary>
public class UI_PlayerInfoBar : MonoBehaviour
{
    public TextMeshProUGUI LevelText;
    public UI_GageBar ExpGage;

    void Start()
    {
        UpdateUI();
    }


    public void UpdateUI()
    {
        Debug.Log("EXP : " + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetExpRequiredToNextLevel() + "/" + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().requiredAccExp);
        LevelText.text = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().level.ToString();

        // The gauge gets GetExpRequiredToNextLevel as its first value and the level's
        // requiredAccExp as its second, the same pair written to the log above.
        ExpGage.SetData(GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetExpRequiredToNextLevel(), GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().requiredAccExp);
    }   
}
