using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using DG.Tweening;

/// <summary>
/// 출격 UI 화면
/// </summary>
public class UI_BattlePrepare : Singleton<UI_BattlePrepare>
{
    [Header("스테이지 정보 UI")]
    public UI_SelectedStageInfoPanel selectedStageInfo;

    public Transform EnemySectionListRoot;  // 등장 몬스터 섹션 루트
    public Transform ItemSectionListRoot;   // 드롭 아이템 루트

    public GameObject InfoItemPrefab;   // 아이템 섹션 패널 프리펍(몬스터, 드롭 아이템 동시 사용)


    [Header("캐릭터 선택 정보 UI")]
    public UI_CharacterSelectManager characterSelect;    // 캐릭터 선택 리스트 Manager
    public UI_PuzzleSkillChooseDialog puzzleSkillChooseDialog;      // 퍼즐 스킬 선택 다이얼로그

    [Header("Puzzle Skill Settings")]
    public Image PuzzleSkillIcon1;  // 퍼즐 스킬 아이콘 1        
    public Image PuzzleSkillIcon2;  // 퍼즐 스킬 아이콘2

    [Header("요리 버프 선택 UI")]
    public GameObject FoodItemPrefab;   // 요리 아이템
    public Transform FoodListRoot;      // 요리 아이템 만들 기준이 될 루트
    public TextMeshProUGUI FoodSelectedCountText;       // 선택된 요리 버프 개수

    private int FoodSelectedCount;      // 선택된 요리 버프 개수



    [Header("Other UI")]
    public UI_CanvasCameraPair pair;        // 캔버스 카메라 페어 정보
    public UI_WindowTweener tweener;

    public Button gameStartButton;          // 게임 시작 버튼

    public TextMeshProUGUI ArcanaEnergyCostText;            // 소모 될 행동력 텍스트

    public GameObject StoryModePanel;       // 스토리 모드 선택 패널
    public GameObject DefenceModePanel;     // 수비 모드 선택 패널

    public TextMeshProUGUI modeTitleText;   // "스토리 모드", "수비 모드" Text

    public GameObject MonsterSettingPanel;  // 왼쪽 주술 보드 설정 패널


    [Header("스테이지 정보")]
    public StageItemData stageItemData;     // 스테이지 데이터

    private GameMode currentGameMode;            // 현재 게임 모드

    private List<UI_ItemInfoItem> AppearMonsterList = new List<UI_ItemInfoItem>();      // 등장 몬스터 정보 리스트
    private List<UI_ItemInfoItem> RewardItemList = new List<UI_ItemInfoItem>();         // 드랍 아이템들 정보 리스트
    private List<SelectableListItem> FoodList = new List<SelectableListItem>();          // 요리 버프 정보 리스트

    bool IsInited = false;

    /// <summary>
    /// The pair and tweener on this GameObject replace whatever the inspector held, and OnAdded is
    /// hooked here so OnPairAdded runs on every Show.
    /// </summary>
    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        tweener = GetComponent<UI_WindowTweener>();
        pair.OnAdded += OnPairAdded;
    }

    /// <summary>
    /// The character callback is subscribed after Initialize, so a selection made inside Initialize
    /// does not reach OnCharacterChange.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        characterSelect.Initialize();                   // 캐릭터 리스트 세팅
        characterSelect.OnCharacterSelect += OnCharacterChange;     // 캐릭터 변경될 시 Callback Setting
        CloseMonsterSetting();

        // Set last so that skill changes made during setup do not call SaveSkillSetting in
        // OnPuzzleSkillChanged.
        IsInited = true;
    }

    /// <summary>
    ///  UI_CanvasCameraPair에서 호출하는 Show 함수.
    /// </summary>
    public void Show()
    {
        UIController.Instance.AddUI(pair);
    }

    public void LoadBattleSettingByCharacter(string character_id)
    {
        var data = GameParameter.Instance.GetSettingData(character_id);

        ChangePuzzleSkill(1, data.PuzzleSkillId1);
        ChangePuzzleSkill(2, data.PuzzleSkillId2);
    }

    private void OnPairAdded()
    {
        // The skill settings are loaded before the current character's setting data is read, so
        // the icons reflect what was loaded.
        GameParameter.Instance.LoadSkillSetting();
        LoadBattleSettingByCharacter(characterSelect.GetCurrentCharacterID());      // 캐릭터의 ID로 SD data 가져옴
        CloseMonsterSetting();      // 밑에있는 몬스터 셋팅(주술 보드 오른쪽에 빨간색으로 몬스터 업글하는 부분) 닫음.
    }

    /// <summary>
    /// 스테이지 데이터 설정 
    /// </summary>
    /// <param name="data"> 스테이지 데이터 </param>
    public void SetStageData(StageItemData data)
    {
        Debug.Log("스테이지 정보 세팅 시작");

        // The cost that StartGame consumes comes from the local copy, so this must run before
        // StartGame.
        GameParameter.Instance.stageItemData = data;
        stageItemData = data;

        selectedStageInfo.SetStageData(data);
        ArcanaEnergyCostText.text = data.ArcanaEnergyCost.ToString();


        // Previous entries go back to the pool first; without this, every call would add another
        // set under the roots.
        for (int i = 0; i < AppearMonsterList.Count; i++)
        {
            ObjectPool.current.PoolObject(AppearMonsterList[i].gameObject);
        }
        AppearMonsterList.Clear();

        #region MOB



        // One entry per distinct MonsterID, labelled with the level of its first occurrence. For
        // example, the IDs 1001 (LV 3), 1001 (LV 5) and 1002 give two entries, "LV 3" and the
        // level of 1002.
        for (int i = 0; i < data.EnemyList.Count; i++)
        {
            bool exist = false;
            var monster = data.EnemyList[i];
            string dataId = monster.MonsterID.ToString();   // ex)1001

            // 출현 몬스터 중복 검사. 중복이면 continue;
            for (int j = 0; j < AppearMonsterList.Count; j++)
            {
                if (AppearMonsterList[j].exData == dataId)  // dataId : MonsterID
                {
                    exist = true;
                    break;
                }
            }
            Debug.Log("중복 검사..." + exist);

            if (!exist)
            {
                UI_ItemInfoItem spawner = ObjectPool.current.GetObject(InfoItemPrefab).GetComponent<UI_ItemInfoItem>();

                spawner.SetItemData(Prefixes.MonsterBlockItemId, 1, dataId, false);
                spawner.UseCustomName = true;
                spawner.SetCustomName("LV " + data.EnemyList[i].MonsterLevel);  // 몬스터 레벨 표시

                spawner.DisplayParent = tweener.DialogObject.transform;
                // SetParent keeps the world transform, so the scale and position are reset after
                // it.
                spawner.transform.SetParent(EnemySectionListRoot);
                spawner.transform.localScale = Vector3.one;
                spawner.transform.localPosition = Vector3.zero;
                spawner.gameObject.SetActive(true);

                AppearMonsterList.Add(spawner);
            }
        }
        #endregion

        #region ITEM
        for (int i = 0; i < RewardItemList.Count; i++)
        {
            ObjectPool.current.PoolObject(RewardItemList[i].gameObject);
        }
        RewardItemList.Clear();

        #region 클리어 보상인 경우
        // The clear reward pack is listed only while the stage has not been cleared yet.
        if (!PlayerDataManager.Instance.IsStageCleared(data.StageID))
        {


            var itemDrop = ItemDropPackTable.Instance.GetObject(data.ClearRewardItemDropPackId);        // data.ClearRewardItemDropPackId == ItemDropPack 데이터 - > DataSheet에서 처리한 code

            for (int i = 0; i < itemDrop.ItemList.Count; i++)               // 보상 아이템 리스트
            {
                var spawner = ObjectPool.current.GetObject(InfoItemPrefab).GetComponent<UI_ItemInfoItem>();

                spawner.SetItemData(itemDrop.ItemList[i].ItemId, 1, string.Empty, false);
                spawner.DisplayParent = tweener.DialogObject.transform;

                spawner.transform.SetParent(ItemSectionListRoot, false);
                spawner.transform.localScale = Vector3.one;
                spawner.transform.localPosition = Vector3.zero;
                spawner.gameObject.SetActive(true);

                RewardItemList.Add(spawner);
            }
        }
        #endregion

        #region 몬스터 드롭 아이템 설정
        // Walks the deduplicated monster list, so each distinct monster adds at most one drop
        // entry. Monsters that share a drop item each add their own copy of it.
        for (int i = 0; i < AppearMonsterList.Count; i++)
        {
            var monsterData = BlockMonsterDataManager.Instance.GetObject(AppearMonsterList[i].exData);

            if (monsterData.DropItemId != string.Empty)
            {
                var spawner = ObjectPool.current.GetObject(InfoItemPrefab).GetComponent<UI_ItemInfoItem>();

                spawner.SetItemData(monsterData.DropItemId, 1, string.Empty, false);
                spawner.DisplayParent = tweener.DialogObject.transform;
                spawner.transform.SetParent(ItemSectionListRoot, false);
                spawner.transform.localScale = Vector3.one;
                spawner.transform.localPosition = Vector3.zero;
                spawner.gameObject.SetActive(true);

                RewardItemList.Add(spawner);
            }
        }
        #endregion
        #endregion

        #region 요리 셋팅
        for (int i = 0; i < FoodList.Count; i++)
        {
            ObjectPool.current.PoolObject(FoodList[i].gameObject);
        }
        FoodList.Clear();
        // The count restarts at 0 together with the rebuilt food list. The 3 in the label is the
        // same cap that OnFoodSelected enforces.
        FoodSelectedCount = 0;
        FoodSelectedCountText.text = "("+ FoodSelectedCount + " / 3)";

        // 요리 버프 중 InventoryItemData(keystring==ItemId으로 되어있음)에 존재하는 재료인 경우
        // 선택될 수 있는 요리리스트가 됨. 
        foreach (var item in RecipeDatabase.Instance.GetDataBase()) {

            if (item.Value.IsAvailable()) {
                
                var invenData = ItemInventory.Instance.FindItemData(item.Value.ItemId);
                if (invenData != null) {

                    var spawner = ObjectPool.current.GetObject(FoodItemPrefab).GetComponent<SelectableListItem>();

                    spawner.SetData(invenData.ItemId, invenData.Count);
                    spawner.MiniPopupDisplayParent = tweener.DialogObject.transform;

                    spawner.transform.SetParent(FoodListRoot, false);
                    spawner.transform.localScale = Vector3.one;
                    spawner.transform.localPosition = Vector3.zero;
                    spawner.gameObject.SetActive(true);

                    spawner.OnItemClick = OnFoodSelected;
                    FoodList.Add(spawner);
                }
            }
        }
        #endregion

    }
    /// <summary>
    /// FoodSelectedCount(버프 요리 선택개수) 변경 후 FoodList
    /// </summary>
    /// <param name="item_id"></param>
    /// <param name="selected"></param>
    private void OnFoodSelected(string item_id, bool selected)
    {
        // Trusts the item's selected flag and moves the count by one per toggle.
        FoodSelectedCount += selected ? 1 : -1;

        FoodSelectedCountText.text = "(" + FoodSelectedCount + " / 3)";

        for (int i = 0; i < FoodList.Count; i++)
        {
            // At 3 selections, every unselected item is locked and the selected ones stay
            // toggleable. Going back to 2 unlocks all of them.
            if (FoodSelectedCount >= 3)
            {
                if (!FoodList[i].Selected)
                    FoodList[i].Selectable = false;
            }
            else
                FoodList[i].Selectable = true;
        }

    }

    /// <summary>
    /// 슬롯 번호로 퍼즐 스킬(1, 2) 변경하기
    /// </summary>
    /// <param name="slot_number"></param>
    public void ChangePuzzleSkill(int slot_number)
    {
        // The dialog reports the choice back through OnPuzzleSkillChanged.
        puzzleSkillChooseDialog.Show(slot_number, OnPuzzleSkillChanged);
    }

    /// <summary>
    /// 슬롯 번호로 퍼즐 스킬 바꾸기
    /// Skill ID를 통한 SkillDataList에서 가져온 스킬 데이터로 skillIcon Change
    /// 스킬 아이디로 스킬 데이터를 변경
    /// </summary>
    /// <param name="slot_number"></param>
    /// <param name="skill_id"></param>
    public void ChangePuzzleSkill(int slot_number, int skill_id)
    {
        // A non-positive id hides the icon here and is still forwarded. The lookup that follows
        // decides what gets stored.
        if (skill_id <= 0)
        {
            if (slot_number == 1)
            {
                PuzzleSkillIcon1.sprite = null;
                PuzzleSkillIcon1.enabled = false;
            }
            else
            {
                PuzzleSkillIcon2.sprite = null;
                PuzzleSkillIcon2.enabled = false;
            }
        }

        OnPuzzleSkillChanged(slot_number, skill_id);
    }

    private void OnPuzzleSkillChanged(int slot_number, int skill_id)
    {
        if (skill_id <= 0)
        {
            if (slot_number == 1)
            {
                PuzzleSkillIcon1.sprite = null;
            }
            else
            {
                PuzzleSkillIcon2.sprite = null;
            }
        }

        // When no skill data is found, the id still goes to GameParameter. The character's setting
        // data keeps its old id and nothing is saved.
        var data = SkillRawDataManager.Instance.GetObject(skill_id.ToString());       // 스킬 ID로 스킬 데이터 가져옴
        if (data == null)
        {
            // 등록 안됨.
            if (slot_number == 1)
            {
                PuzzleSkillIcon1.sprite = null;
                PuzzleSkillIcon1.enabled = false;

                GameParameter.Instance.puzzleSkillId_1 = skill_id;

            }
            else
            {
                PuzzleSkillIcon2.sprite = null;
                PuzzleSkillIcon2.enabled = false;

                GameParameter.Instance.puzzleSkillId_2 = skill_id;
            }

            return;
        }


        // A found skill is written into the current character's setting data, so
        // LoadBattleSettingByCharacter returns it for that character.
        var settingData = GameParameter.Instance.GetSettingData(characterSelect.GetCurrentCharacterID());
        if (slot_number == 1)
        {
            settingData.PuzzleSkillId1 = skill_id;
            PuzzleSkillIcon1.enabled = true;
            PuzzleSkillIcon1.sprite = SpriteData.Instance.GetSkillIcon(data.SkillIconResName);    // data의 SkillIconResName의 스킬아이콘 sprite로 설정

            GameParameter.Instance.puzzleSkillId_1 = skill_id;
        }
        else
        {
            settingData.PuzzleSkillId2 = skill_id;
            PuzzleSkillIcon2.enabled = true;
            PuzzleSkillIcon2.sprite = SpriteData.Instance.GetSkillIcon(data.SkillIconResName);

            GameParameter.Instance.puzzleSkillId_2 = skill_id;
        }

        if (IsInited)       // Start() 이후에만 저장
        {
            GameParameter.Instance.SaveSkillSetting();
        }
    }


    /// <summary>
    /// 게임 모드 설정(스토리, 수비)
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="mode_title"></param>
    public void SetGameMode(GameMode mode, string mode_title)
    {
        currentGameMode = mode;
        modeTitleText.text = mode_title;

        GameParameter.Instance.selectedMode = mode;
    }

    /// <summary>
    ///  캐릭 변경 시 배틀 세팅 로드
    /// </summary>
    /// <param name="character"></param>
    private void OnCharacterChange(UI_CharacterSelectItem character)
    {
        // The play character is recorded only while the start button is interactable.
        LoadBattleSettingByCharacter(characterSelect.GetCurrentCharacterID());

        if (CheckCanStartGame())
        {
            PlayerDataManager.Instance.SetPlayCharacterId(character.rawData.DataID);
        }
    }
    /// <summary>
    /// 게임 시작 버튼이 Enable상태일 시 true
    /// </summary>
    /// <returns> 게임 시작 버튼 Interactive </returns>
    public bool CheckCanStartGame()
    {
        return gameStartButton.interactable;
    }

    /// <summary>
    ///  게임 시작
    /// </summary>
    public void StartGame() {
        // Consume returning false ends the call before the button, the character or the skills are
        // touched.
        if (!ArcanaEnergyManager.Instance.Consume(stageItemData.ArcanaEnergyCost)) {
            ToastPopupManager.Instance.Show(TranslateTextDataManager.Instance.GetNonParamText("UI_TXT_NOT_ENOUGH_ARCANA_ENERGY"));
            return;
        }
        Debug.Log("행동력 소모 : " + stageItemData.ArcanaEnergyCost);

        // 클릭 금지 (gameStartButton.interactable = false;)
        gameStartButton.interactable = false;

        // 선택 캐릭터와 스킬 설정 저장
        PlayerDataManager.Instance.SetPlayCharacterId(characterSelect.GetCurrentCharacterID());
        // Saved here as well because OnPuzzleSkillChanged skips saving until IsInited is set.
        GameParameter.Instance.SaveSkillSetting();

        UIController.Instance.TransitionExit(Com.LuisPedroFonseca.ProCamera2D.TransitionsFXShaders.Circle);
        // The scene loads 0.5 s after the exit transition ends. Invoke goes by method name, so
        // renaming LoadGameScene stops the load without a compile error.
        Invoke("LoadGameScene", UIController.Instance.transitionsFx.DurationExit + 0.5f);
    }

    private void LoadGameScene()
    {
        LoadingSceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// 몬스터 셋팅 창 보여주기.
    /// </summary>
    public void ShowMonsterSetting()
    {
        // Toggles the panel. On opening, it is activated first so the slide to x = 0 is visible.
        if (!MonsterSettingPanel.activeSelf) {
            MonsterSettingPanel.SetActive(true);
            // Finishing any running tween keeps the open and close moves from fighting over the
            // position.
            MonsterSettingPanel.transform.DOComplete();
            MonsterSettingPanel.transform.DOLocalMoveX(0.0f, 0.2f);

        }
        else
        {
            MonsterSettingPanel.transform.DOComplete();
            // The panel is hidden at once, and the tween parks it one panel width to the left, so
            // the next open slides in from there.
            MonsterSettingPanel.transform.DOLocalMoveX(-MonsterSettingPanel.GetComponent<RectTransform>().rect.size.x, 0.2f);
            MonsterSettingPanel.SetActive(false);
        }
    }

    public void CloseMonsterSetting()
    {
        MonsterSettingPanel.transform.DOComplete();
        MonsterSettingPanel.transform.DOLocalMoveX(-MonsterSettingPanel.GetComponent<RectTransform>().rect.size.x, 0.2f);
        MonsterSettingPanel.SetActive(false);
    }




    public void ClearPuzzleStage()
    {
        BlockStageManager.ClearScenarioBlockStageData();

    }
}
