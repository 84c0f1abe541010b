/*
 * Drives one skill slot in the UI: it activates its Skill on click and shows whether the skill is
 * affordable and how much cooldown remains. Start links the skill to the player's controller and
 * subscribes to mana changes, so the icon turns gray whenever CheckCost fails. OnClick activates
 * the skill only when its cooldown is zero, then refreshes the cooldown overlay. Next ticks the
 * cooldown down by one step.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkillItem : ISlotItem
{
    [SerializeField]
    Skill skill;
    public Sprite skillIcon;
    public ParticleSystem castingEffectParticle;

    public Image ImageCoolDown;
    public Text TextCoolDown;

    bool IsSkillInit;

    public Action<Skill> OnSkillActivate;

    public bool Enabled { get; set; }
    public bool IsCreatBuff
    {
        get
        {
            // Reads the configured duration rather than the live one, so the result does not
            // change as the skill runs.
            return skill.skillData.skillProperty.duration > 0f;
        }
    }

    public string SkillName
    {
        get { return skill.SkillName; }
    }

    public Skill GetSkill
    {
        get { return skill;}
    }

    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        Enabled = true;
        IsSkillInit = true;
        skill.caster = BattleManager.Instance.player.controller;
        
        ArcanaSystem.Instance.OnManaChange += OnManaChange;
        // Called once by hand with placeholder values to set the first tint. The handler ignores
        // its arguments and simply re-checks the cost.
        OnManaChange(0f,0f);
        CheckCooldown();
    }

    private void OnManaChange(float current, float max)
    {
        // Passes false so that the mana-driven re-checks never show a toast.
        if (!skill.CheckCost(false))
        {
            SlotItemImage.color = Color.gray;
        }
        else
        {
            SlotItemImage.color = Color.white;
        }
    }

    public void SetUp( int spriteId, int particleId, Skill _skill )
    {
        skill = _skill;
        
        IsSkillInit = true;
    }

    public bool SkillActivate()
    {
        if( !IsSkillInit)
        {
            Debug.LogWarning("스킬이 초기화 되지 않았습니다.");
            return false;
        }

        if( !Enabled )
        {
            return false;
        }
        
        // CheckCost already shows a toast when the cost fails; the print below is only a log
        // message.
        bool cost = skill.CheckCost();        
        
        if( !cost)
        {
            print("소모값이 모자랍니다!");
        }
        else{
            switch (GetSkill.skillData.skillProperty.skillTriggerType)
            {
                case SkillTriggerType.NONE:
                    break;
                case SkillTriggerType.IMMEDIATLY:
                    SkillManager.Instance.SkillProgressing(null, this,1);
                    break;
                case SkillTriggerType.ONTURNEND:
                    // Turn-end skills are not run here. Clicking toggles the slot's selection
                    // instead.
                    SelectItem(!IsSelected);
                    break;
                case SkillTriggerType.ONATTACK:
                    SkillManager.Instance.SkillProgressing(null, this,1);
                    break;
            }

        }
        
        // The result reflects the selection state, which only changes for ONTURNEND skills; for
        // the other trigger types it returns whatever state was already set.
        return IsSelected;
    }

    public override void OnClick()
    {
        
        base.OnClick();

        if (skill.currentProperty.coolDown == 0)
        {
            SkillActivate();
        }
        // Runs even when the skill was not activated, so the overlay always matches the current
        // cooldown.
        CheckCooldown();
    }


    public void CheckCooldown()
    {
        if( skill.currentProperty.coolDown > 0 )
        {
            TextCoolDown.text = skill.currentProperty.coolDown.ToString();
            // Shows the fraction of cooldown left against the configured value; 2 of 4 remaining
            // turns gives a fill of 0.5.
            ImageCoolDown.fillAmount = (float)skill.currentProperty.coolDown / (float)skill.skillData.skillProperty.coolDown;
        }
        else
        {
            TextCoolDown.text = string.Empty;
            ImageCoolDown.fillAmount = 0f;
        }
    }

    public void Next()
    {
        if(skill.currentProperty.coolDown > 0)
        {
            skill.ReduceCoolDown( 1 );
            CheckCooldown();
        }
    }

    public override void UpdateUI() { }
}
