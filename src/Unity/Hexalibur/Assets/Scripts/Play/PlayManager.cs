/*
 * Runs one battle scene from setup to result. Awake hooks this class into the puzzle and battle
 * managers, spawns the chosen character and loads the background. Start fills a four-phase turn
 * list and launches ieGameProgressing. That coroutine plays the quest intro, walks the player into
 * place, prepares next blocks, and then cycles TURN_START, PUZZLE, BATTLE and TURN_END. A phase
 * ends only when its manager calls OnProgressEndAndNext, and the loop reacts on the next frame. A
 * win at turn end leads to ieOnClearStage, which grants rewards, dark stars and any level-up
 * before showing the result dialog; any other end shows game over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using HEXA;
using DataModel;
using TMPro;


public class PlayManager : Singleton<PlayManager>
{
    //게임 상태
    #region GameState
    [Header("Game States")]
    public VictoryCondition victoryCondition;
    public PlayPosition playPosition;
    /// <summary>
    /// Enum order matters: the progress loop runs while this is below END, and OnClearStage acts
    /// only while it is below RESULT.
    /// </summary>
    public GameState currentState;
    /// <summary>
    /// Holds the result of the latest turn-end check; it is passed to ShowGameResult once the loop
    /// exits.
    /// </summary>
    public GameEndCondition gameEndState;

    #endregion //GameState

    #region 게임을 구성하는 컴포넌트

    [Header("Player Character Parent")]
    public GameObject PlayerCharacterParent;
    /// <summary>
    /// The character spawns one unit to the left of this local position and walks to it before play
    /// begins.
    /// </summary>
    public Transform PlayerCharaterDefaultTransform;

    /// <summary>
    /// Set in GameInitialize from the spawned prefab and also handed to battleManager, whose player
    /// field the end checks read.
    /// </summary>
    public HXCharacterBehaviour player;

    [Header("Manager Objects")]
    public PuzzleProcessManager puzzleManager;
    public BattleManager battleManager;
    public BlockMonsterManager blockMonsterManager;
    public BlockSkillManager blockSkillManager;
    public SkillManager skillManager;
    public NextBlockManager nextBlockManager;
    public OrbOfDestructionManager orbManager;


    [Header("Item Drop")]
    public DropItem DroppedItemPrefab;
    #endregion

    /// <summary>
    /// Index into gameProgressList. OnProgressEndAndNext moves it forward and wraps it to 0 after
    /// TURN_END.
    /// </summary>
    private int progressIndex;
    /// <summary>
    /// Filled by Start in turn order; the progress loop reads the entry at progressIndex.
    /// </summary>
    public List<GameState> gameProgressList = new List<GameState>();
    /// <summary>
    /// Starts at 1 and rises by one each time the phase list wraps; dark star thresholds are
    /// compared against it.
    /// </summary>
    public int turnCount = 1;
    /// <summary>
    /// 아이템을 사용한 횟수. 보상 계산에 사용된다.
    /// </summary>
    public int itemUseCount = 0;

    /// <summary>
    /// Raised from OnTurnStart and ieOnTurnEnd after the battle manager has been told about the
    /// turn change.
    /// </summary>
    public System.Action OnTurnStartEvent;
    public System.Action OnTurnEndAction;
    public System.Action OnGameInitialized;
    public System.Action OnStageCleared;

    /// <summary>
    /// Set only when this stage has a quest that is not yet completed. When it stays null, wave and
    /// finish dialogues and FinishQuest are all skipped.
    /// </summary>
    private QuestItemData currentQuestItem;
    private void Awake()
    {
        //프레임레이트를 고정한다.
        Application.targetFrameRate = 45;
        //초기화 뿌셔뿌셔
        GameInitialize();
    }

    /// <summary>
    /// Runs after Awake, so the callbacks wired in GameInitialize exist before
    /// puzzleManager.Initialize and the progress coroutine start.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // These four entries define one turn; each phase hands control to the next by calling
        // OnProgressEndAndNext.
        gameProgressList.Add(GameState.TURN_START);
        gameProgressList.Add(GameState.PUZZLE);
        gameProgressList.Add(GameState.BATTLE);
        gameProgressList.Add(GameState.TURN_END);

        puzzleManager.Initialize();
        BlockStageManager.Instance.Initialize();
        // Uses the background chosen in GameInitialize, so that load must happen in Awake, which
        // runs before this.
        AudioManager.Instance.PlayBGM(BackgroundManager.Instance.currentBG.StageBGM, false, true);

        //진행 시퀀스 시작
        StartCoroutine(ieGameProgressing());
    }

    #region 게임 시작과 진행
    public void RestartGame()
    {
        // Reloads the current scene through the loading scene, which resets all state held by this
        // singleton.
        LoadingSceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void QuitGame(bool tutorial)
    {
        // The flag is stored before the scene change so the Dungeon scene can read it from
        // GameParameter.
        GameParameter.Instance.BattleTutorial = tutorial;

        LoadingSceneManager.LoadScene("Dungeon");
    }

    public void QuitGame()
    {
        LoadingSceneManager.LoadScene("Dungeon");
    }

    /// <summary>
    /// 게임플레이 초기화.
    /// 필요한 것들을 찾고, Action을 할당한다.
    /// </summary>
    private void GameInitialize()
    {
        //PuzzleProcessManager 관련
        puzzleManager.OnNoMoreSpace = OnNoMoreSpace;
        //puzzle에 끝났을 때 처리
        puzzleManager.OnPuzzleEnd += OnProgressEndAndNext;

        // The battle manager's end callback advances the phase the same way the puzzle end
        // callback does.
        battleManager.OnClearAllWaves += OnClearAllWaves;
        battleManager.OnEnd += OnProgressEndAndNext;


        //GameData 따라 properties 초기화.
        //Gamedata 참조 숫자를 여기에 저장함으로써 모든 처리를 이곳에서 하면 된다.
        victoryCondition = GameParameter.Instance.stageItemData.victoryCondition;

        //플레이 중인 캐릭터를 구성
        var character = Resources.Load<GameObject>("PlayerCharacter/" + GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetCurrentPlayCharacterId());
        // The prefab is looked up under PlayerCharacter/ by the current play character id.
        character = Instantiate(character);

        if (character != null)
        {
            character.transform.SetParent(PlayerCharacterParent.transform, false);
            // The one-unit offset gives the intro MoveTo in ieGameProgressing a distance to walk.
            character.transform.localPosition = PlayerCharaterDefaultTransform.localPosition - Vector3.right * 1.0f;
            player = character.GetComponent<HXCharacterBehaviour>();
            battleManager.SetPlayer(player);
        }

        //배경화면 로드 - POS 2개 나누어져 있으면 BGID로 ID를 검색해야함.
        if (GameParameter.Instance.stageItemData.StageBackgroundID == string.Empty)
        {
            // An empty background id falls back to the DUNGEON background.
            BackgroundManager.Instance.Load("DUNGEON");
        }
        else
        {
            BackgroundManager.Instance.Load(GameParameter.Instance.stageItemData.StageBackgroundID);
        }


        //승리 조건에 따른 사전 초기화 진행
        if (victoryCondition == VictoryCondition.ORB_CHARGE)
        {
            // The gauge is shown with the stage's ClearValue as its target, and orbManager
            // receives OnClearStage so an orb stage can clear outside the turn-end check.
            GameUIManager.Instance.SetOrbOfDestruction(true, GameParameter.Instance.stageItemData.ClearValue);
            orbManager.Initialize(OnClearStage);
        }
        else
        {
            GameUIManager.Instance.SetOrbOfDestruction(false, 0);
        }
    }

    /// <summary>
    /// 퍼즐에서 더이상 놓을 공간이 없을 때 불리는 함수
    /// </summary>
    private void OnNoMoreSpace()
    {
        CheckGameEndCondition();
    }

    private GameEndCondition CheckGameEndCondition()
    {
        // Stays NONE unless a failure or win test below matches; NONE keeps the progress loop
        // running.
        GameEndCondition result = GameEndCondition.NONE;

        // Because death is checked first, a dead player fails even when the gauge filled or the
        // last wave fell in the same turn.
        if (battleManager.player.controller.CurrentState == CharacterState.DEAD) //게임오버 조건을 먼저 확인해서 실패를 걸어줌.
        {
            result = GameEndCondition.FAIL;
        }

        if (result != GameEndCondition.FAIL)
        {
            // A victory condition not listed here never produces WIN from this method.
            switch (victoryCondition)
            {
                case VictoryCondition.ORB_CHARGE:   //오브 충전형이면
                    //오브에 축적된 데미지로 마지막 보스를 잡으면 승리 컷신
                    if (GameUIManager.Instance.OrbOfDestructionGageBar.IsFull())
                    {
                        result = GameEndCondition.WIN;
                    }
                    break;
                case VictoryCondition.BOSS_KILL:    //보스 몬스터를 모두 잡으면
                case VictoryCondition.WAVE_CLEAR:   //모든 웨이브를 클리어 하면
                    // Boss-kill and wave-clear stages share the same test, so both win when every
                    // wave is cleared.
                    if (battleManager.IsClearAllWaves())
                    {
                        result = GameEndCondition.WIN;
                    }
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// 게임을 진행하는 시퀀스.
    /// - 첫 턴 시작
    /// - 블록을 채우고
    /// - 공격이 진행되어 몬스터 또는 플레이어가 피해를 입고
    /// - 이하 무한 반복
    /// </summary>
    /// <returns></returns>
    private IEnumerator ieGameProgressing()
    {
        //시나리오 맵의 경우 블록을 불러와야 한다.
        if(GameParameter.Instance.selectedMode == GameMode.STORY_MODE)
            BlockStageManager.Instance.LoadScenarioBlocks(); //미리 UI를 로드하는 타이밍에 Start를 하면 우선순위가 애매해진다. 필요하면 사용

        //===================================================================
        //진행 전 Ready
        //===================================================================

        UIController.Instance.TransitionEnter();
        // Waits for the enter transition plus half a second before anything else starts.
        yield return new WaitForSeconds(UIController.Instance.transitionsFx.DurationEnter + 0.5f);

        if (OnGameInitialized != null)
        {
            OnGameInitialized();
        }

        // The quest intro runs only when the stage has a quest and that quest is not yet
        // completed.
        if ( GameDatabase<QuestItemData, QuestManager>.Instance.QuestExists(GameParameter.Instance.stageItemData.StageID) &&
            !GameDatabase<QuestItemData, QuestManager>.Instance.IsQuestCompleted( GameDatabase<QuestItemData, QuestManager>.Instance.GetQuestIdByStageId(GameParameter.Instance.stageItemData.StageID) ) )
        {
            currentQuestItem = GameDatabase<QuestItemData, QuestManager>.Instance.GetQuestItemByStage(GameParameter.Instance.stageItemData.StageID);

            if (currentQuestItem != null)
            {
                if (currentQuestItem.ShowQuestTitle)
                {
                    bool isTitlePlaying = true;
                    UIController.Instance.AddUI("game_title");
                    UI_GameTitlePanel.Instance.SetQuestItemData(currentQuestItem);
                    // The completion callback clears the flag, and the loop below yields one frame
                    // at a time until that happens.
                    UI_GameTitlePanel.Instance.Play(() => { UnityEngine.Debug.Log("타이틀 표시 종료"); isTitlePlaying = false; });

                    while (isTitlePlaying)
                    {
                        yield return null;
                    }
                    // Closes the title panel that AddUI opened above.
                    UIController.Instance.CloseUI();
                }

                UnityEngine.Debug.Log("다이얼로그 플레이 시작");

                // A dialogue id of 0 or less means no opening dialogue.
                if(currentQuestItem.QuestBeginDialogueId > 0)
                {
                    bool isPlaying = true;
                    DialoguePlayer.Instance.PlayStory(currentQuestItem.QuestBeginDialogueId, true, ()=> { isPlaying = false; });

                    while (isPlaying)
                    {
                        yield return null;
                    }
                    // The enter transition is replayed after the dialogue before play continues.
                    UIController.Instance.TransitionEnter();
                    yield return new WaitForSeconds(UIController.Instance.transitionsFx.DurationEnter);
                }
            }
        }

        //어택블럭 생성조건 체크 후 생성
        if (AttackBlockManager.Instance.CheckCanMakeBlock())
        {
            // Refreshes every block so the new attack block is reflected on the board.
            AttackBlockManager.Instance.MakeAttackBlock(null);
            BlockStageManager.Instance.UpdateAllBlocks();
        }

        bool PlayerMoving = true;       // 캐릭터가 기본 위치로 이동 완료될 때까지만 대기
        // Play starts only after the character has finished walking to its default position.
        player.controller.MoveTo(PlayerCharaterDefaultTransform, () => { PlayerMoving = false; });
        while (PlayerMoving)
        {
            yield return null;
        }

        //자막 튜토리얼 진행 시퀀스 시작.
         GameDatabase<GameProgressData, GameProgressManager>.Instance.CheckAndStartEventProgress(() =>
        {
            Debug.Log("튜토리얼 끝!");
        });

        // 시나리오 모드가 아닐 때, 진행중인 스토리/튜토리얼 여부 확인하여 NextBlock 생성
        if ( GameParameter.Instance.selectedMode == GameMode.STORY_MODE && GameDatabase<GameProgressData, GameProgressManager>.Instance.currentProgressData == null )
        {
            // In story mode with no running progress event, the saved number limit is used. If a
            // tutorial with its own block generator is running, no next blocks are made here. In
            // every other case, 3 next blocks are made.
            nextBlockManager.Initialize( nextBlockManager.LoadNumberLimit() );   //DB에서 정보 가져와서 모드에 세팅
        }
        else
        {
            if (TutorialManager.Instance.IsRunning() && TutorialManager.Instance.HasBlockGenerator())
            {
                Debug.Log("튜토리얼 매니저를 통해서 다음 블록 생성해야 됨");
            }
            else
            {
                nextBlockManager.Initialize(3);  //NextBlock 생성 (기본 3)
            }
        }

        // This applies only to story mode episode 1 with a sub id of 1 or lower.
        if(GameParameter.Instance.selectedMode == GameMode.STORY_MODE && GameParameter.Instance.stageItemData.EpisodeID == 1 && GameParameter.Instance.stageItemData.EpisodeSubID <= 1)
        {
            List<HexagonBlock> blockTargets = new List<HexagonBlock>();

            blockTargets.Clear();
            blockTargets = BlockStageManager.Instance.GetAllBlockList();

            // Counts blocks with a level above 0. For example, 12 leveled blocks out of 40 gives a
            // count of 12.
            int blockCount = 0;
            for (int i = 0; i < blockTargets.Count; i++)
            {
                if (blockTargets[i].BlockLevel > 0)
                {
                    blockCount++;
                }
            }

            // The clear-board question is asked only when the save revision is 0 and more than 10
            // leveled blocks exist.
            if (GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.saveDataVersion.RevisionVersion == 0 && blockCount > 10)
            {
                bool dialogShowing = true;
                UI_ModalDialog.Instance.SetupDialog("베타 버전 서비스!", "기존에 배치 된 블록의 수가 많습니다. 모두 지우고 시작할까요?", UI_ModalDialog.ModalDialogType.YES_NO).OnPositiveClick(() =>
                {
                    for (int i = 0; i < blockTargets.Count; i++)
                    {
                        if (blockTargets[i].BlockLevel > 0)
                        {
                            // A buffed block is cleared only if its buff is breakable. For
                            // example, with 12 leveled blocks of which 2 carry unbreakable buffs,
                            // 10 are cleared.
                            if (blockTargets[i].IsBuffExist())
                            {
                                if (blockTargets[i].IsBufferBreakable())
                                {
                                    blockTargets[i].ClearImmediate();
                                    blockTargets[i].ClearBlock(blockTargets[i].BlockLevel);
                                }
                            }
                            else
                            {
                                blockTargets[i].ClearImmediate();
                                blockTargets[i].ClearBlock(blockTargets[i].BlockLevel);
                            }
                        }
                    }
                    dialogShowing = false;
                }).OnNegativeClick(() =>
                {
                    dialogShowing = false;
                }).ShowDialog();

                // The coroutine waits here until either button has cleared the flag.
                while (dialogShowing)
                {
                    yield return null;
                }
            }
        }

        //===================================================================
        //진행 시작
        //===================================================================
        currentState = GameState.PUZZLE;
        // The state starts at PUZZLE so it differs from gameProgressList[0], which is TURN_START.
        // That makes the first frame run OnTurnStart.
        progressIndex = 0;
        // The loop ends once currentState reaches END or a later enum value.
        while (currentState < GameState.END)
        {
            // Each phase's start routine runs only once, on the frame the index first points at a
            // new state.
            if (currentState != gameProgressList[progressIndex])            //현재 상태가 같으면 건너뛰고 다음으로 넘어감
            {
                //새로운 상태 세팅
                currentState = gameProgressList[progressIndex];

                //게임 상태에 따른 루틴 진행
                switch (currentState)
                {
                    case GameState.TURN_START:
                        OnTurnStart();
                        break;
                    case GameState.PUZZLE:
                        puzzleManager.StartPuzzle();
                        skillManager.EnableSkills(true);
                        break;
                    case GameState.BATTLE:
                        battleManager.StartBattle();
                        skillManager.EnableSkills(false);
                        break;
                    case GameState.TURN_END:
                        OnTurnEnd();
                        // OnTurnEnd only starts a coroutine, so this check runs in the same frame,
                        // before the turn-end dialogue or battleManager.TurnEnd has finished.
                        gameEndState = CheckGameEndCondition();
                        if (gameEndState != GameEndCondition.NONE && currentState < GameState.RESULT)
                        {
                            // Setting END makes the while condition fail on the next check, after
                            // which ShowGameResult runs.
                            ChangeGameState(GameState.END);
                        }
                        break;
                    case GameState.PAUSED:
                        skillManager.EnableSkills(false);
                        break;
                    case GameState.END:
                        skillManager.EnableSkills(false);
                        break;
                }
            }
            // Yields once per frame, so a phase change is seen at most one frame after the
            // callback fires.
            yield return null;
        }

        print("게임종료");
        ShowGameResult(gameEndState);
    }
    #endregion

    #region TurnFlow
    /// <summary>
    /// 진행 시퀀스에서 Turn Start에 진입했을 때, 처리할 내용들
    /// </summary>
    private void OnTurnStart()
    {
        // The battle manager calls OnProgressEndAndNext when turn start finishes, which moves the
        // loop on to PUZZLE.
        battleManager.TurnStart(OnProgressEndAndNext);
        if (OnTurnStartEvent != null)
        {
            OnTurnStartEvent();
        }
    }

    /// <summary>
    /// 진행 시퀀스에서 Turn End에 진입했을 때, 처리할 내용들
    /// </summary>
    private void OnTurnEnd()
    {
        // This runs as a coroutine so the wave dialogue can be awaited before the battle manager
        // ends the turn.
        StartCoroutine(ieOnTurnEnd());
    }

    private IEnumerator ieOnTurnEnd()
    {
        if(currentQuestItem != null)
        {
            // A wave dialogue plays only after every enemy has died, using the dialogue id for the
            // current wave index.
            if (battleManager.CheckAllEnemyDied())
            {
                int dialogueId = currentQuestItem.GetWaveDialogueId(battleManager.WaveIndex);

                if (dialogueId > 0)
                {
                    bool isPlaying = true;
                    DialoguePlayer.Instance.PlayStory(dialogueId, true, () => { isPlaying = false; });

                    while (isPlaying)
                    {
                        yield return null;
                    }
                    UIController.Instance.TransitionEnter();
                    yield return new WaitForSeconds(UIController.Instance.transitionsFx.DurationEnter);
                }
            }
        }

        // The callback moves the index past TURN_END, which wraps the list and starts a new turn.
        battleManager.TurnEnd(OnProgressEndAndNext);

        // One frame passes before OnTurnEndAction is raised.
        yield return null;

        if (OnTurnEndAction != null)
        {
            OnTurnEndAction();
        }
    }

    /// <summary>
    /// 프로세스 끝나면 다음 순서를 가져옴
    /// </summary>
    private void OnProgressEndAndNext()
    {
        // For example, at index 3 (TURN_END) this becomes 4, which is not below the count of 4. It
        // wraps to 0, turnCount goes from 1 to 2, and skills get their per-turn update.
        progressIndex++;
        if (progressIndex >= gameProgressList.Count)
        {
            progressIndex = 0;
            turnCount++;

            skillManager.OnTurnProgress();
        }
    }

    private void ForceTurnProgress()
    {
        // Starts the turn-end coroutine, then resets the index and counts a turn directly instead
        // of waiting for OnProgressEndAndNext.
        OnTurnEnd();
        progressIndex = 0;
        turnCount++;

        skillManager.OnTurnProgress();
    }
    #endregion

    #region Common Function
    private void ChangeGameState(GameState _state)
    {
        // Only writes the field; the progress loop reacts to the new value on its next check.
        currentState = _state;

    }

    private void OnPause()
    {

    }

    public void OnGameFailure()
    {
        // Puzzle input is turned off before the game-over dialog is added.
        puzzleManager.PuzzleInterfaceEnable(false);

        UIController.Instance.AddUI("dialog_gameover");
    }


    public void OnClearStage()
    {
        // This event fires on every call, even when the guard below skips the clear sequence.
        if (OnStageCleared != null)
        {
            OnStageCleared();
        }

        // The guard stops the sequence from running twice, for example once from the orb callback
        // and again from ShowGameResult.
        if (currentState < GameState.RESULT)
        {
            StartCoroutine(ieOnClearStage());
        }
    }

    private IEnumerator ieOnClearStage()
    {
        // RESULT is set first so any later OnClearStage call fails its guard.
        ChangeGameState(GameState.RESULT);

        //승리 표시
        GameUIManager.Instance.SetStageClearText();

        if(currentQuestItem != null)
        {
            if (currentQuestItem.QuestFinishDialogueId > 0)
            {
                bool isPlaying = true;
                DialoguePlayer.Instance.PlayStory(currentQuestItem.QuestFinishDialogueId, true, () => { isPlaying = false; });

                while (isPlaying)
                {
                    yield return null;
                }
                UIController.Instance.TransitionEnter();
                yield return new WaitForSeconds(UIController.Instance.transitionsFx.DurationEnter);
            }
            // Marks the quest finished after its closing dialogue.
            GameDatabase<QuestItemData, QuestManager>.Instance.FinishQuest(currentQuestItem.DataID);
        }

        //PlayData에 들어있는 점수들을 유저 정보에 반영하고.
        //블럭 데이터를 저장. 
        //리워드 데이터를 저장.
        puzzleManager.PuzzleInterfaceEnable(false);

        if(GameParameter.Instance.selectedMode == GameMode.STORY_MODE)
        {
            // Story mode saves the block layout and the next-block number limit so the next story
            // stage can load them.
            BlockStageManager.Instance.SaveScenarioBlocks();
            nextBlockManager.SaveNumberLimit();
        }

        //Victory Animation
        battleManager.player.controller.VictoryAnimation();

        //다크스타 개수 계산
        int darkstars = 0;
        // Dark stars count only when IsExp is set, and only the first three requirements are
        // checked against turnCount. With requirements 5, 8 and 12 and a clear on turn 7, the
        // count is 2.
        if (GameParameter.Instance.stageItemData.IsExp)
        {
            for (int i = 0; i < 3; i++)
            {
                if (IsDarkStarRequirementsComplete(GameParameter.Instance.stageItemData.DarkStarRequirementsList[i]))
                {
                    darkstars++;
                }
            }
        }

        Debug.Log("다크스타 개수 : " + darkstars);

        PlayDataController.Instance.DarkStarCount = darkstars;

        List<InventoryItemData> rewardList = new List<InventoryItemData>();

        StageClearData clearData = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetStageClearData(GameParameter.Instance.stageItemData.StageID);
        // The drop-pack reward is granted only when the stage has no clear record or is not yet
        // marked cleared.
        if (clearData == null || (clearData != null && !clearData.IsCleared))
        {
        //보상 정보 획득(화폐를 제외한 나머지 보상은 인벤토리에 먼저 넣어줌)
        var _reward = GameDatabase<ItemDropPackData, ItemDropPackTable>.Instance.GetObject(GameParameter.Instance.stageItemData.ClearRewardItemDropPackId);

            if (_reward != null)
            {
                for (int i = 0; i < _reward.ItemList.Count; i++)
                {
                    // Gold entries are moved into GoldWallet instead of the inventory, so they are
                    // counted with the rest of the gold below.
                    if (_reward.ItemList[i].ItemId == Prefixes.AssetItemIds[0])     //골드는 일단 드랍 패키지에서 해당 아이템을 제외시키고 계산
                    {
                        PlayDataController.Instance.GoldWallet += _reward.ItemList[i].Count;
                        _reward.ItemList.RemoveAt(i);
                    }
                }

                // The items left in the pack go to the inventory and into the list shown on
                // screen.
                ItemInventory.Instance.AddItemRange(_reward.ItemList.ToArray()); //남은 보상 리스트를 인벤토리에 넣어주고
                rewardList.AddRange(_reward.ItemList.ToArray());                // 화면에 보여줄 아이템도 일단 남은 아이템을 노출
            }
        }
        // Items looted during play are both shown and added to the inventory.
        if(PlayDataController.Instance.GetLootedItemList().Count > 0)
        {
            rewardList.AddRange(PlayDataController.Instance.GetLootedItemList().ToArray());
            ItemInventory.Instance.AddItemRange(PlayDataController.Instance.GetLootedItemList().ToArray());
        }
        if(PlayDataController.Instance.GetGoldWalletResult() > 0)
        {
            // The wallet total is added to the GOLD asset and inserted at index 0, so gold is
            // listed first.
            DataController.Instance.assets[AssetType.GOLD] += PlayDataController.Instance.GetGoldWalletResult();
            rewardList.Insert(0, new InventoryItemData(Prefixes.AssetItemIds[0], PlayDataController.Instance.GetGoldWalletResult()));
        }
        // In story mode, the stage clear is saved together with the dark star count.
        if(GameParameter.Instance.selectedMode == GameMode.STORY_MODE)
        {
            //I.나머지 보상을 저장
            GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.ClearStage(GameParameter.Instance.stageItemData.StageID, darkstars);
        }

        UI_GameResultDialog.Instance.SetupReward(rewardList);

        //레벨업 체크 - LevelUP이 됐으면 level, ArcanaPower, hpIncAcc
        //needExp
        if (GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetExpRequiredToNextLevel() <= 0)
        {
            // Power and health are read before and after PlayerLevelUp so the dialog can show how
            // they changed.
            int prev_Power = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().ArcanaPower;
            int prev_Health = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().hpIncAcc;

            var newLevel = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.PlayerLevelUp();

            int next_Power = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().ArcanaPower;
            int next_Health = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().hpIncAcc;

            UI_GameResultDialog.Instance.SetUpLevelup(true, newLevel, prev_Power, next_Power, prev_Health, next_Health);
        }
        else
        {
            // With no level-up, the dialog receives false and zeros for all values.
            UI_GameResultDialog.Instance.SetUpLevelup(false, 0, 0, 0, 0, 0);
        }

        if (currentQuestItem != null)
        {
            // A quest that forces a return to the lobby passes (true, false, false) instead of
            // enabling all three menu options.
            if (currentQuestItem.ForceMoveToLobbyOnClear)
            {
                UI_GameResultDialog.Instance.SetMenu(true, false, false);
            }
            else
            {
                UI_GameResultDialog.Instance.SetMenu(true, true, true);
            }
        }
        else
        {
            UI_GameResultDialog.Instance.SetMenu(true, true, true);
        }


        // The result dialog appears two seconds after the victory animation starts.
        yield return new WaitForSeconds(2f);
        UI_GameResultDialog.Instance.Show();
    }

    public void OnClearAllWaves()
    {
        // Shows the clear text and victory animation at once, ahead of the delayed end check.
        GameUIManager.Instance.SetStageClearText();
        battleManager.player.controller.VictoryAnimation();
        // Invoke looks the method up by its name string, so renaming CheckGameEndCondition would
        // break this call.
        Invoke("CheckGameEndCondition", 3f);
    }

    public void CheckGameCondition()
    {
        // When all enemies have died, the turn is forced forward. The death check below runs
        // separately, so both can happen in one call.
        if (battleManager.CheckAllEnemyDied())       //관련 보상을 계산하고
        {
            ForceTurnProgress();                //턴을 강제로 진행한다.
        }

        if (battleManager.player.controller.CurrentState == CharacterState.DEAD)     //플레이어가 사망 상태이면
        {
            OnGameFailure();                    //게임 오버 처리를 실행한다.
        }
    }
    /// <summary>
    /// 게임 결과 창을 개시한다.
    /// 스타의 개수와 TurnCount(3,6,9) 등은 개별 데이터라 gameresult등의 구조체에 포함되진 않는다.
    /// 별개로 처리해도 된다. 
    /// </summary>
    /// <param name="_gameEndState"></param>
    public void ShowGameResult(GameEndCondition _gameEndState)
    {
        // Any result other than WIN, including NONE, leads to game over.
        if (_gameEndState == GameEndCondition.WIN)
        {
            OnClearStage();
        }
        else
        {
            OnGameFailure();
        }
    }

    /// <summary>
    /// 다크스타 습득 조건에 해당하는지 확인합니다.
    /// </summary>
    /// <param name="turns"></param>
    /// <returns></returns>
    public bool IsDarkStarRequirementsComplete(int turns)
    {
        bool result = false;

        // Passes when the stage was cleared within the given turns. With a limit of 6, turn 5
        // passes and turn 7 does not.
        if (turnCount <= turns)
        {
            result = true;
        }

        return result;
    }
    #endregion
    public void DropItem(BaseItemData item, Vector3 position)
    {
        // The pooled object is fetched by the prefab's GameObject name, so the pool must register
        // it under that name.
        var dropObject = ObjectPool.current.GetObject(DroppedItemPrefab.gameObject.name).GetComponent<DropItem>();

        if (dropObject != null)
        {
            dropObject.SetupItem(item.DataID, position).Show();
        }
        else
        {
            Debug.LogError("읭? 아이템이 오브젝트 풀에 없나?");
        }
    }
}
