/*
 * Adds bonus damage to this grade's summoned monster, scaled by where that grade last appeared in
 * the puzzle's combo list. CheckCombo records that position when a puzzle ends, and the attack
 * hook multiplies it into the bonus.
 */
using UnityEngine;

public class BS_HitCombo : BaseBlockSkill
{
    public float ComboEffectRate = 0.2f;

    int myCombo = 0;


    public override void Calculate(ref CharacterAbility ability)
    {

    }

    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);

        //subscribe Puzzle End event
        PuzzleProcessManager.Instance.OnPuzzleEnd -= CheckCombo;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
        PuzzleProcessManager.Instance.OnPuzzleEnd += CheckCombo;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
    }

    void CheckCombo()
    {
        // Cleared at each puzzle end, so a puzzle with one combo or none, or one without this
        // grade, gives no bonus.
        myCombo = 0;

        if (PuzzleProcessManager.Instance.comboCount > 1)
        {
            for (int i = 0; i < PuzzleProcessManager.Instance.comboList.Count; i++)
            {


                if (PuzzleProcessManager.Instance.comboList[i] == monsterData.status.Grade)
                {
                    // Later matches overwrite earlier ones, so the last position wins; the grade
                    // at index 2 gives 3.
                    myCombo = i + 1;
                }
            }
        }
    }

    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        float adder = 0;
        if (monster.ability.status.Grade == monsterData.status.Grade)
        {
            // E.g. attack 100 at rate 0.2 with myCombo 3 gives 60 extra damage.
            adder =  monster.ability.status.GetCalculatedAttackPoint() * ComboEffectRate * myCombo;
            
        }
        return adder;
    }

    public override void OnDebuff()
    {
        PuzzleProcessManager.Instance.OnPuzzleEnd -= CheckCombo;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
        myCombo = 0;
    }

}
