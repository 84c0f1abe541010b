/*
 * Drives the battle HUD: Awake hides the overlay panels, and Start hooks the turn counter to
 * PlayManager's turn-end event and the special move button to the player's SP. SetEnemyStatus
 * moves one HP listener from the previous target to the new one, so the enemy bar follows
 * whichever enemy was set last. The other methods are short DOTween animations for text, panels,
 * banners and loot notices. Some timed steps are scheduled by method name with Invoke and
 * CancelInvoke, others with coroutines, and Update turns Escape into opening the pause panel or
 * going back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using System.Collections.Generic;
using System;

public class GameUIManager : Singleton<GameUIManager>
{
    [Header("UI Components")]
    public Transform UIRoot;
    public CharacterPortraitStatusBar PlayerStatusBar;
    public UI_GageBar ArcanaSystemMP;
    public GameObject SpecialSkillBG;
    public Button SpecialMoveButton;
    public Image DamageEffectScreen;
    public Transform TopUIRoot;
    public Transform BlockStageRoot;
    public Transform TileParent;
    public Image LowHPAlarmImage;
    public Image PuzzleFullImage;
    public Image EnemyAttackAlarmImage;

    ProCamera2DShake shaker;


    [Header("블록 소환 모드 UI")]
    public GameObject SummoningModeUIRoot;
    public UI_GageBar OrbOfDestructionGageBar;

    #region Enemy Head Up Display
    [Header("적 UI")]
    public CharacterPortraitStatusBar EnemyStatusBar;
    public GameObject BossApearPanel;
    #endregion

    #region 좌측 상단 게임 진행상황 UI
    [Header("게임 상태 UI(좌측상단)")]
    public TextMeshProUGUI WaveCountText;
    public TextMeshProUGUI TurnCountText;
    #endregion

    #region 오른쪽 상단 캐릭터 대사 Panel
    [Header("Attack Ready UI")]
    public Image PlayerCharacterImage;
    public TextMeshProUGUI PlayerCharacterTextBallonText;
    #endregion

    #region 몬스터 드랍 아이템 획득 Panel
    [Header("Looted Item Info")]
    public GameObject LootedItemInfoPanel;
    public UI_ItemInfoItem lootedItemInfo;
    public TextMeshProUGUI LootedItemPanelText;
    #endregion

    #region Damage ScreenText
    [Header("Damage Text UI")]
    public GameObject AttackPowerUI;
    public TextMeshProUGUI DamageText;
    #endregion

    #region Combo Count UI 
    //combo counting
    int currentComboCount;
    [Header("Combo Text")]
    public Text Text_ComboCount;
    #endregion

    #region Puzzle UI 

    [Header("Puzzle UI")]
    public Image puzzleScreen;
    public float PuzzleScreenFadeTime = 0.2f;
    public GameObject PuzzleProgressPanelRoot;
    public Image PuzzleProgressIconImage;
    public Sprite BattleIcon;
    public Sprite WaitIcon;
    public TextMeshProUGUI StageClearText;
    public PuzzleSkillPreparePanel puzzleSkillPreparePanel;


    [Header("Skill Effect Panel")]
    public Image SkillEffectPanel;
    public TextMeshProUGUI SkillEffectName;
    public Image ScreenCurtain;

    [Header("웨이브 텍스트 표시")]
    public Image BattleWaveNumberBG;
    public TextMeshProUGUI BattleWaveNumberText;

    [Header("Tutorials")]
    public Button ShowTutorialButton;
    #endregion

    /// <summary>
    /// Starts the overlay panels hidden, so each one appears only when its own Show or Set method
    /// switches it on.
    /// </summary>
    void Awake()
    {
        SpecialSkillBG.SetActive(false);
        SkillEffectPanel.gameObject.SetActive(false);
        BossApearPanel.SetActive(false);
        BattleWaveNumberBG.gameObject.SetActive(false);
        PlayerCharacterImage.gameObject.SetActive(false);
        AttackPowerUI.SetActive(false);
        PuzzleFullImage.gameObject.SetActive(false);
        LootedItemInfoPanel.SetActive(false);
        StageClearText.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        // Zero-duration fades make the curtain and combo text transparent at once, so later
        // fade-ins start from alpha 0.
        ScreenCurtain.DOFade(0.0f, 0f);
        Text_ComboCount.DOFade(0.0f, 0f);
        WaveCountText.text = string.Empty;

        shaker = Camera.main.GetComponent<ProCamera2DShake>();
        puzzleSkillPreparePanel.gameObject.SetActive(true);
        // Subscribes to turn-end events, then calls the handler once so the counter shows the
        // starting turn before any turn has ended.
        Singleton<PlayManager>.Instance.OnTurnEndAction += UpdateTurnCounter;
        UpdateTurnCounter();

        // The button shows only while the active skill is active and current SP c has reached max
        // m: c=80, m=100 hides it, and c=100 shows it. While the skill is inactive, the listener
        // leaves the button as it is.
        Singleton<BattleManager>.Instance.player.ability.AddPointListener(CharacterAbility.CharacterPointType.SP, (c, m) =>
        {
            if (Singleton<BattleManager>.Instance.player.skillController.ActiveSkill.IsActive)
            {
                SpecialMoveButton.gameObject.SetActive(c >= m);
            }
        });

        // Applies the same SP rule right away and hides the button when the active skill is
        // inactive.
        if (Singleton<BattleManager>.Instance.player.skillController.ActiveSkill.IsActive)
        {
            SpecialMoveButton.gameObject.SetActive(Singleton<BattleManager>.Instance.player.ability.currentSP >= Singleton<BattleManager>.Instance.player.ability.maxSP);
        } else
        {
            SpecialMoveButton.gameObject.SetActive(false);
        }

        DamageEffectScreen.gameObject.SetActive(false);
    }

    void UpdateTurnCounter()
    {
        TurnCountText.text = Singleton<PlayManager>.Instance.turnCount.ToString();
        // Turns the low-HP alarm off once the game has reached END.
        if(Singleton<PlayManager>.Instance.currentState == GameState.END)
        {
            LowHPAlarmImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Types the dialog over 0.5s while the portrait fades in over 0.2s and slides in from 100
    /// units left of its current X. One second after the slide ends, it fades out over 0.3s and
    /// deactivates, about 1.8s in all.
    /// </summary>
    public void StartCharacterAttackReadyEvent(string dialog_text)
    {
        PlayerCharacterTextBallonText.text = string.Empty;
        PlayerCharacterTextBallonText.DOText(dialog_text, 0.5f);

        // Alpha is zeroed before activation so the portrait cannot appear opaque for a frame
        // before its fade-in starts.
        PlayerCharacterImage.color = new Color(1, 1, 1, 0);
        PlayerCharacterImage.gameObject.SetActive(true);
        PlayerCharacterImage.DOFade(1f, 0.2f);
        PlayerCharacterImage.transform.DOLocalMoveX(-100, 0.5f).From(true).OnComplete(() =>
        {
            PlayerCharacterImage.DOFade(0f, 0.3f).SetDelay(1.0f).OnComplete(() =>
            {
                PlayerCharacterImage.gameObject.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Only BATTLE and WAIT change the sprite; every other state keeps the icon already shown.
    /// </summary>
    public void SetPuzzleProgressIcon(GameState state)
    {
        switch(state)
        {
            case GameState.TURN_START:
                break;
            case GameState.PUZZLE:
                break;
            case GameState.BATTLE:
                PuzzleProgressIconImage.sprite = BattleIcon;
                break;
            case GameState.TURN_END:
                break;
            case GameState.PAUSED:
                break;
            case GameState.END:
                break;
            case GameState.RESULT:
                break;
            case GameState.WAIT:
                PuzzleProgressIconImage.sprite = WaitIcon;
                break;
        }
    }

    /// <summary>
    /// Does nothing if the panel is already in the requested state. When showing, it activates the
    /// panel and grows it from 0 to full height, using From when the scale is already 1. When
    /// hiding, it shrinks the panel to 0 over 0.5s and deactivates it at the end.
    /// </summary>
    public void SetPuzzleProgressPanel(bool _visible)
    {
        Debug.Log("Set Puzzle ProgressPanel : " + _visible);
        if(PuzzleProgressPanelRoot.activeSelf != _visible)
        {
            if(!PuzzleProgressPanelRoot.activeSelf)
            {
                PuzzleProgressPanelRoot.SetActive(true);
                // Jumps any running tween on the panel to its end before reading its scale, so the
                // branch below sees a settled value.
                PuzzleProgressPanelRoot.transform.DOComplete();
                if(PuzzleProgressPanelRoot.transform.localScale.y == 1f)
                {
                    PuzzleProgressPanelRoot.transform.DOScaleY(0f, 0.5f).From();
                }
                else
                {
                    PuzzleProgressPanelRoot.transform.DOScaleY(1f, 0.5f);
                }
            }
            else
            {
                PuzzleProgressPanelRoot.transform.DOComplete();
                PuzzleProgressPanelRoot.transform.DOScaleY(0f, 0.5f).OnComplete(()=>
                {
                    PuzzleProgressPanelRoot.SetActive(false);
                });
            }
        }
    }

    /// <summary>
    /// Dims the puzzle screen and forces the progress panel open at full height whatever its state.
    /// It then swaps the state icon for the stage-clear text.
    /// </summary>
    public void SetStageClearText()
    {
        Debug.Log("stage clear text");
        this.PuzzleScreenFade(true);
        PuzzleProgressPanelRoot.SetActive(true);
        PuzzleProgressPanelRoot.transform.DOScaleY(1f, 0.1f);
        PuzzleProgressIconImage.gameObject.SetActive(false);
        StageClearText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Takes a pooled "RaisingText", parents it under UIRoot at local zero, and sets it up and
    /// plays it. The Play callback returns the object to the pool when it finishes.
    /// </summary>
    public void ShowRaisingText(string content, Vector3 startPos, Vector3 normal, Color _color, float speed = 1f, float time = 1f, bool useFade = true, int fontsize = 20)
    {
        RaisingText raisingText = ObjectPool.current.GetObject("RaisingText").GetComponent<RaisingText>();
        raisingText.transform.SetParent(UIRoot);
        raisingText.transform.localPosition = Vector3.zero;
        raisingText.gameObject.SetActive(true);
        raisingText.Setup(content, startPos, normal, _color, speed, time, useFade, fontsize);
        raisingText.Play((obj) =>
        {
            ObjectPool.current.PoolObject(obj);
        });
    }


    /// <summary>
    /// Ignores calls while the 0.05s flash is still showing, so rapid hits do not start overlapping
    /// coroutines.
    /// </summary>
    public void ShowDamageEffectScreen()
    {
        if(!DamageEffectScreen.gameObject.activeSelf)
        {
            StartCoroutine(ieDamageEffect());
        }
    }

    IEnumerator ieDamageEffect()
    {
        DamageEffectScreen.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        DamageEffectScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancels any pending Praise so only the latest combo is praised, and finishes running tweens
    /// so the punch starts from base scale. comboCount indexes ComboTextColors directly, so it must
    /// be a valid index. The text fades out over 1s after a 2s delay, but Praise replaces it at
    /// 1.75s: a 3-combo shows "3COMBO!" and then "GREAT!".
    /// </summary>
    public void ShowComboCount(int comboCount)
    {
        CancelInvoke("Praise");
        Text_ComboCount.DOComplete();
        Text_ComboCount.transform.DOComplete();
        Text_ComboCount.gameObject.SetActive(true);
        Text_ComboCount.color = Singleton<Effects>.Instance.ComboTextColors[comboCount];
        // Keeps the palette colour but forces full alpha, since the text may still be faded from a
        // previous combo.
        Text_ComboCount.color = new Color(Text_ComboCount.color.r, Text_ComboCount.color.g, Text_ComboCount.color.b, 1f);
        Text_ComboCount.text = comboCount + "COMBO!";

        Text_ComboCount.DOFade(0f, 1f).SetDelay(2f);
        Text_ComboCount.transform.DOPunchScale(1.1f * Vector3.one, 0.2f, 2);
        currentComboCount = comboCount;
        Invoke("Praise", 1.75f);
    }

    /// <summary>
    /// Shows or hides the summoning-mode UI and, when it is enabled, resets the gauge to 0 of max.
    /// </summary>
    public void SetOrbOfDestruction(bool use, int max)
    {
        this.SummoningModeUIRoot.gameObject.SetActive(use);
        if(use)
        {
            this.OrbOfDestructionGageBar.SetData(0, max);
        }
    }

    /// <summary>
    /// The bonus rate is looked up at index currentComboCount - 1. Counts 2 to 7 get a word, and
    /// higher counts get only the bonus line. With 4 the text reads "AWESOME!" over "&lt;rate&gt;%
    /// Bonus Damage". A count of 1 or less shows nothing and only resets the count.
    /// </summary>
    void Praise()
    {
        string praiseText = string.Empty;
        int bonusRate = Singleton<BattleManager>.Instance.GetComboBonusDamageRate(currentComboCount - 1);

        switch (currentComboCount)
        {
            case 2:
                praiseText = "GOOD!";
                break;
            case 3:
                praiseText = "GREAT!";
                break;
            case 4:
                praiseText = "AWESOME!";
                break;
            case 5:
                praiseText = "FANTASTIC!";
                break;
            case 6:
                praiseText = "WOW!";
                break;
            case 7:
                praiseText = "UNBELIEVABLE!";
                break;
        }
        praiseText = praiseText + "\n<size=5>" + bonusRate.ToString() + "% Bonus Damage</size>";

        if (currentComboCount > 1)
        {
            Text_ComboCount.DOComplete();
            Text_ComboCount.transform.DOComplete();
            Text_ComboCount.gameObject.SetActive(true);
            Text_ComboCount.DOFade(0f, 0f);
            Text_ComboCount.DOFade(1f, 0.2f);
            // Dividing by 0.3f scales every channel, alpha included, by about 3.33, which gives a
            // brighter tint than the plain combo colour.
            Text_ComboCount.color = Singleton<Effects>.Instance.ComboTextColors[currentComboCount] / 0.3f;
            Text_ComboCount.text = praiseText;
            Text_ComboCount.DOFade(0f, 1f).SetDelay(2f);
            Text_ComboCount.transform.DOScale(1f, 0.3f).OnComplete(
                ()=>
                {
                    Text_ComboCount.transform.DOShakeScale(0.3f, 1f, 20, 90f, true);
                });
        }

        // Cleared after each praise; ShowComboCount sets it again before it schedules the next
        // Praise.
        currentComboCount = 0;
    }

    /// <summary>
    /// Fades the dim overlay to 0.5 alpha for true and to 0 for false, over PuzzleScreenFadeTime
    /// (0.2s by default).
    /// </summary>
    public void PuzzleScreenFade(bool IsfadeIn)
    {
        float target = 0;
        if(IsfadeIn)
        {
            target = 0.5f;
        }

        puzzleScreen.DOFade(target, PuzzleScreenFadeTime);
    }

    /// <summary>
    /// Cancels any pending HideSkillEffectPanel so a repeated skill is not hidden early. The panel
    /// and name restart from alpha 0 and fade in after 0.2s while the curtain darkens to 0.75.
    /// Nothing here hides the panel; HideSkillEffectPanel must be called for that.
    /// </summary>
    public void ShowSkillEffectPanel(string skillName)
    {
        CancelInvoke("HideSkillEffectPanel");
        // Settles any running fades, including a hide still in progress, before the objects are
        // reactivated and new fades begin.
        ScreenCurtain.DOComplete();
        SkillEffectPanel.DOComplete();
        SkillEffectName.DOComplete();

        ScreenCurtain.gameObject.SetActive(true);
        SkillEffectPanel.gameObject.SetActive(true);
        SkillEffectPanel.color = new Color(SkillEffectPanel.color.r, SkillEffectPanel.color.g, SkillEffectPanel.color.b, 0);
        SkillEffectPanel.DOFade(1f, 0.5f).SetDelay(0.2f);
        ScreenCurtain.DOFade(0.75f, 0.5f);

        SkillEffectName.color = new Color(SkillEffectName.color.r, SkillEffectName.color.g, SkillEffectName.color.b, 0);
        SkillEffectName.text = skillName;

        SkillEffectName.DOFade(1f, 0.5f).SetDelay(0.2f);
    }

    /// <summary>
    /// Fades the name out over 0.3s and the panel and curtain over 0.5s, then deactivates the panel
    /// and curtain when their fades end.
    /// </summary>
    public void HideSkillEffectPanel()
    {
        SkillEffectName.DOFade(0f, 0.3f);
        SkillEffectPanel.DOFade(0f, 0.5f).OnComplete(() =>
        {
            SkillEffectPanel.gameObject.SetActive(false);
        });
        ScreenCurtain.DOFade(0f, 0.5f).OnComplete(() =>
        {
            ScreenCurtain.gameObject.SetActive(false);
        });
    }

    public void EnemyStatusBarVisible(bool _visible)
    {
        EnemyStatusBar.gameObject.SetActive(_visible);
    }

    HXCharacterController currentTargetEnemy;

    /// <summary>
    /// Moves the HP listener from the old target to the new one, fills the bar with current HP at
    /// once, and loads the portrait from the enemy's character id. Background 1 marks a boss and 0
    /// any other enemy. Passing null only detaches the old listener. Setting the same enemy again
    /// removes and re-adds the listener, so it is never registered twice.
    /// </summary>
    public void SetEnemyStatus(HXCharacterController enemy)
    {
        if(currentTargetEnemy != null)
        {
            currentTargetEnemy.ability.RemovePointListener(CharacterAbility.CharacterPointType.HP, EnemyStatusBar.hpGage.SetData);
        }

        if (enemy != null)
        {
            enemy.ability.AddPointListener(CharacterAbility.CharacterPointType.HP, EnemyStatusBar.hpGage.SetData);
            EnemyStatusBar.hpGage.SetData(enemy.ability.CurrentHP, enemy.ability.maxHP);

            Sprite sprite = Singleton<SpriteData>.Instance.GetData(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(enemy.GetComponent<HXCharacterBehaviour>().CharacterId).portraitImageName);

            EnemyStatusBar.SetSprite(sprite);

            EnemyStatusBar.NameText.text = enemy.ability.GetCharacterName();
            if(enemy.ability.isBoss)
            {
                EnemyStatusBar.SelectBG(1);
            }
            else
            {
                EnemyStatusBar.SelectBG(0);
            }
        }
        else if(currentTargetEnemy != null)
        {
            currentTargetEnemy.ability.RemovePointListener(CharacterAbility.CharacterPointType.HP, EnemyStatusBar.hpGage.SetData);
        }
        // Stored so the next call can detach this enemy's listener.
        currentTargetEnemy = enemy;
    }

    public void ShowBossAppear(Action OnEndCallback = null)
    {
        StartCoroutine(ieShowBossBattle(OnEndCallback));
    }

    /// <summary>
    /// Shows the boss panel for 2s, then runs the callback if one was given.
    /// </summary>
    public IEnumerator ieShowBossBattle(Action OnEndCallback)
    {
        BossApearPanel.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        BossApearPanel.gameObject.SetActive(false);
        if(OnEndCallback != null)
        {
            OnEndCallback.Invoke();
        }
    }

    void Update()
    {
        // With no UI open, Escape opens the pause panel; otherwise it acts as a back press on the
        // top UI.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(Singleton<UIController>.Instance.GetActiveUICount() == 0)
            {
                Singleton<UIController>.Instance.AddUI("pause_panel");
            }
            else
            {
                Singleton<UIController>.Instance.BackButtonPressed();
            }
        }
    }

    /// <summary>
    /// After a 0.5s delay, slides the block stage down by its height plus 100 and the top UI up by
    /// its height, both over 1s. The moves are relative, so a 800-high stage moves -900, and each
    /// further call moves both again.
    /// </summary>
    public void HidePuzzleUI()
    {
        this.BlockStageRoot.DOLocalMoveY(-(this.BlockStageRoot.GetComponent<RectTransform>().rect.height + 100), 1f).SetRelative(true).SetDelay(0.5f);
        this.TopUIRoot.DOLocalMoveY(this.TopUIRoot.GetComponent<RectTransform>().rect.height, 1f).SetRelative(true).SetDelay(0.5f);
    }

    public void HideTopUI()
    {
        this.TopUIRoot.gameObject.SetActive(false);
    }

    public void ShowTopUI()
    {
        this.TopUIRoot.gameObject.SetActive(true);
    }

    public void VictoryPerformance()
    {
        // Squashes the tiles to 1% height over 0.3s, then collapses their width to 0 over 0.2s.
        TileParent.DOScaleY(0.01f, 0.3f).OnComplete(
            ()=>
            {
                TileParent.DOScaleX(0f, 0.2f);
            });
    }

    /// <summary>
    /// waveNumber is zero-based and shown plus one, so 0 reads "BATTLE 1". The callback is called
    /// without a null check, so callers pass a non-null action; it runs when the banner finishes
    /// closing.
    /// </summary>
    public void ShowBattleNumber(int waveNumber, Action OnCompleteCallback)
    {
        StartCoroutine(ieShowBattleNumber(waveNumber, OnCompleteCallback));
    }

    IEnumerator ieShowBattleNumber(int waveNumber, Action OnCompleteCallback)
    {
        BattleWaveNumberText.text = string.Empty;
        // Resets the text position because each earlier run slid the text 1000 units left.
        BattleWaveNumberBG.transform.localScale = new Vector3(1, 0, 1);
        BattleWaveNumberText.transform.localPosition = Vector3.zero;
        BattleWaveNumberBG.gameObject.SetActive(true);
        // Waits one frame after activation before the background opens over 0.1s.
        yield return null;
        BattleWaveNumberBG.transform.DOScaleY(1, 0.1f);
        yield return new WaitForSeconds(0.08f);
        // The text types in over 0.25s starting 0.08s after opening and slides out 0.6s later, at
        // about 0.93s. The background starts closing at about 0.83s and finishes about 0.25s after
        // that.
        BattleWaveNumberText.DOText("BATTLE " + (waveNumber + 1), 0.25f).OnComplete(() =>
        {
            BattleWaveNumberText.transform.DOLocalMoveX(-1000, 0.1f).SetDelay(0.6f).SetRelative();
        });

        yield return new WaitForSeconds(0.75f);

        BattleWaveNumberBG.transform.DOScaleY(0, 0.25f).OnComplete(
            () =>
            {
                OnCompleteCallback();
            }
        );
    }


    public void ShowTotalAttackDamage(int damage)
    {
        AttackPowerUI.SetActive(true);
        // "N0" adds the current culture's group separators and no decimals, so 12345 becomes
        // "12,345" in an English culture.
        DamageText.text = damage.ToString("N0");
        // Finishes the previous punch at once so the new punch starts from base scale.
        DamageText.transform.DOComplete(false);
        DamageText.DOFade(0, 0);
        DamageText.DOFade(1, 0.2f);
        // Fades in over 0.2s and punches for 0.2s, then waits 1.5s, fades out over 0.2s and hides
        // the panel.
        DamageText.transform.DOPunchScale(Vector3.one * 1f, 0.2f, 10).OnComplete(() =>
        {
            DamageText.DOFade(0, 0.2f).SetDelay(1.5f).OnComplete(() =>
            {
                AttackPowerUI.SetActive(false);
            });

        });
    }

    /// <summary>
    /// Each new loot cancels the pending close, which restarts the 3s timer. The panel slides in by
    /// its own width only when it was hidden. The item data and localized message, with item_name
    /// filled in, are updated every time.
    /// </summary>
    public void ShowLootedItem(string item_id, string item_name)
    {
        CancelInvoke("CloseLootedItemPanel");
        // Jumps any running slide to its end before checking whether the panel is shown.
        LootedItemInfoPanel.transform.DOComplete();
        if (!LootedItemInfoPanel.activeSelf)
        {
            LootedItemInfoPanel.SetActive(true);
            LootedItemInfoPanel.transform.DOLocalMoveX(LootedItemInfoPanel.GetComponent<RectTransform>().rect.width, 0.3f).SetRelative();
        }
        lootedItemInfo.SetItemData(item_id, 1, string.Empty, true);
        LootedItemPanelText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText("UI_TEXT_DROP_ITEM_LOOTED", item_name);
        Invoke("CloseLootedItemPanel", 3f);
    }

    public void CloseLootedItemPanel()
    {
        // Slides back by the same width the opening slide used, so the relative moves cancel out,
        // and deactivates the panel at the end.
        LootedItemInfoPanel.transform.DOLocalMoveX(-LootedItemInfoPanel.GetComponent<RectTransform>().rect.width, 0.3f).SetRelative().OnComplete(() =>
        {
            LootedItemInfoPanel.SetActive(false);
        });
    }
}
