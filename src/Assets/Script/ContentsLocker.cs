/*
 * A tutorial step that locks chosen UI and world objects while it runs and unlocks them on
 * Complete. Run can also hide the top menu bar and stop lobby structure clicks, and Complete
 * reverses each of these using the same flags, so the flags must not change between the two calls.
 * Run does not call Complete itself, so another part of the tutorial must end this step.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialContentsLocker : BaseTutorialItem
{
    //메뉴바를 숨깁니다
    public bool HideTopMainUI;

    public bool LockDungeonVillageStructures;

    //시작시 잠궈야 할 타겟
    public GameObject[] LockTargets;

    public override void Run(Action _OnComplete)
    {
        base.Run(_OnComplete);

        if (HideTopMainUI)
        {
            UIController.Instance.HideMenuBar();
        }

        if (LockDungeonVillageStructures && LobbyManager.Instance != null)
        {
            LobbyManager.Instance.StructureClickable = false;
        }

        SetLock(true);
    }

    /// <summary>
    /// Each target is handled by the first of three components it has: FunctionAvailableChecker,
    /// then Button, then WorldObjectButton; a target with none of them is skipped. Every child
    /// Graphic is faded to half alpha when locked and to full alpha when unlocked, with zero
    /// duration so the change is immediate.
    /// </summary>
    void SetLock(bool isLock)
    {
        for (int i = 0; i < LockTargets.Length; i++)
        {
            if (LockTargets[i].GetComponent<FunctionAvailableChecker>() != null)
            {
                LockTargets[i].GetComponent<FunctionAvailableChecker>().SetLock(isLock);
                var graphics = LockTargets[i].GetComponentsInChildren<Graphic>();
                for (int j = 0; j < graphics.Length; j++)
                {
                    graphics[j]
                        .DOFade((isLock ? 0.5f : 1), 0);
                }
            }
            else if (LockTargets[i].GetComponent<Button>() != null)
            {
                LockTargets[i].GetComponent<Button>().interactable = !isLock;
                var graphics = LockTargets[i].GetComponentsInChildren<Graphic>();
                for (int j = 0; j < graphics.Length; j++)
                {
                    graphics[j].DOFade((isLock ? 0.5f : 1), 0);
                }
            }
            else if(LockTargets[i].GetComponent<WorldObjectButton>() != null)
            {
                LockTargets[i].GetComponent<WorldObjectButton>().Interactable = !isLock;
                var graphics = LockTargets[i].GetComponentsInChildren<Graphic>();
                for (int j = 0; j < graphics.Length; j++)
                {
                    graphics[j].DOFade((isLock ? 0.5f : 1), 0);
                }
            }
        }
    }

    /// <summary>
    /// Undoes everything Run set, checking the same flags, before handing off to the base
    /// completion.
    /// </summary>
    public override void Complete()
    {
        SetLock(false);


        if (HideTopMainUI)
        {
            UIController.Instance.ShowMenuBar();
        }


        if (LockDungeonVillageStructures && LobbyManager.Instance != null)
        {
            LobbyManager.Instance.StructureClickable = true;
        }

        base.Complete();
    }
}
