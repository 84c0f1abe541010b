/*
 * Each time the dialog is enabled, it fills four text labels from the player level database: the
 * player's level, the experience needed for the next level, and the accumulated HP and attack
 * bonuses.
 */
using UnityEngine;
using TMPro;

public class UI_PlayerInfoDialog : MonoBehaviour
{
    public TextMeshProUGUI PlayerLevelText;
    public TextMeshProUGUI RequireExpText;
    
    //Stat
    public TextMeshProUGUI HPAccText;
    public TextMeshProUGUI AtkAccText;

    private void OnEnable()
    {
        // If the data is not ready yet, the labels keep their old text until the dialog is enabled
        // again.
        if (!GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.IsDataInitialized)
            return;

        PlayerLevelText.text = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.playerData.Level.ToString();
        RequireExpText.text = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetExpRequiredToNextLevel().ToString();

        HPAccText.text = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().hpIncAcc.ToString();
        AtkAccText.text = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().atkIncAcc.ToString();
    }
}
