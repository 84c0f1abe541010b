/*
 * Keeps the player's current enemy target and the aim marker in step with battle events. A new
 * enemy resets the target, a tap selects an enemy only while the puzzle is waiting for input, and
 * a target's death re-runs GetTarget through the OnStateChanged subscription that SelectEnemy
 * manages. Automatic choice comes from FindTarget, which returns the first living, selectable
 * enemy in the battle manager's list, with CheckSelectableEnemy letting Buff_Protector holders
 * shield the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HXPlayerCharacterAI : HXCharacterAI
{
    public HXCharacterController customTargetEnemy = null;

	// Use this for initialization
	void Start () 
    {
        Singleton<BattleManager>.Instance.OnEnemyAppeared += new Action(OnNewEnemyAppeared);
        Singleton<BattleManager>.Instance.OnEnemyCharacterSelected += OnEnemySelected;
    }

    public void OnEnemySelected(HXCharacterBehaviour enemy)
    {
        // Taps outside the puzzle's waiting state are ignored and show no toast.
        if(Singleton<PlayManager>.Instance.currentState == GameState.PUZZLE && Singleton<PuzzleProcessManager>.Instance.State == PuzzleState.WAITING)
        {
            if (CheckSelectableEnemy(enemy))
                SelectEnemy(enemy.controller, true);
            else
                Singleton<ToastPopupManager>.Instance.Show(enemy.ability.status.NameText + "는(은) 현재 선택 할 수 없습니다.");
        }
    }
	
    void OnTargetEnemyStateChanged(CharacterState state)
    {
        if (state == CharacterState.DEAD)
        {
            GetTarget();
        }
    }

    bool CheckSelectableEnemy(HXCharacterController enemy)
    {
        return CheckSelectableEnemy(enemy.GetComponent<HXCharacterBehaviour>());
    }

    /// <summary>
    /// When any enemy carries Buff_Protector, only enemies carrying it are selectable; otherwise
    /// all are. Example: enemies [A, B] with only B protected and A queried: A changes nothing, B
    /// is a protector other than A, so the result is false; querying B breaks out with true.
    /// </summary>
    bool CheckSelectableEnemy(HXCharacterBehaviour enemy)
    {
        bool hasProtector = false;
        bool result = true;

        for (int i = 0; i < Singleton<BattleManager>.Instance.enemies.Count; ++i)
        {
            if (Singleton<BattleManager>.Instance.enemies[i].skillController.HasBuff(typeof(Buff_Protector)))
            {
                hasProtector = true;
                if (Singleton<BattleManager>.Instance.enemies[i] == enemy)
                {
                    result = true;
                    break;
                }
                else
                {
                    result = false;
                }
            }
            else if (hasProtector)
            {
                result = false;
            }
        }

        return result;              
    }

    public void OnNewEnemyAppeared()
    {
        customTargetEnemy = null;

		// Clearing first makes GetTarget always choose anew through FindTarget instead of keeping
		// the previous target.
		customTargetEnemy = GetTarget();
    }

	public override HXCharacterController[] GetAllTarget()
	{
        var list = new System.Collections.Generic.List<HXCharacterController>();
        foreach(var x in Singleton<BattleManager>.Instance.enemies)
        {
            if (x.controller.CurrentState != CharacterState.DEAD && x.ability.CurrentHP > 0)
                list.Add( x.controller);
        }

		return list.ToArray();
	}

    public override HXCharacterController GetTarget()
    {
        if (customTargetEnemy == null ||
           customTargetEnemy.CurrentState == CharacterState.DEAD ||
           customTargetEnemy.ability.CurrentHP <= 0.0f ||
           !CheckSelectableEnemy(customTargetEnemy))
        {
            // FindTarget can return null, in which case SelectEnemy clears the target and hides
            // the marker, so callers may receive null.
            SelectEnemy(FindTarget(), false);
        }
        return customTargetEnemy;
    }
	
    private void SelectEnemy(HXCharacterController target, bool ByTouch)
    {
        if(target == null)
        {
            Debug.Log("선택할 적이 없습니다.");
            customTargetEnemy = null;
            Singleton<WorldUIManager>.Instance.aimMarker.Hide();
        }
        else
        {
            // The handler is removed from the previous target before subscribing to the new one,
            // so earlier targets stop triggering OnTargetEnemyStateChanged.
            if (customTargetEnemy != null)
            {
                customTargetEnemy.OnStateChanged -= OnTargetEnemyStateChanged;
            }

            customTargetEnemy = target;
            Singleton<GameUIManager>.Instance.SetEnemyStatus(target);
            Singleton<GameUIManager>.Instance.EnemyStatusBarVisible(true);

            customTargetEnemy.OnStateChanged += OnTargetEnemyStateChanged;

            Singleton<WorldUIManager>.Instance.aimMarker.Show();
            Singleton<WorldUIManager>.Instance.SetAimMarkerPosition(customTargetEnemy.transform, ByTouch);
        }
    }

    HXCharacterController FindTarget()
    {
        foreach(var c in Singleton<BattleManager>.Instance.enemies)
        {
            if (c != null && c.controller.CurrentState != CharacterState.DEAD && c.ability.CurrentHP > 0.0f && CheckSelectableEnemy(c))
            { 
                return c.controller; 
            }
        }

        return null;
    }

	public override bool IsWillAction()
	{
		return false;
	}

	public override bool CheckSkillActive()
	{
		return false;
	}
}
