/*
 * Runs one character's turn, action and damage handling by tying its ability, controller, AI,
 * skill controller, effects and status bar together. A turn goes through TurnStart, IsWillAction,
 * ActionStart and TurnEnd. ActionStart runs a coroutine that either uses a skill or performs a
 * normal attack, then calls ActionEnd, which fires the stored OnActionEnd. The ActionExecuted flag
 * links that attack to TurnEnd's AP gain. Awake points ability.OnDamage at OnDamage, which plays
 * hit effects and, at zero HP, handles death, drops and rewards.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.Events;

public class HXCharacterBehaviour : MonoBehaviour
{
    public string CharacterId;
    /// <summary>
    /// AP 기반의 캐릭터 능력치를 담당합니다.
    /// </summary>
    public CharacterAbility ability;

    /// <summary>
    /// 캐릭터의 컨트롤 담당
    /// </summary>
    public HXCharacterController controller;
    /// <summary>
    /// 액션 시 AI 적용
    /// </summary>
    public HXCharacterAI characterAI;

    public CharacterEffectController effectController;

    /// <summary>
    /// Stored by ActionStart and invoked by ActionEnd when the action coroutine finishes.
    /// </summary>
    public System.Action OnActionEnd;

    /// <summary>
    /// IsTaskRunning holds the attack coroutine until OnTaskEnd clears it. IsActing blocks
    /// overlapping ActionStart calls. ActionExecuted marks a completed normal attack so that
    /// TurnEnd skips its AP gain once.
    /// </summary>
    protected bool IsTaskRunning;
    protected bool IsActing;
    protected bool ActionExecuted;

    public HXBaseCharacterSkillController skillController;
    /// <summary>
    /// 상태바 인스턴스
    /// </summary>
    public CharacterStatusBar statusBar;

    /// <summary>
    /// 상태바 오프셋
    /// </summary>
    public Vector3 StatusBarOffset = new Vector3(0, 0.4f, 0);

    MeshRenderer meshRenderer;

    /// <summary>
    /// 캐릭터가 클릭 되었을 때 상위 객체로 Action 전송.
    /// </summary>
    public System.Action<HXCharacterBehaviour> OnCharacterClick;

    /// <summary>
    /// CanSelect controls whether CharacterClick forwards clicks; CanDropItem controls item drops
    /// on death.
    /// </summary>
    public bool CanSelect = true;
    public bool CanDropItem = true;

    //소환 포인트 오브젝트 (1~3)
    public GameObject summoningPoints;

    //몹 소환 지점 오브젝트(1~3)
    public GameObject enemyPositions;


    /// <summary>
    /// Expects CharacterAbility, HXCharacterController, HXCharacterAI and the skill controller on
    /// the same GameObject, and adds CharacterEffectController if it is missing. After the
    /// assignment at the end, invoking ability.OnDamage runs OnDamage below.
    /// </summary>
    private void Awake()
    {
        this.ability = GetComponent<CharacterAbility>();
        this.controller = GetComponent<HXCharacterController>();

        this.meshRenderer = GetComponent<MeshRenderer>();
        this.skillController = GetComponent<HXBaseCharacterSkillController>();
        this.characterAI = GetComponent<HXCharacterAI>();
        

        effectController = this.transform.GetOrAddComponent<CharacterEffectController>();

        this.ability.OnDamage = OnDamage; 
    }

    public void CharacterClick()
    {
        if (OnCharacterClick != null && CanSelect)
        {
            OnCharacterClick(this);
        }
    }

    /// <summary>
    /// 몬스터 능력치 초기화
    /// 생성 시 필수적으로 초기화 해줄 것(CSV 기반)
    /// </summary>
    public void InitCharacter(bool isBoss, bool clearBuffs = true, BossFeature feature = BossFeature.NONE)
    {
        // The state is reset before abilities are recalculated. Player characters get skills for
        // their level and stay SP-locked below level 6, so level 5 is locked and level 6 is not.
        // Monsters instead show the effect stored in their BlockMonsterData entry. Passing
        // clearBuffs false keeps current buffs.
        this.controller.InitState();
        ability.CalculateStatus(isBoss, feature); //능력치 값 초기화(디버프 클리어)

        if (controller.IsPlayerCharacter)
        {
            Debug.Log("캐릭터 레벨 : " + ability.status.Level);
            (this.skillController as HXPlayerCharacterSkill).SetupSkill(ability.status.Level);
            ability.SetSPLockState(ability.status.Level < 6);
        }
        else
        {
            if(effectController != null)
            {
                effectController.ActivateEffect(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(ability.status.UnitID.ToString()).effect);
            }
        }

        controller.InitSkeltonAni();

        if (clearBuffs)
        {
            skillController.ClearAllBuff();
        }
    }

    /// <summary>
    /// 캐릭터 머리 위치에 생성됨
    /// </summary>
    /// <param name="bar"></param>
    public void SetStatusBar(CharacterStatusBar bar, CharacterStatusBar.StatusBarViewType barViewType)
    {
        // Pins the bar above the character at StatusBarOffset and feeds HP changes into it.
        // Non-player characters whose bar has apNumber also feed it AP. RemoveStatusBar detaches
        // the same delegates, so the two methods must stay in step.
        bar.transform.localScale = Vector3.one;
        if (bar.pin != null)
        {
            bar.pin.SetPin(this.gameObject, StatusBarOffset);
        }

        this.statusBar = bar;
        this.skillController.statusBar = bar;

        ability.AddPointListener(CharacterAbility.CharacterPointType.HP, bar.hpGage.SetData);
        bar.SetSortOrder(controller.meshRenderer.sortingOrder);
        bar.SetAP(ability.maxAP);        
        bar.ViewType = barViewType;

        

        if (controller.IsPlayerCharacter)
        {
            bar.UpdateUI();
        } else
        {
            if(bar.apNumber != null)
            {
                ability.AddPointListener(CharacterAbility.CharacterPointType.AP, bar.apNumber.SetData);
            }
            bar.UpdateUI();
        }

    }

    private void OnWillRenderObject()
    {
        // Unity calls this for each camera that renders the visible object, which keeps the bar's
        // sorting order matched to the renderer's.
        if(statusBar != null)
        {
            statusBar.SetSortOrder(controller.meshRenderer.sortingOrder);
        }
    }

    /// <summary>
    /// 상태바를 삭제합니다.
    /// </summary>
    public void RemoveStatusBar()
    {
        // Detaches the listeners and pin, then hands the bar back to ObjectPool. OnDamage calls
        // this on death.
        if (this.statusBar != null)
        {
            ability.RemovePointListener(CharacterAbility.CharacterPointType.HP, this.statusBar.hpGage.SetData);

            if (this.statusBar.apNumber != null)
            {
                ability.RemovePointListener(CharacterAbility.CharacterPointType.AP, this.statusBar.apNumber.SetData);
            }

            if (this.statusBar.pin != null)
            {
                this.statusBar.pin.RemovePin();
            }

            this.statusBar.gameObject.SetActive(false);
            ObjectPool.current.PoolObject(statusBar.gameObject);
        }
    }

    /// <summary>
    /// 턴 시작 시 호출되는 함수
    /// </summary>
    /// <param name="endcallback">호출 완료 시 실행</param>
    public virtual void TurnStart(Action endcallback)
    {
        // Dead characters skip the idle reset, but the callback still runs so the turn sequence
        // continues.
        if(controller.CurrentState != CharacterState.DEAD)
        {
            this.controller.Idle(afterAttack: false);
        }
        endcallback();
    }

    /// <summary>
    /// AP게이지가 움직이기 전 다음 턴이 이 캐릭터의 턴인지를 계산해서
    /// 미리 보여줄 수 있게 도와줍니다.
    /// </summary>
    /// <returns></returns>
    public bool IsWillAction()
    {
        // A dead character returns false. Otherwise a true answer from the AI wins. Failing that,
        // a player character asks AttackBlockManager and returns to idle, and a monster asks
        // ability.IsAttackReady.
        bool actReady = false;
        if (this.controller.CurrentState == CharacterState.DEAD) return actReady;
        if (characterAI.IsWillAction())
        {
            actReady = true;
        }
        else if (this.controller.IsPlayerCharacter)
        {
            actReady = AttackBlockManager.Instance.CanPlayerAttack();
            this.controller.Idle(false);
        }
        else
        {
            actReady = ability.IsAttackReady();
        }

        return actReady;
    }

    /// <summary>
    /// 캐릭터 공격 처리.
    /// </summary>
    /// <param name="onActionEnd">완료 시 호출</param>
    /// <param name="force">강제로 실행</param>
    public void ActionStart(System.Action onActionEnd, bool force = false)
    {
        // While an action is running the call is ignored, and its onActionEnd is never invoked.
        if (IsActing) return;
        this.OnActionEnd = onActionEnd;
        StartCoroutine(ieActionProgressing(force));
    }

    bool CheckSkillProgressing()
    {
        return characterAI.CheckSkillActive();
    }

    void OnTaskEnd()
    {
        IsTaskRunning = false;
    }

    //서버와 컨트롤 하기 위해 AttackParameter에 설정되어 있지 않는 곳에는 반드시 이 메소드를 통해 계산을 이용할 것
    float GetAttackPoint()
    {
        // ResetStatus runs before the additions below, so each call starts from it. A
        // Player-tagged player character gains weapon upgrade level times 0.01 as an attack
        // multiplier (level 10 adds 0.1), and buffs are applied last.
        float output = 0;

        ability.ResetStatus();

        if (gameObject.CompareTag("Player") && controller.IsPlayerCharacter)
        {
            ability.status.AddMultiplyAttackPoint(GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetCharacterUpgradeData(CharacterId).Weapon.level * 0.01f);
        }

        if(skillController != null)
        {
            skillController.ApplyBuff(ref ability);
        }
        output = ability.status.GetCalculatedAttackPoint();
        return output;
    }



    IEnumerator ieActionProgressing(bool force)
    {
        this.IsActing = true;

        bool normalAttack = true;
        // A skill is used only when the AI allows it and the randomly chosen skill is usable;
        // otherwise the coroutine makes a normal attack.
        if (CheckSkillProgressing())
        {
            int skillID = skillController.GetRandomSkillID();

            if (skillController.CheckSkillUsable(skillID))
            {
                normalAttack = false;
            }
            else
            {
                normalAttack = true;
            }
        }
        else
        {
            normalAttack = true;
        }
        
        if(normalAttack)
        {
            // A monster that is neither ready nor forced does nothing here and goes straight to
            // ActionEnd without setting ActionExecuted, so TurnEnd still grants it AP.
            if(!force && !ability.IsAttackReady() && !controller.IsPlayerCharacter)
            {
            }
            else
            {
                this.IsTaskRunning = true;

                AttackParameter param = new AttackParameter();
                // 공격 파라미터 기본 설정
                {
                    param.MoveTarget = characterAI.GetTarget();
                    param.Damage = GetAttackPoint();
                    param.OnHitCallback = () => GameUIManager.Instance.ShowDamageEffectScreen();
                    param.StateEndCallback = OnTaskEnd;
                    param.MainTarget = characterAI.GetTarget();

                    // Splash attacks hit every target the AI returns; other attacks hit only its
                    // main target.
                    if (ability.IsSplashAttack)
                    {
                        param.HitTargets = characterAI.GetAllTarget();
                    }
                    else
                    {
                        param.HitTargets = new HXCharacterController[] { characterAI.GetTarget() };
                    }
                }
                // With no target, no attack is made, AP is not reset and ActionExecuted stays
                // false.
                if (param.MoveTarget != null)
                {
                    controller.Attack(param);
                    // Waits until OnTaskEnd, passed as StateEndCallback, clears IsTaskRunning;
                    // only then is the attack counted and AP reset.
                    while (IsTaskRunning)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    ActionExecuted = true;
                    ability.InitAP();
                }
            }
        }
        else
        {
            bool isSkillUsing = true;
            // The skill path ends when the skill controller calls back. It never sets
            // ActionExecuted, so TurnEnd still adds AP after a skill.
            skillController.UseSkill(controller, () => { isSkillUsing = false; });
            
            while(isSkillUsing)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        ActionEnd();
    }

    public void ActionEnd()
    {
        this.IsActing = false;
        if (this.OnActionEnd != null)
        {
            this.OnActionEnd();
        }
    }

    /// <summary>
    /// 턴 종료 시 호출되는 함수
    /// </summary>
    /// <param name="endcallback"></param>
    public void TurnEnd(Action endcallback)
    {
        // Living characters always generate SP. AP rises by 1 only on turns without a completed
        // normal attack, so three idle turns add 3 AP. Clearing the flag lets the next turn count
        // afresh.
        if (controller.CurrentState != CharacterState.DEAD)
        {
            ability.GenerateSP();
            if (!ActionExecuted)
            {
                ability.IncreaseAP(1);
            }
            else
            {
                ActionExecuted = false;
            }

        }
        endcallback();
    }

    /// <summary>
    /// 데미지를 받을 때 실행되는 에니메이션
    /// </summary>
    public void OnDamage(float damage, HXCharacterController attacker)
    {
        // Because of this guard, hits on an already dead character neither replay effects nor
        // repeat the death rewards.
        if (controller.CurrentState == CharacterState.DEAD) return;

        this.effectController.HurtFlash();

        // The pooled hit particle is parented to the character and placed at the centre of its
        // mesh bounds.
        ParticleSystem eff = ObjectPool.current.GetObject("damageEffect").GetComponent<ParticleSystem>();
        eff.transform.SetParent(transform);
        eff.transform.position = this.meshRenderer.bounds.center;
        eff.gameObject.SetActive(true);
        eff.Play();

        if (ability.CurrentHP <= 0)
        {

            this.RemoveStatusBar();
            skillController.ClearAllBuff();
            controller.DeadAnimation();
            // Items drop only when CanDropItem is set, the object is not tagged Player and a
            // PlayDataController exists.
            if (CanDropItem && !gameObject.CompareTag("Player") && PlayDataController.Instance != null)
            {
                BaseItemData itemData = PlayDataController.Instance.ItemDropCheck(this.ability.status.UnitID.ToString(), transform.position);
                if (itemData != null)
                {
                    PlayManager.Instance.DropItem(itemData, transform.position);
                }
            }

            // Every non-Player death creates gold scaled by level, and bosses also create soul
            // crystals; both effects spawn 0.15 units below the character.
            if (!this.gameObject.CompareTag("Player"))
            {
                //gold pop
                ParticleSystem coinPop = Effects.Instance.GetEffect(EffectType.COIN_POP);
                coinPop.transform.position = this.transform.position - (Vector3.up * 0.15f);
                coinPop.gameObject.SetActive(true);
                coinPop.Play();

                PlayDataController.Instance.CreateGold(this.ability.status.Level);

                if (ability.isBoss)
                {
                    ParticleSystem soulPop = Effects.Instance.GetEffect(EffectType.SOUL_CRYSTAL_POP);
                    soulPop.transform.position = this.transform.position - (Vector3.up * 0.15f);
                    soulPop.gameObject.SetActive(true);
                    soulPop.Play();

                    PlayDataController.Instance.CreateSoulCrystal(this.ability.status.Level);
                }
            }
        }
        else
        {
            if (controller.IsPlayerCharacter){
                // Re-evaluated on every surviving hit: with max HP 200 the alarm shows at 50 HP or
                // less and hides again if a later hit leaves more.
                GameUIManager.Instance.LowHPAlarmImage.gameObject.SetActive(ability.CurrentHP <= ability.maxHP * 0.25);
            }
           
            controller.DamageMotion();
        }
    }
}
