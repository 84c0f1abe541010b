using UnityEngine;

/// <summary>
/// 블록 0일때 전용 버프
/// 콤보 성공시 해당 심볼로 스페셜 콤보를 할 경우 몬스터 전체 공격력 2배
/// </summary>
public class BS_ComboStarter : BaseBlockSkill
{
    public override void Calculate(ref CharacterAbility ability)
    {


    }

    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);

        //subscribe Puzzle End event
        PuzzleProcessManager.Instance.OnPuzzleEnd -= CheckCombo;
        // Removing before adding keeps a single subscription even if initialization runs more than
        // once.
        PuzzleProcessManager.Instance.OnPuzzleEnd += CheckCombo;
    }

    void CheckCombo()
    {
        if (!IsInited)
        {
            return;
        }
        // Only exactly three combos count, and only when the first combo matches this monster's
        // grade. The amplifier is then set to 2, not multiplied.
        if (PuzzleProcessManager.Instance.comboCount == 3)
        {
            if (PuzzleProcessManager.Instance.comboList[0] == monsterData.status.Grade)
            {
                Debug.Log("스페셜 콤보!!!");
                BattleManager.Instance.SummoningAttackPowerAmplifier = 2.0f;
            }
        }
    }

    public override void OnDebuff()
    {
        PuzzleProcessManager.Instance.OnPuzzleEnd -= CheckCombo;
    }

}
