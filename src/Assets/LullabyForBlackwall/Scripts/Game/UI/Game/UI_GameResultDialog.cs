/*
 * Plays the end-of-stage result popup. Callers configure it through SetupReward, SetUpLevelup and
 * SetMenu, which each return this so they can be chained, and then call Show. Show plays the win
 * music and starts a coroutine that widens the main camera's viewport to full screen, pushes the
 * dialog onto UIController, fades in the dim and pops the panel open. That coroutine then starts
 * Score. Score reveals the stage name, shows the dark stars and experience gauge for experience
 * stages, spawns one widget per queued reward and slides in the menu buttons.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_GameResultDialog : Singleton<UI_GameResultDialog>
{
    /// <summary>
    /// Pushed onto UIController once the camera has finished widening; RequireComponent guarantees
    /// it exists for Awake to fetch.
    /// </summary>
    UI_CanvasCameraPair pair;
    public UI_LevelupDialog levelupDialog;
    public GameObject popupPanel;
    public Image dim;
    public TextMeshProUGUI StageNameText;
    public TextMeshProUGUI StageClearUIText;
    public TextMeshProUGUI TurnCountText;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI PlayerLevelText;
    public UI_GageBar ExpGage;
    
    [Header("DarkStars UI")]
    public GameObject[] stars;
    public TranslateUITextMeshPro[] starRequirements;
    public ParticleSystem ExpBarTwinkleFX;
    
    public GameObject GameResultPanel;

    [Header("Reward Items")]
    public GameObject RewardCalculatePanel;
    public Transform RewardItemListRoot;
    public UI_ItemInfoItem RewardItemPrefab;
    public TextMeshProUGUI NoItemText;

    [Header("Menu Buttons")]
    public Button ToDungeonButton;
    public Button RetryButton;
    public Button NextStageButton;
    [Header("Cameras")]
    public Camera MainCamera;

    private int beforeAtk;
    private int beforeHp;
    private int afterAtk;
    private int afterHp;
    private int NextLevel;
    /// <summary>
    /// Score reads IsLevelUp and NextLevel to decide whether to open the level-up dialog and which
    /// level it shows.
    /// </summary>
    private bool IsLevelUp;
    private List<InventoryItemData> RewardItemIdList;
    /// <summary>
    /// Items queued by AddRewardItem; Score instantiates one widget per entry.
    /// </summary>
    private List<InventoryItemData> RewardItems = new List<InventoryItemData>();

    private bool ScoringStarted;
    private bool IsSkipped;
    /// <summary>
    /// All three flags are reset at the start of each reveal. ScoringStarted gates the mouse check
    /// in Update.
    /// </summary>
    private bool IsContinue;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();

        RewardCalculatePanel.SetActive(false);
        StageNameText.gameObject.SetActive(false);
        ToDungeonButton.gameObject.SetActive(false);
        RetryButton.gameObject.SetActive(false);
        NextStageButton.gameObject.SetActive(false);
        // Indexes starRequirements with the stars index, so that array must be at least as long as
        // stars.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
            starRequirements[i].gameObject.SetActive(false);
        }
        // Zero-duration tweens put the popup at scale zero and the texts and dim at full
        // transparency, the state the reveal animates from.
        popupPanel.transform.DOScale(Vector3.zero, 0.0f);
        StageClearUIText.DOFade(0.0f, 0.0f);
        ScoreText.DOFade(0.0f, 0.0f);
        dim.DOFade(0.0f, 0.0f);
    }
    /// <summary>
    /// 보상 데이터 등록
    /// </summary>
    /// <param name="rewardItemIdList">획득한 조각의 아이디</param>
    public UI_GameResultDialog SetupReward(List<InventoryItemData> rewardItemIdList)
    {
        RewardItemIdList = rewardItemIdList;
        // Removes existing widgets and shows NoItemText again. Each queued item then hides it, so
        // an empty list leaves the no-item text visible.
        ClearItemList();
        foreach(InventoryItemData rewardItem in rewardItemIdList){
            AddRewardItem(rewardItem);
        }
        return this;
    }

    public UI_GameResultDialog SetUpLevelup(bool _is_levelup, int _next_level, int bfAtk, int afAtk, int bfHp, int afHp)
    {
        IsLevelUp = _is_levelup;
        NextLevel = _next_level;
        beforeAtk = bfAtk;
        beforeHp = bfHp;
        afterAtk = afAtk;
        afterHp = afHp;
        // Shows the level currently in the database, not _next_level.
        PlayerLevelText.text = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().level.ToString();
        return this;
    }

    public UI_GameResultDialog SetMenu(bool ToDungeon, bool Retry, bool ToNextStage)
    {
        RetryButton.interactable = Retry;
        foreach (Graphic obj in RetryButton.GetComponentsInChildren<Graphic>()) {
            obj.color = Retry? Color.white : Color.gray;
        }

        // Next stage is enabled only when the caller allows it and a following story stage exists.
        // Child graphics are tinted gray while the button is disabled.
        NextStageButton.interactable = ToNextStage && IsNextStageExist();
        foreach (Graphic obj in NextStageButton.GetComponentsInChildren<Graphic>()) {
            obj.color = NextStageButton.interactable? Color.white : Color.gray;
        }
        return this;
    }

    bool IsNextStageExist()
    {
        // Only story mode has an ordered next stage, so every other mode reports none.
        if(GameParameter.Instance.selectedMode != GameMode.STORY_MODE) return false;
        return !GameParameter.Instance.stageItemData.IsLastStage;
    }

    void AddRewardItem(InventoryItemData rewardItem)
    {
        RewardItems.Add(rewardItem);
        NoItemText.gameObject.SetActive(false);
    }

    void ClearItemList()
    {        
        // Unity's Destroy is deferred to the end of the frame, so the children keep their indices
        // while this loop walks them by index.
        var len = RewardItemListRoot.childCount;
        NoItemText.gameObject.SetActive(true);
        for (int i = 0; i < len; i++)
        {
            Destroy(RewardItemListRoot.GetChild(i).gameObject);
        }
    }

    public void Show()
    {
        AudioManager.Instance.ChangeBGM(BGM.WIN, false, false);
        StageNameText.text = GameParameter.Instance.stageItemData.StageTitleText;
        StartCoroutine(ieShow());
    }

    IEnumerator ieShow()
    {
        GameUIManager.Instance.HidePuzzleUI();
        float t = 1.0f; float delta = 0.0f;
        // The viewport lerps from the upper 40% of the screen to full screen over one second. At
        // halfway, for example, y is 0.3 and height is 0.7.
        CameraController.Instance.CameraModeChange(CameraControlMode.MODE_LOOK_PLAYER ,null);
        while(delta < t)
        {
            MainCamera.rect = new Rect(0f, Mathf.Lerp(0.6f, 0f, delta/t), 1f, Mathf.Lerp(0.4f, 1f, delta/t));
            yield return new WaitForEndOfFrame();
            delta += Time.deltaTime;
        }
        // Snaps to exactly full screen, because the last loop step stops short of or past 1.0.
        MainCamera.rect = new Rect(0f, 0f, 1f, 1f);
        UIController.Instance.AddUI(pair);
        ScoringStarted = false;
        IsSkipped = false;
        IsContinue = false;
        RewardCalculatePanel.SetActive(false);

        // Stars are shown only for experience stages; they stay hidden here otherwise.
        if(!GameParameter.Instance.stageItemData.IsExp)
        {
            for(int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(0.2f);
        dim.DOFade(0.5f, 0.5f).SetEase(Ease.InOutCubic);
        yield return new WaitForSeconds(0.2f);
        popupPanel.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.2f);
        // From here on, holding the mouse button sets IsSkipped in Update.
        ScoringStarted = true;
        StartCoroutine(Score());
    }

    IEnumerator Score()
    {
        yield return new WaitForSeconds(0.5f);

        StageNameText.gameObject.SetActive(true);
        StageNameText.DOFade(0.0f, 0.25f).From();
        StageClearUIText.gameObject.SetActive(true);
        StageClearUIText.DOFade(1.0f, 0.5f).SetEase(Ease.Linear);
        
        yield return new WaitForSeconds(0.5f);

        // Unrolled for exactly three stars. Each star always appears, with its scale pop delayed
        // 0.2, 0.4 and 0.6s, but it is filled only when its index is below DarkStarCount. For
        // example, with DarkStarCount 2, stars 0 and 1 get their overlays and requirement labels,
        // while star 2 only has its label text filled in.
        if(GameParameter.Instance.stageItemData.IsExp)
        {
            int j = 0;
            stars[0].gameObject.SetActive(true);
            stars[0].transform.DOScale(0.5f, 0.3f).From().SetDelay(0.2f * (j + 1));
            if(j < PlayDataController.Instance.DarkStarCount) {
                stars[0].GetComponent<Image>().DOFade(0.0f, 0.3f).From().SetDelay(0.2f).OnComplete(() =>
                {
                    stars[0].transform.GetChild(0).gameObject.SetActive(true);
                    stars[0].transform.GetChild(1).gameObject.SetActive(true);
                    stars[0].transform.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0.3f).From();
                    stars[0].transform.GetChild(1).DOScale(0.5f, 0.3f).From();
                    starRequirements[0].gameObject.SetActive(true);
                });
            }
            j++;
            stars[1].gameObject.SetActive(true);
            stars[1].transform.DOScale(0.5f, 0.3f).From().SetDelay(0.2f * (j + 1));
            if(j < PlayDataController.Instance.DarkStarCount) {
                stars[1].GetComponent<Image>().DOFade(0.0f, 0.3f).From().SetDelay(0.2f).OnComplete(() =>
                {
                    stars[1].transform.GetChild(0).gameObject.SetActive(true);
                    stars[1].transform.GetChild(1).gameObject.SetActive(true);
                    stars[1].transform.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0.3f).From();
                    stars[1].transform.GetChild(1).DOScale(0.5f, 0.3f).From();
                    starRequirements[1].gameObject.SetActive(true);
                    // DarkStarRequirementsList needs at least three entries whenever the stage
                    // gives experience.
                    starRequirements[1].textData.UpdateParam(GameParameter.Instance.stageItemData.DarkStarRequirementsList[1].ToString());
                    starRequirements[1].Refresh();
                });
            }
            else {
                // For an unearned star the label text is filled in but left inactive.
                starRequirements[1].textData.UpdateParam(GameParameter.Instance.stageItemData.DarkStarRequirementsList[1].ToString());
                starRequirements[1].Refresh();
            }
            j++;
            stars[2].gameObject.SetActive(true);
            stars[2].transform.DOScale(0.5f, 0.3f).From().SetDelay(0.2f * (j + 1));
            if(j < PlayDataController.Instance.DarkStarCount) {
                stars[2].GetComponent<Image>().DOFade(0.0f, 0.3f).From().SetDelay(0.2f).OnComplete(() =>
                {
                    stars[2].transform.GetChild(0).gameObject.SetActive(true);
                    stars[2].transform.GetChild(1).gameObject.SetActive(true);
                    stars[2].transform.GetChild(1).GetComponent<Image>().DOFade(0.5f, 0.3f).From();
                    stars[2].transform.GetChild(1).DOScale(0.5f, 0.3f).From();
                    starRequirements[2].gameObject.SetActive(true);
                    starRequirements[2].textData.UpdateParam(GameParameter.Instance.stageItemData.DarkStarRequirementsList[2].ToString());
                    starRequirements[2].Refresh();
                });
            }
            else {
                starRequirements[2].textData.UpdateParam(GameParameter.Instance.stageItemData.DarkStarRequirementsList[2].ToString());
                starRequirements[2].Refresh();
            }

            // Gives the staggered star tweens, the last starting at 0.6s plus 0.3s, time to finish
            // before the gauge appears.
            yield return new WaitForSeconds(1.0f);
        }

        if(GameParameter.Instance.stageItemData.IsExp) {
            if(IsLevelUp) {
                levelupDialog.Setup(NextLevel).Show();
            }

            int turnCount = PlayManager.Instance.turnCount;
            // The gauge starts empty on a scale of requiredExpCurrent so that the later SetData
            // shows the fill.
            ExpGage.SetData(0, GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().requiredExpCurrent);
            TurnCountText.text = turnCount.ToString();
            GameResultPanel.SetActive(true);
            GameResultPanel.transform.DOLocalMoveY(32f, 0.5f).From(true);
            GameResultPanel.GetComponent<Image>().DOFade(0f, 0.5f).From();
        
            // Yielding once per graphic starts each child's fade one frame after the previous one.
            foreach(Graphic gp in GameResultPanel.GetComponentsInChildren<Graphic>()){
                gp.DOFade(0f, 0.5f).From();
                yield return null;
            }
            
            // The filled amount is requiredExpCurrent minus the experience still needed. For
            // example, 100 required with 30 remaining fills 70 of 100.
            ExpGage.SetData(GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().requiredExpCurrent - GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetExpRequiredToNextLevel(), GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().requiredExpCurrent);
            yield return new WaitForSeconds(1.0f);
        }

        RewardCalculatePanel.SetActive(true);
        
        // A relative From, so the panel slides up from 64 units below its laid-out position.
        RewardCalculatePanel.transform.DOLocalMoveY(-64f, 0.5f).From(true);
        yield return new WaitForSeconds(0.5f);
            
        //* Find Animation From Items queued up
        for (int i = 0; i < RewardItems.Count; i++)
        {
            UI_ItemInfoItem item = Instantiate(RewardItemPrefab);
            item.SetItemData(RewardItems[i]);
            item.DisplayParent = popupPanel.transform;

            item.transform.SetParent(RewardItemListRoot, false);
            item.transform.localScale = Vector3.one;

            item.transform.DOPunchScale(Vector3.one * 0.5f, 0.25f, 10, 1.0f);
            AudioManager.Instance.PlaySFX(SFX.BOX_ITEM_APPEAR, 1.0f);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1f);

        ToDungeonButton.gameObject.SetActive(true);
        RetryButton.gameObject.SetActive(true);
        NextStageButton.gameObject.SetActive(true);

        // Delays of 0.1, 0.3 and 0.5s stagger the three buttons' fades and their slides up from
        // 128 units below.
        foreach(Graphic gp in ToDungeonButton.GetComponentsInChildren<Graphic>()) {
            gp.DOFade(0f, 0.5f).From().SetDelay(0.1f);
        }
        foreach(Graphic gp in RetryButton.GetComponentsInChildren<Graphic>()) {
            gp.DOFade(0f, 0.5f).From().SetDelay(0.3f);
        }
        foreach(Graphic gp in NextStageButton.GetComponentsInChildren<Graphic>()) {
            gp.DOFade(0f, 0.5f).From().SetDelay(0.5f);
        }
        ToDungeonButton.transform.DOLocalMoveY(-128f, 0.7f).From(true).SetDelay(0.1f);
        RetryButton.transform.DOLocalMoveY(-128f, 0.7f).From(true).SetDelay(0.3f);
        NextStageButton.transform.DOLocalMoveY(-128f, 0.7f).From(true).SetDelay(0.5f);
    }

    public void ContinueButtonClick(){
        IsContinue = true;
    }

    private void Update()
    {
        // Latches only once per reveal, while the mouse button is held after scoring has started.
        if(ScoringStarted && !IsSkipped && Input.GetMouseButton(0))
        {
            IsSkipped = true;
        }
    }

    public void ToStageList() {

    }

    public void ToNextStage() {
        // Looks up the next stage by StageOrder + 1 in the same episode. If none is found, it logs
        // and keeps the current stage data, so that stage is loaded again.
        var nextStage = GameDatabase<StageData, StageDataManager>.Instance.GetStageData(GameParameter.Instance.stageItemData.EpisodeID, GameParameter.Instance.stageItemData.StageOrder + 1);
        if(nextStage != null) {
            GameParameter.Instance.stageItemData = nextStage.ToStageItemData();
        }
        else {
            Debug.LogError("스테이지 정보 불러오기 실패");
        }
        UIController.Instance.TransitionExit(Com.LuisPedroFonseca.ProCamera2D.TransitionsFXShaders.Circle);
        // Delays the scene load until the exit transition's duration plus half a second has
        // passed. Invoke finds the method by its name string, so renaming LoadGameScene breaks
        // this.
        Invoke("LoadGameScene", UIController.Instance.transitionsFx.DurationExit + 0.5f);
    }

    void LoadGameScene() {
        LoadingSceneManager.LoadScene("GameScene");
    }
 
    static string ChangeScore(uint myScore)
    {
        // "n0" adds group separators and drops decimals using the current culture, giving
        // "1,234,567" for 1234567 under en-US.
        return string.Format("{0:n0}", myScore);
    }

    #region "Event Listener"

    public void OnDarkStarProjectileComplete() {
        ExpBarTwinkleFX.Play();
    }

    #endregion

}
