/*
 * Refreshes the three dark star markers and gauge bars whenever PlayManager reports that the game
 * has initialized or a turn has ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DarkStarChecker : MonoBehaviour
{
    public GameObject[] DarkStars;
    public Image[] GageBar;

    private void Awake()
    {
        Singleton<PlayManager>.Instance.OnGameInitialized += UpdateUI;
        Singleton<PlayManager>.Instance.OnTurnEndAction += UpdateUI;
    }

    public void UpdateUI()
    {
        int playerPoint = 0;

        for (int i = 0; i < 3; i++)
        {
            DarkStars[i].transform.GetChild(0).gameObject.SetActive(false);
            if (Singleton<PlayManager>.Instance.IsDarkStarRequirementsComplete(Singleton<GameParameter>.Instance.stageItemData.DarkStarRequirementsList[i]))
            {
                ++playerPoint;
            }
        }

        // Lights the first playerPoint markers from the left, regardless of which requirements
        // were met.
        for(int i=0;i<playerPoint;i++)
        {
            DarkStars[i].transform.GetChild(0).gameObject.SetActive(true);
        }

        float star_2 = Singleton<GameParameter>.Instance.stageItemData.DarkStarRequirementsList[2];
        float star_1= Singleton<GameParameter>.Instance.stageItemData.DarkStarRequirementsList[1];
        float star_0= Singleton<GameParameter>.Instance.stageItemData.DarkStarRequirementsList[0];

        // Each bar drains over its own range of turnCount. With requirements 30, 20 and 10 and
        // turn 15, bar 0 is 1 - 10/10 = 0, bar 1 is min(5, 10)/10 = 0.5, and bar 2 is min(15,
        // 10)/10 = 1.
        GageBar[0].fillAmount = 1 - Mathf.Min(Singleton<PlayManager>.Instance.turnCount, star_2) / star_2;

        GageBar[1].fillAmount = Mathf.Min(star_1 - Singleton<PlayManager>.Instance.turnCount, star_1 - star_2) / (star_1 - star_2);

        GageBar[2].fillAmount = Mathf.Min(star_0 - Singleton<PlayManager>.Instance.turnCount, star_0 - star_1) / (star_0 - star_1);
    }
}
