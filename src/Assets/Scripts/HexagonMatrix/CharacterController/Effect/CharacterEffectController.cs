using System.Collections.Generic;
using UnityEngine;

//플레이어 캐릭터에 대한 효과 처리를 담당합니다. 
public class CharacterEffectController : MonoBehaviour
{


    private HurtFlashEffect hurtFlash;
    /// <summary>
    /// 효과가 하근이기는 하지만 동시에 가능한 + 선행이 필요한 효과가 있을 수 있으므로 배열로 + 플레이어가 배우는 순서대로 적용됨.
    /// </summary>
    private Dictionary<CharacterEffects,BaseEffectObject> effects;
    private bool Initialized = false;


    private void Awake()
    {
        // Only GHOST and AFTER_IMAGE are registered. ActivateEffect warns on any other value, and
        // the other methods ignore it.
        effects = new Dictionary<CharacterEffects, BaseEffectObject>();

        hurtFlash = transform.GetOrAddComponent<HurtFlashEffect>();

        effects.Add(CharacterEffects.GHOST, transform.GetOrAddComponent<CharacterGhostEffect>());
        effects.Add(CharacterEffects.AFTER_IMAGE, transform.GetOrAddComponent<CharacterAfterImageEffect>());
    }


    /// <summary>
    /// 피격 이펙트 실행
    /// </summary>
    public void HurtFlash()
    {
        if (CheckCanHurtFlash())
        hurtFlash.Flash();
    }

    /// <summary>
    /// 인 게임 캐릭터에게 이펙트 부여
    /// </summary>
    public void ActivateEffect(CharacterEffects effect)
    {
        // NONE returns quietly, before the unregistered-effect warning is reached.
        if(effect == CharacterEffects.NONE)
        {
            return;
        }

        if(effects.ContainsKey(effect))
        {
            // An effect that is already active only logs a warning, so its Activate never runs
            // twice in a row from here.
            if(effects[effect].IsActive)
            {
                Debug.LogWarning("이미 활성된 이펙트입니다.");
                return;
            }
            effects[effect].Activate();
        }
        else
        {
            Debug.LogWarning("등록되지 않은 효과입니다 : " + effect);
            return;
        }
    }

    /// <summary>
    /// 캐릭터 이펙트 효과 중단
    /// </summary>
    public void DeactiveEffect(CharacterEffects effect)
    {
        // Unregistered or already inactive effects are ignored without a warning.
        if (effects.ContainsKey(effect))
        {
            if (effects[effect].IsActive)
            {
               effects[effect].Deactive();
            }
        }

    }


    public void EndEffect(CharacterEffects effect)
    {
        if (effects.ContainsKey(effect))
        {
             effects[effect].EndEffect();
        }
    }

    /// <summary>
    /// 다양한 이펙트가 있겠지만 통과되지 않는 이펙트가 있을 수 있으니 체크 
    /// </summary>
    /// <returns></returns>
    bool CheckCanHurtFlash()
    {
        bool pass = true;
        // One active effect that disallows the flash blocks it. While GHOST is active, the hurt
        // flash never plays.
        foreach(var item in effects)
        {
            if (item.Value.IsActive && !item.Value.IsHurtFlashAvailable )
            {
                pass = false;
                break;
            }
        }

        return pass;
    }

    /// <summary>
    /// 참조 겟
    /// </summary>
    public BaseEffectObject GetEffect(CharacterEffects effect)
    {
        // Returns null for unregistered effects, so callers must check.
        if(effects.ContainsKey(effect))
        {
            return effects[effect];
        }
        else
        {
            return null;
        }
    }
}
