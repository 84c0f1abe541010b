/*
 * Base component for a buff attached to a character. OnCreate records the target and source skill,
 * then loads that skill's raw data by id. When a play session exists and the initial duration is
 * positive, it also subscribes to turn-start events. Each turn start counts the duration down and
 * asks the target's skill controller to remove the buff once it reaches zero. OnDebuff shows a
 * removal text, notifies listeners, unsubscribes and destroys the object.
 */
using System;
using UnityEngine;

public abstract class HXBaseBuff : MonoBehaviour
{
    public BuffType buffType;
    public bool IsCreateBuffCanceller;
    //Buff Source SkillId
    public int skill_id;
    protected int duration;
    /// <summary>
    /// The default of -1 means no countdown, because OnCreate only subscribes to turn starts when
    /// this is positive.
    /// </summary>
    public int InitBuffDuration = -1;
    public HXCharacterBehaviour buffTarget;
    protected SkillRawData skillData;
    public System.Action<HXBaseBuff> OnDebuffAction;

    public abstract void Calculate(ref CharacterAbility ability);
    public abstract void InitializeSkill();
    public virtual void SetupSkillDescription() { }

    public virtual SkillRawData GetUpdatedSkillData()
    {
        return skillData;
    }

    public virtual void OnCreate(HXCharacterBehaviour target, int _skill_id, int skill_level) {
        buffTarget = target;
        skill_id = _skill_id;
        string key = skill_id.ToString();
        // The lookup key is the skill id as a decimal string, so 1203 becomes "1203".
        skillData = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(key);
        // Without a PlayManager there is no countdown and no floating text, and duration keeps its
        // field default of 0.
        if (PlayManager.Instance != null)
        {
            if (InitBuffDuration > 0 )
            {
                PlayManager.Instance.OnTurnStartEvent += OnTurnStart;
            }
            duration = InitBuffDuration;
            WorldUIManager.Instance.ShowRaisingText("[" + skillData.SkillName + "]", buffTarget.transform.position, Vector3.up, Color.green, 0.5f, 1.5f, true, 16);
        }
        SetupSkillDescription();
    }

    /// <summary>
    /// The check runs after the decrement, so an initial duration of 3 goes 2, 1, 0 and the buff is
    /// removed on the third turn start.
    /// </summary>
    void OnTurnStart() {
        if (duration > 0)
            duration--;

        if (duration <= 0) {
            buffTarget.skillController.RemoveBuff(this);
        }
    }

    public int GetCurrentDuration() {
        return duration;
    }

    public virtual void OnDebuff() {
        Debug.LogWarning("디버프 됨 : " + gameObject.name);
        GameUIManager.Instance.ShowRaisingText("[" + skillData.SkillName + "] 해제", buffTarget.transform.position, Vector3.up, Color.yellow, 1f, 1f, true, 20);
        if (OnDebuffAction != null)
            OnDebuffAction.Invoke(this);

        // This mirrors the subscription condition in OnCreate, so the handler is only removed when
        // it was added.
        if ( InitBuffDuration > 0 && PlayManager.Instance != null )
        {
            PlayManager.Instance.OnTurnStartEvent -= OnTurnStart;
        }
        Destroy(gameObject);
    }
}
