/*
 * Draws the piece inside a board cell and animates its clear, upgrade, disappear and move.
 * SetLevel is the central step: it stores the level, shows or hides every part, and fetches the
 * edge sprite, level color, monster image and attack icon for that level from singleton services.
 * Level 0 hides everything and removes the power-up edge. The animations call SetLevel at their
 * flip point or end, and several first complete running transform tweens and reset the parent's
 * scale so an earlier animation cannot leave a stray size. At level 7, Update recolors the edge
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MonsterBlock : MonoBehaviour
{
    public enum State
    {
        NONE, CLEARING, UPGRADING
    }

    public ParticleSystem ClearEffect;
    public Text LevelText;
    public UI_DotNumber LevelTextDot;
    public Image MonsterImage;
    public Image edgeImage;
    public Image LevelEdgeImage;
    public Image BackgroundImage;
    public Image UpgradeEdgeImage;
    
    public Image AttackBlockIconImage;

    public State blockState;
    /// <summary>
    /// Set by SetUpgradedBlock and cleared by UnsetUpgradeBlock, which SetLevel(0) also calls.
    /// </summary>
    public bool IsPowerUp = false;

    bool isLastLevel = false;

    /// <summary>
    /// Last level passed to SetLevel; UpdateUI redraws from it.
    /// </summary>
    int CurrentLevel;

    void Awake()
    {
        // Replaces any assigned value with the Image on this object.
        BackgroundImage = GetComponent<Image>();
        
        UpgradeEdgeImage.gameObject.SetActive(false);

        CurrentLevel = 0;
    }

    /// <summary>
    /// Tints the shared clear effect and each of its children, which must all have a
    /// ParticleSystem, then places it on this block. After a 0.15 s scale-up to 1.1, it clears the
    /// level, restores the scale, starts the particles and calls back. The callback therefore runs
    /// as the particles start, not when they end.
    /// </summary>
    public void StartClearEffect(Color effectColor, System.Action OnEffectFinished)
    {
        var fx = Singleton<Effects>.Instance.GetEffect(EffectType.BLOCK_CLEAR);

        var mps = fx.main;

        mps.startColor = effectColor;
        
        for (int i = 0; i < fx.transform.childCount; i++)
        {
            var childPS = fx.transform.GetChild(i).GetComponent<ParticleSystem>().main;
            childPS.startColor = effectColor;
        }
        
        fx.gameObject.SetActive(true);
        fx.transform.position = this.transform.position;

        this.transform.DOScale(1.1f, 0.15f).OnComplete(() =>
        {
            this.SetLevel(0);
            this.transform.localScale = Vector3.one;
            fx.Play();

            if (OnEffectFinished != null) OnEffectFinished();
        });
    }

    public void StartUpgradeAnimation(int levelTo, System.Action OnUpgradeComplete, System.Action OnFlipped = null)
    {
        StartCoroutine(ieUpgradeAnimation(levelTo, OnUpgradeComplete, OnFlipped));
    }
    /// <summary>
    /// Timeline: grows to 1.5 over 0.2 s, then turns edge-on around Y from 0.3 to 0.4 s. At that
    /// moment OnFlipped runs and the new level is set, so the swap is hidden. It then rotates back
    /// and shrinks to 1, calling OnUpgradeComplete at about 0.6 s.
    /// </summary>
    IEnumerator ieUpgradeAnimation(int levelTo, System.Action OnUpgradeComplete, System.Action OnFlipped = null)
    {
        this.transform.DOComplete();

        this.transform.parent.localScale = Vector3.one;

        this.transform.DOScale(1.5f, 0.2f);

        yield return new WaitForSeconds(0.2f);

        this.transform.DORotate(new Vector3(0, 90, 0), 0.1f).SetDelay(0.1f).OnComplete(() =>
        {
            if (OnFlipped != null) OnFlipped();
            this.SetLevel(levelTo);
        });

        yield return new WaitForSeconds(0.2f);

        this.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
        this.transform.DOScale(1, 0.1f).SetDelay(0.1f).OnComplete(() =>
        {
            if (OnUpgradeComplete != null) OnUpgradeComplete();
        });
    }

    /// <summary>
    /// Same idea as the upgrade as one Sequence: it grows while tipping over on X, calls OnFlipped
    /// and clears the level at the flip, rotates back over 0.2 s, shrinks to 1 over 0.1 s, then
    /// calls OnUpgradeComplete.
    /// </summary>
    public void DisappearAnimation(System.Action OnUpgradeComplete, System.Action OnFlipped = null)
    {
        Sequence seq = DOTween.Sequence();

        this.transform.DOComplete();

        this.transform.parent.localScale = Vector3.one;

        seq.Append(this.transform.DOScale(1.5f, 0.2f));      

        seq.Insert(0, this.transform.DORotate(new Vector3(90, 0, 0), 0.1f).SetDelay(0.1f).OnComplete(() =>
        {
            if (OnFlipped != null) OnFlipped();
            this.SetLevel(0);
        }));

        seq.Append(this.transform.DORotate(new Vector3(0, 0, 0), 0.2f));
        seq.Append(this.transform.DOScale(1, 0.1f).OnComplete(() =>
        {
            if (OnUpgradeComplete != null) OnUpgradeComplete();
        }));

        seq.SetLoops(1).Play();
    }

    /// <summary>
    /// Moves in world space, linearly, over 0.1 s after a 0.05 s delay; the caller must reset the
    /// position afterwards.
    /// </summary>
    public void MoveToAnimation(Vector3 ToPosition, System.Action endCallback)
    {
        this.transform.DOMove(ToPosition, 0.1f, false).SetEase(Ease.Linear).SetDelay(0.05f).OnComplete(() =>
        {
            if (endCallback != null) endCallback();
        });
    }

    /// <summary>
    /// With puttingAnimation, the parent pops from 1.5 back to 1 over 0.15 s before the callback;
    /// otherwise the callback runs at once. The edge is reset to white on every call, and at level
    /// 7 Update then overrides that color every frame.
    /// </summary>
    public void SetLevel(int ToLevel, bool puttingAnimation = false, System.Action endcallback = null)
    {
        CurrentLevel = ToLevel;

        if (ToLevel == 0)
        {
            this.SetVisible(false);
            this.UnsetUpgradeBlock();
        }
        else
        {
            this.SetVisible(true);
        }

        // Finishing running tweens and resetting the parent's scale stops an earlier animation
        // from ending on top of the new state.
        this.transform.DOComplete();
        this.transform.parent.localScale = Vector3.one;
        edgeImage.color = Color.white;

        edgeImage.sprite = Singleton<SpriteData>.Instance.GetBlockSprite(ToLevel);
        LevelEdgeImage.color = Prefixes.LevelColors[ToLevel];

        // The monster sprite is looked up only for levels above 0; at 0 the parts are already
        // hidden.
        if (ToLevel > 0)
        {
            AttackBlockIconImage.gameObject.SetActive(Singleton<AttackBlockManager>.Instance.IsAttackBlock(ToLevel));

            MonsterImage.sprite = Singleton<BattleMonsterManager>.Instance.GetMonsterImage(ToLevel);
        }
        else
        {
            AttackBlockIconImage.gameObject.SetActive(Singleton<AttackBlockManager>.Instance.IsAttackBlock(ToLevel));
        }

        LevelTextDot.Number = ToLevel;

        if (puttingAnimation == true)
        {
            this.transform.parent.localScale = new Vector3(1.5f, 1.5f);
            this.transform.parent.DOScale(1, 0.15f).OnComplete(() =>
            {
                if (endcallback != null) endcallback();
            });
        }
        else
        {
            if (endcallback != null) endcallback();
        }

        isLastLevel = (ToLevel == 7);
    }

    /// <summary>
    /// The attack icon appears only when both its enabled flag set here and its object, activated
    /// from AttackBlockManager, are on.
    /// </summary>
    void SetVisible(bool visible)
    {
        LevelTextDot.gameObject.SetActive(visible);
        MonsterImage.enabled = visible;
        edgeImage.gameObject.SetActive(visible);
        BackgroundImage.enabled = visible;
        LevelEdgeImage.enabled = visible;
        AttackBlockIconImage.enabled = visible;
    }

    /// <summary>
    /// Shows a power-up edge tinted with the color for the given level; it stays until
    /// UnsetUpgradeBlock or SetLevel(0).
    /// </summary>
    public void SetUpgradedBlock(int level)
    {
        IsPowerUp = true;
        UpgradeEdgeImage.gameObject.SetActive(true);
        UpgradeEdgeImage.color = Prefixes.LevelColors[level];
    }

    public void UnsetUpgradeBlock()
    {
        IsPowerUp = false;
        UpgradeEdgeImage.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isLastLevel == true)
        {
            edgeImage.color = Singleton<Effects>.Instance.GetLastLevelColor();
        }
    }

    /// <summary>
    /// Queries the attack icon and monster image again for the stored level without replaying any
    /// animation; at level 0 it hides everything again.
    /// </summary>
    public void UpdateUI()
    {
        if (CurrentLevel > 0)
        {
            AttackBlockIconImage.gameObject.SetActive(Singleton<AttackBlockManager>.Instance.IsAttackBlock(CurrentLevel));
            MonsterImage.sprite = Singleton<BattleMonsterManager>.Instance.GetMonsterImage(CurrentLevel);
        }
        else
        {
            AttackBlockIconImage.gameObject.SetActive(false);
            this.SetVisible(false);
            this.UnsetUpgradeBlock();
        }
    }
}
