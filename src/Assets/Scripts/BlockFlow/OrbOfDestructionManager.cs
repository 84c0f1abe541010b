/*
 * Fills the destruction-orb gauge from puzzle events and plays the orb's finishing sequence.
 * Initialize must run first. It reads the stage's clear value and subscribes to the puzzle
 * manager's summoning and merge events. Those handlers add the base point or a combo bonus to
 * CurrentScore and to the UI gauge, each shown with a floating number. OnGageFull starts a timed
 * coroutine, at most once per manager, that shows the orb beside the player, plays its effects,
 * kills every enemy and then invokes the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrbOfDestructionManager : MonoBehaviour
{
    int DefaultScore = 1;
    /// <summary>
    /// Indexed directly by combo count: combo 2 gives 2, combo 5 gives 10 and combo 6 gives 20.
    /// Combo values must therefore stay within 0 to 6.
    /// </summary>
    int[] BonusScoreByCombo = new[] { 0, 0, 2, 3, 5, 10, 20 };
    int CurrentScore;

    int WinningScore = 100;

    public GameObject Orb;
    public ParticleSystem AppearFX;
    public ParticleSystem AuraFX;
    public ParticleSystem DestructionMagicFX;

    System.Action OnWinCondition;

    public void Initialize(System.Action _OnWinCondition)
    {
        OnWinCondition = _OnWinCondition;

        CurrentScore = 0;
        WinningScore = Singleton<GameParameter>.Instance.stageItemData.ClearValue;
        Singleton<PuzzleProcessManager>.Instance.OnSummoning += OnSummoning;
        Singleton<PuzzleProcessManager>.Instance.OnBlockMerged += OnBlockMerged;
    }

    void OnSummoning()
    {
        CurrentScore += DefaultScore;
        ShowRaisingText(DefaultScore.ToString(), Singleton<GameUIManager>.Instance.OrbOfDestructionGageBar.transform.position + Vector3.right * 0.5f, Vector3.up, Color.yellow, 0.2f, 1, true, 60);
        Singleton<GameUIManager>.Instance.OrbOfDestructionGageBar.Fill(DefaultScore);
    }

    void OnBlockMerged(BlockMergeData data)
    {
        // A combo of 1 or less adds nothing here, so a plain merge earns only the point that
        // OnSummoning gives.
        if (data.Combo > 1)
        {
            ShowRaisingText(BonusScoreByCombo[data.Combo].ToString(), Singleton<GameUIManager>.Instance.OrbOfDestructionGageBar.transform.position + Vector3.right * 0.6f, Vector3.up, Color.red, 0.2f, 1, true, 80);
            CurrentScore += BonusScoreByCombo[data.Combo];
            Singleton<GameUIManager>.Instance.OrbOfDestructionGageBar.Fill(BonusScoreByCombo[data.Combo]);
        }
    }
    /// <summary>
    /// Set when the coroutine starts and not reset in this class, so every later OnGageFull call
    /// returns at once.
    /// </summary>
    bool AlreadyFull;

    public void OnGageFull(System.Action _OnEnd)
    {
        if (AlreadyFull)
            return;
        StartCoroutine(OnOrbFullCharged(_OnEnd));
    }

    IEnumerator OnOrbFullCharged(System.Action _OnEnd)
    {
        AlreadyFull = true;

        yield return new WaitForSeconds(2);

        Singleton<GameUIManager>.Instance.SpecialSkillBG.gameObject.SetActive(true);
        Orb.gameObject.SetActive(true);
        AppearFX.Play();
        yield return null;

        Orb.transform.position = Singleton<BattleManager>.Instance.player.transform.position + new Vector3(0.6f, 0.4f, 0f);

        yield return new WaitForSeconds(2);

        AuraFX.Play();

        yield return new WaitForSeconds(1.5f);

        DestructionMagicFX.Play();

        yield return new WaitForSeconds(0.75f);

        // Enemies die about 6.25 seconds plus one frame after OnGageFull: 2 + one frame + 2 + 1.5
        // + 0.75.
        Singleton<PlayManager>.Instance.battleManager.KillAllEnemy(false, 1);

        yield return new WaitForSeconds(0.5f);

        Singleton<GameUIManager>.Instance.SpecialSkillBG.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        if (_OnEnd != null)
            _OnEnd();
    }

    static System.Action<GameObject> aid;
    public void ShowRaisingText(string content, Vector3 startPos, Vector3 normal, Color _color, float speed = 1f, float time = 1f, bool useFade = true, int fontsize = 20)
    {
        // Floating numbers come from the shared pool by prefab name, and the Play callback returns
        // each one to the pool when it ends.
        RaisingText text = ObjectPool.current.GetObject("RaisingText").GetComponent<RaisingText>();
        // The text is parented under the gauge bar so it lives in that UI hierarchy, while Setup
        // receives its world start position separately.
        text.transform.SetParent(Singleton<GameUIManager>.Instance.OrbOfDestructionGageBar.transform);
        text.transform.localPosition = Vector3.zero;
        text.gameObject.SetActive(true);
        text.Setup(content, startPos, normal, _color, speed, time, useFade, fontsize);
        text.Play(obj => { ObjectPool.current.PoolObject(obj); });
    }

    public void SetDefaultScore()
    {
    }
}
