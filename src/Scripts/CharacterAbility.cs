/*
 * Holds one battle unit's live HP, AP and SP and reports each change through listener delegates.
 * CalculateStatus sets the starting values from the status struct and snapshots it into
 * initStatus, which ResetStatus and ApplyInitStatus copy back. Damage runs an optional evasion
 * check and the status defense formula before lowering HP, while AbsoluteDamage skips both; each
 * shakes the camera and shows a damage number. AP fills toward the status Speed to decide when the
 * unit may attack, and SP changes only after SetSPLockState(false).
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DamageNumbersPro;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterAbility : MonoBehaviour
{
    /// <summary>
    /// Working copy used in battle; its AbilityByLevel is a reference shared with initStatus
    /// whenever one struct is assigned to the other.
    /// </summary>
    public CharacterStatus status;
    /// <summary>
    /// Snapshot copied back into status; struct assignment copies plain fields such as the computed
    /// attack and defense points, but the AbilityByLevel behind GetCurrentStatus stays shared.
    /// </summary>
    private CharacterStatus initStatus;
    public Text Text_AttackTurnRemain;
    private float currentHP;
    public bool IsSplashAttack = false;

    public float maxHP;
    public int currentAP;
    /// <summary>
    /// Set to the status Speed in CalculateStatus; AP listeners receive maxAP minus currentAP.
    /// </summary>
    public int maxAP;

    public float currentSP = 0;
    /// <summary>
    /// Starts false, so the SP methods do nothing until SetSPLockState(false) is called.
    /// </summary>
    private bool SpGenActive = false;

    public bool isBoss = false;
    public BossFeature bossFeature;
    public Action<float, HXCharacterController> OnDamage;
    public Action<float, float> OnAPChange;
    public Action<float, float> OnHPChange;
    public Action<float, float> OnSPChange;

    /// <summary>
    /// Optional evasion roll; when it returns true, Damage ends without changing HP or notifying HP
    /// listeners.
    /// </summary>
    public IsEvasion OnEvasionCalc;

    public string BossSpecializedStatusName;

    public float MoveSpeed = 1f;
    public float maxSP = 100f;
    public float currentSPGeneration = 2;

    /// <summary>
    /// The setter clamps to 0..maxHP and then notifies HP listeners; the damage methods write
    /// currentHP directly and clamp it themselves.
    /// </summary>
    public float CurrentHP
    {
        get
        {
            return currentHP;
        }
        set
        {
            currentHP = value;
            if (currentHP > maxHP)
            {
                currentHP = maxHP;
            }

            if (currentHP < 0)
            {
                currentHP = 0;
            }

            if (OnHPChange != null)
            {
                OnHPChange(currentHP, maxHP);
            }
        }
    }

    private int powerUpLv;
    public int PowerUpLevel { get { return powerUpLv; }set { powerUpLv = value; Debug.Log("파워업 레벨 = " + powerUpLv); } }

    public enum CharacterPointType
    {
        AP,
        HP,
        SP
    }

    void Start()
    {
    }

    /// <summary>
    /// RANDOM is rolled locally into one of the values 1 to 3 (the int Range excludes 4), while
    /// bossFeature keeps the requested value. Boss stat changes go to the shared AbilityByLevel, so
    /// initStatus sees them too.
    /// </summary>
    public void CalculateStatus(bool _isBoss = false, BossFeature feature = BossFeature.NONE)
    {

        isBoss = _isBoss;
        
        bossFeature = feature;

        if (isBoss)
        {
            if (feature == BossFeature.RANDOM)
            {
                feature = (BossFeature)UnityEngine.Random.Range(1, 4);
            }

            switch (feature)
            {
                case BossFeature.STRONG:
                    BossSpecializedStatusName = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText("TEXT_BOSS_FEATURE_STRONG", status.NameText);
                    maxHP = status.GetCurrentStatus().HP * 3;
                    // A lower Speed means fewer AP are needed before IsAttackReady returns true.
                    status.SetSpeed(status.GetCurrentStatus().Speed - 1);
                    break;
                case BossFeature.POWERFULL:
                    BossSpecializedStatusName = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText("TEXT_BOSS_FEATURE_POWERFULL", status.NameText);
                    maxHP = status.GetCurrentStatus().HP * 1.5f;
                    // Only the base Atk changes here; the InitAttackPoint call after this switch
                    // carries it into the computed attack point, so that call must stay after it.
                    status.SetBaseAttackPoint(status.GetCurrentStatus().Atk * 2);
                    status.SetSpeed(status.GetCurrentStatus().Speed - 1);
                    break;
                case BossFeature.NIMBLE:
                    BossSpecializedStatusName = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText("TEXT_BOSS_FEATURE_NIMBLE", status.NameText);
                    maxHP = status.GetCurrentStatus().HP * 1.5f;
                    // Integer halving: Speed 5 becomes 2.
                    status.SetSpeed(status.GetCurrentStatus().Speed / 2);
                    break;
                default:
                    BossSpecializedStatusName = status.NameText;
                    maxHP = status.GetCurrentStatus().HP;
                    break;
            }
            currentHP = maxHP;
            // Truncates into the status HP: a base of 101 times 1.5 gives 151.5, stored as 151,
            // while maxHP and currentHP keep 151.5.
            status.SetHp((int)maxHP);
        }
        else
        {
            maxHP = status.GetCurrentStatus().HP;
            currentHP = maxHP;
            status.SetHp((int)maxHP);
        }

        maxSP = 100;
        currentSP = 0;
        currentSPGeneration = 5;

        maxAP = status.GetCurrentStatus().Speed;
        currentAP = 0;

        status.InitAttackPoint(); //공격력을 초기화하고 시작.

        initStatus = status; //스테이지 시작시 현재 능력치

    }

    public string GetCharacterName()
    {
        if(isBoss)
        {
            return BossSpecializedStatusName;
        }
        else
        {
            return status.NameText;
        }
    }

    /// <summary>
    /// Restores the snapshot's plain fields and recomputes the attack point from the base Atk;
    /// changes made to the shared AbilityByLevel are not undone.
    /// </summary>
    public void ResetStatus()
    {
        status = initStatus;
        status.InitAttackPoint(); //공격력을 초기화하고 시작.
    }

    /// <summary>
    /// Clones the level ability into the snapshot, computes its attack and defense points and
    /// copies it into status; grade 7 units get splash attack.
    /// </summary>
    public void InitStatus(CharacterStatus _status, int level, AbilityByLevel _ability)
    {
        Debug.Log("Init Status : Level = " + level);
        initStatus = _status;
        initStatus.Level = level;
        initStatus.SetAbilityByLevel(_ability);
        initStatus.InitAttackPoint();

        initStatus.InitDefendPoint();
        status = initStatus;

        if (_status.Grade == 7)
        {
            IsSplashAttack = true;
        }
    }

    /// <summary>
    /// The Add*ToInitStatus methods change the AbilityByLevel object that status also shares, but
    /// the computed attack and defense points follow only after ApplyInitStatus.
    /// </summary>
    public void AddCriticalToInitStatus(float cri)
    {
        initStatus.GetCurrentStatus().Critical += cri;
    }

    public void AddDefToInitStatus(int def)
    {
        initStatus.GetCurrentStatus().Def += def;
    }

    public void AddHPToInitStatus(int hp)
    {
        initStatus.GetCurrentStatus().HP += hp;
    }

    public void AddEvasionToInitStatus(float eva)
    {
        initStatus.GetCurrentStatus().Evasion += eva;
    }

    /// <summary>
    /// Recomputes the attack and defense points from the current base values, then copies the
    /// snapshot into status.
    /// </summary>
    public void ApplyInitStatus()
    {
        initStatus.InitAttackPoint();
        initStatus.InitDefendPoint();
        status = initStatus;
        Debug.Log("Status에 InitStatus 적용.");
    }

    public void SetSPLockState(bool IsLock)
    {
        SpGenActive = !IsLock;
    }

    /// <summary>
    /// Returns true when SP changes are enabled, the opposite of the flag SetSPLockState takes.
    /// </summary>
    public bool GetSPLockState()
    {
        return SpGenActive;
    }

    /// <summary>
    /// Delegates are multicast, so registering the same observer twice calls it twice;
    /// RemovePointListener removes one registration.
    /// </summary>
    public void AddPointListener(CharacterPointType pointType, Action<float, float> observer)
    {
        switch (pointType)
        {
            case CharacterPointType.AP:
                OnAPChange += observer;
                break;
            case CharacterPointType.HP:
                OnHPChange += observer;
                break;
            case CharacterPointType.SP:
                OnSPChange += observer;
                break;
            default:
                break;
        }
    }

    public void RemovePointListener(CharacterPointType pointType, Action<float, float> observer)
    {
        switch (pointType)
        {
            case CharacterPointType.AP:
                OnAPChange -= observer;
                break;
            case CharacterPointType.HP:
                OnHPChange -= observer;
                break;
            case CharacterPointType.SP:
                OnSPChange -= observer;
                break;
            default:
                break;
        }
    }

    public void ReleaseCharacter()
    {
    }

    /// <summary>
    /// Lowers HP by the raw amount, without evasion or defense. The guard reads the status HP,
    /// which this method does not lower, and HP listeners are notified even when the guard skips
    /// the damage.
    /// </summary>
    public void AbsoluteDamage(float _damage, HXCharacterController attacker = null)
    {
        if (status.GetCurrentStatus().HP > 0)
        {
            currentHP -= _damage;
            // Damage as a percentage of maxHP, capped at 100: 50 damage on 200 max HP gives 25 and
            // a shake of (0.5, 0.25).
            float shakeMagnitude = Mathf.Clamp((_damage / maxHP * 100), 0, 100);
            ProCamera2DShake.Instance.Shake(0.04f, 
                new Vector2(0.02f, 0.01f) * shakeMagnitude, 2, 0.1f, -1, default, 0.1f);

            Singleton<WorldUIManager>.Instance.ShowDamageText((int)_damage, 
                transform.position + Vector3.up * 0.4f, Vector3.up, Color.white, 0.15f, 1.2f);

            if (currentHP < 0)
            {
                currentHP = 0;
            }

            if (OnDamage != null)
            {
                OnDamage(_damage, attacker);
            }
        }

        if (OnHPChange != null)
        {
            OnHPChange(currentHP, maxHP);
        }
    }

    /// <summary>
    /// Evasion first, then defense through CalculateDamage, which keeps any landed hit at 1 or
    /// more; an evaded hit returns before HP listeners are notified.
    /// </summary>
    public void Damage(float _damage, HXCharacterController attacker)
    {
        if (status.GetCurrentStatus().HP > 0)
        {
            if (OnEvasionCalc != null)
            {
                if (OnEvasionCalc())
                {
                    Debug.Log("회피!");
                    Singleton<WorldUIManager>.Instance.ShowRaisingText("EVADED!", 
                        transform.position + Vector3.up * 0.4f, Vector3.up, Color.red, 0.2f, 1);
                    return;
                }
            }
            
            _damage = status.CalculateDamage(_damage);
            currentHP -= _damage;

            float shakeMagnitude = Mathf.Clamp((_damage / maxHP * 100), 0, 100);
            ProCamera2DShake.Instance.Shake(0.04f,
                new Vector2(0.02f, 0.01f) * shakeMagnitude, 2, 0.1f, -1, default, 0.1f);

            Singleton<WorldUIManager>.Instance.ShowDamageText((int)_damage, 
                transform.position + Vector3.up * 0.4f, Vector3.up, Color.white, 0.15f, 1.2f);

            if (currentHP < 0)
            {
                currentHP = 0;
            }

            if (OnDamage != null)
            {
                OnDamage(_damage, attacker);
            }
        }

        if (OnHPChange != null)
        {
            OnHPChange(currentHP, maxHP);
        }
    }

    /// <summary>
    /// Goes through CurrentHP, so the heal is capped at maxHP and listeners fire; the text shows
    /// the requested amount even when less is applied.
    /// </summary>
    public void HealHP(float amount)
    {
        Singleton<WorldUIManager>.Instance.ShowRaisingText(amount.ToString("N0"), 
            transform.position + Vector3.up * 0.4f, Vector3.up, Color.green, 0.2f, 1);
        CurrentHP += amount;
    }

    /*Observer*/
    //AP
    public void IncreaseAP(int amount = 1)
    {
        // Capped at the status Speed; listeners receive the AP still needed, so maxAP 5 with
        // currentAP 3 reports 2.
        currentAP += amount;

        if(currentAP >= status.GetCurrentStatus().Speed)
        {
            currentAP = status.GetCurrentStatus().Speed;
        }

        if (OnAPChange != null)
        {
            OnAPChange(maxAP - currentAP, status.GetCurrentStatus().Speed);
        }
    }

    /// <summary>
    /// Floors AP at 0 and reports the same remaining value as IncreaseAP; UseAP does the same
    /// without a default amount.
    /// </summary>
    public void DecreaseAP(int amount = 1)
    {
        currentAP -= amount;

        if (currentAP <= 0)
        {
            currentAP = 0;
        }

        if (OnAPChange != null)
        {
            OnAPChange(maxAP - currentAP, status.GetCurrentStatus().Speed);
        }
    }

    public void InitAP()
    {
        currentAP = 0;

        if (OnAPChange != null)
        {
            OnAPChange(maxAP - currentAP, status.GetCurrentStatus().Speed);
        }
    }

    public void UseAP(int amount)
    {
        currentAP -= amount;

        if(currentAP < 0)
        {
            currentAP = 0;
        }

        if (OnAPChange != null)
        {
            OnAPChange(maxAP - currentAP, status.GetCurrentStatus().Speed);
        }
    }

    /// <summary>
    /// Compares with the status Speed at call time, not maxAP, so a Speed change after
    /// CalculateStatus moves the threshold.
    /// </summary>
    public bool IsAttackReady()
    {
        return currentAP >= status.GetCurrentStatus().Speed;
    }

    /// <summary>
    /// Capped at maxSP; the floating text and log appear only when an SP listener is registered.
    /// </summary>
    public void IncreaseSP(float amount)
    {
        if (!SpGenActive)
            return;

        currentSP += amount;

        if (currentSP >= maxSP)
        {
            currentSP = maxSP;
        }

        if (OnSPChange != null)
        {
            Singleton<WorldUIManager>.Instance.ShowRaisingText(amount.ToString("N0"),
            transform.position + Vector3.up * 0.4f, Vector3.up, Color.blue, 0.2f, 1);

            print("Sp 변화 : " + currentSP + " / " + maxSP);
            OnSPChange(currentSP, maxSP);
        }
    }

    /// <summary>
    /// comboCount indexes Prefixes.SPGenerationByCombo, so it must lie within that table.
    /// </summary>
    public void IncreaseSpByCombo(int comboCount)
    {
        if (!SpGenActive)
            return;
        IncreaseSP(Prefixes.SPGenerationByCombo[comboCount]);
    }

    public void UseSP(float amount)
    {
        if (!SpGenActive)
            return;

        currentSP -= amount;

        if (currentSP < 0)
        {
            currentSP = 0;
        }

        if (OnSPChange != null)
        {
            OnSPChange(currentSP, maxSP);
        }
    }

    /// <summary>
    /// Adds currentSPGeneration, which CalculateStatus sets to 5.
    /// </summary>
    public void GenerateSP()
    {
        if (!SpGenActive)
            return;
        IncreaseSP(currentSPGeneration);
    }
}
