/*
 * Handles the game-mode buttons. Each handler passes the battle-prepare screen the chosen GameMode
 * and that mode's translated title. Exploration and defence first store their own StageItemData in
 * GameParameter, while story and boss keep whatever stage data is already there. Start subscribes
 * to the navigation bar's close event so that closing it returns the bar to its first entry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_GameModeSelect : MonoBehaviour
{
    public UI_BattlePrepare prepareScreen;
    public MenuNavigationBarController menuController;
    public StageItemData ExplorationModeData;
    public StageItemData DefenceModeData;
    public UI_CanvasCameraPair StoryModeUI;
    public UI_CanvasCameraPair DefenseModeUI;
    public UI_CanvasCameraPair ExploreModeUI;
    public string TranslateTextID_STORYMODE;
    public string TranslateTextID_EXPLORATION;
    public string TranslateTextID_DEFENCE;
    public string TranslateTextID_BOSS;

    public void OnStoryModeSelect()
    {
        prepareScreen.SetGameMode(GameMode.STORY_MODE, GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(TranslateTextID_STORYMODE));
        UIController.Instance.AddUI(StoryModeUI);
    }

    public void OnExplorationModeSelect()
    {
        // Must be set before the prepare screen is told the mode, so anything it reads from
        // GameParameter already sees this mode's stage data.
        GameParameter.Instance.stageItemData = ExplorationModeData;
        prepareScreen.SetGameMode(GameMode.EXPLORATION_MODE, GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(TranslateTextID_EXPLORATION));
        UIController.Instance.AddUI(ExploreModeUI);
    }

    public void OnDefenceModeSelect()
    {
        GameParameter.Instance.stageItemData = DefenceModeData;
        prepareScreen.SetGameMode(GameMode.DEFENCE_MODE, GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(TranslateTextID_DEFENCE));
        UIController.Instance.AddUI(DefenseModeUI);
    }

    public void OnBossModeSelect()
    {
        // Unlike the other three handlers, this pushes no UI, so the view on top stays as it is.
        prepareScreen.SetGameMode(GameMode.BOSS_MODE, GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(TranslateTextID_BOSS));
    }

    private void Start()
    {
        menuController.OnClose += OnClose;
    }

    void OnClose()
    {
        // Resets the navigation bar to its first entry, so the next opening starts there.
        menuController.First();
    }
}
