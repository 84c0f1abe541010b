/*
 * Block skill that spawns a buff prefab by chance, either when a summoned monster attacks or when
 * the player takes damage. Initialization sums a percent chance over every monster of grades 1 to
 * 7 that carries this skill. It then subscribes to the trigger chosen by triggerType and adds a
 * buff list slot. Each trigger rolls against that chance; on success it instantiates the prefab
 * under this object and adds it at level 1 to the player or to the given character.
 */
using UnityEngine;

public class BlockSkillBuffCreator : BaseBlockSkill
{

    public enum TriggerType { ON_ATTACK, ON_DAMAGE }

    public enum BuffTargetType { PLAYER, ENEMY }



    public GameObject BuffPrefab;
    public BuffTargetType targetType = BuffTargetType.PLAYER;
    public TriggerType triggerType = TriggerType.ON_ATTACK;

    /// <summary>
    /// Chance as a fraction compared against Random.value; e.g. percent factors 5 and 10 sum to
    /// 0.15, and TotalChanceText becomes 15.
    /// </summary>
    public float TotalChance = 0f;
    public string TotalChanceText = string.Empty;

    public override void Calculate(ref CharacterAbility ability)
    {

    }


    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);
        TotalChance = 0f;


        for (int i = 1; i <= 7; i++)
        {
            var monster = BattleMonsterManager.Instance.GetMonsterByGrade(i);
            if (monster.ability.status.blockSkillId == skill_id)
            {
                var factorData = GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetObject(skill_id.ToString());
                switch (factorData.GetFactorType())
                {
                    case BlockSkillFactorData.FactorType.PERCENT:
                        TotalChance += factorData.GetFactor(monster.ability.status.Level) * 0.01f;
                        TotalChanceText = (TotalChance * 100f).ToString();
                        break;
                    case BlockSkillFactorData.FactorType.VALUE:
                        // Value-type factors add nothing to the chance.
                        break;
                    default:
                        break;
                }
            }

        }


        switch (triggerType)
        {
            case TriggerType.ON_ATTACK:
                //subscribe attack event
                BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
                UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
                break;
            case TriggerType.ON_DAMAGE:
                //subscribe damage event
                BattleManager.Instance.player.ability.OnDamage += OnDamage;
                UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
                break;
        }
    }

    /// <summary>
    /// Returns 0, so the attack's damage is unchanged; the hook only rolls for a buff on the attack
    /// target.
    /// </summary>
    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        CreateBuff(target);
        return 0;
    }

    void CreateBuff(HXCharacterController target)
    {
        if (Random.value <= TotalChance)
        {
            HXBaseBuff buffObject = null;
            buffObject = Instantiate(BuffPrefab).GetComponent<HXBaseBuff>();
            Debug.Log("디버프 생성 : " + gameObject.name);
            buffObject.gameObject.SetActive(true);
            buffObject.transform.SetParent(transform);

            switch (targetType)
            {
                case BuffTargetType.PLAYER:
                    BattleManager.Instance.player.skillController.AddBuff(buffObject, buffObject.skill_id, 1);
                    break;
                case BuffTargetType.ENEMY:
                    // The enemy branch needs the HXCharacterBehaviour on the passed character to
                    // reach its skill controller.
                    target.GetComponent<HXCharacterBehaviour>().skillController.AddBuff(buffObject, buffObject.skill_id, 1);
                    break;
            }
        }

    }

    /// <summary>
    /// The controller here is the one passed with the player's damage event, and it becomes the
    /// target for the enemy branch.
    /// </summary>
    void OnDamage(float damage, HXCharacterController controller)
    {
        CreateBuff(controller);
    }

    public override void SetupSkillDescription()
    {
        skillData.ClearDescriptionParameter();//이거 지우면 에러남
        skillData.AddDescriptionParameter(TotalChanceText);
    }
}
