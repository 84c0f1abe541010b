/*
 * Runs the game-over presentation each time the UI_CanvasCameraPair on the same object raises
 * OnAdded. It switches to the lose music and starts a coroutine that fades in the lose text,
 * slides in a character with a typed speech balloon, and then pops up whichever upgrade panels
 * apply. Awake hides the panels and the return button so that only the coroutine reveals them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using DG.Tweening;

[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_GameOver : Singleton<UI_GameOver>
{
    UI_CanvasCameraPair pair;
    public Image GaafImage;
    public Image TextBallonImage;
    public TextMeshProUGUI BallonText;
    public TextMeshProUGUI LoseText;
    public GameObject ChracterUpgradePanel;
    public GameObject MonsterBlockUpgradePanel;
    public GameObject WeaponUpgradePanel;
    public Button ToDungeonButton;

    public string ForgeStructureId;
    public string BarrackStructureId;
    void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnAdded += Show;
        ChracterUpgradePanel.SetActive(false);
        MonsterBlockUpgradePanel.SetActive(false);
        WeaponUpgradePanel.SetActive(false);

        ToDungeonButton.gameObject.SetActive(false);
    }

    void Show()
    {
        Singleton<AudioManager>.Instance.ChangeBGM(BGM.LOSE, false, false);
        StartCoroutine(ieGameOverEvent());
    }


    IEnumerator ieGameOverEvent()
    {
        // Zero-duration fades make every element transparent before the sequence, so each run
        // starts from transparent.
        LoseText.DOFade(0, 0);

        GaafImage.DOFade(0, 0);
        TextBallonImage.DOFade(0, 0);
        BallonText.DOFade(0, 0);

        yield return null;

        LoseText.DOFade(1, 1);

        yield return new WaitForSeconds(1);

        GaafImage.DOFade(1, 0.5f).SetEase(Ease.Linear);
        // From() animates from the offset position back to the current one, so the image slides in
        // from one image width to the left.
        GaafImage.transform.DOLocalMoveX(-GaafImage.GetComponent<RectTransform>().rect.width, 0.5f).From();

        TextBallonImage.DOFade(1, 0.5f).SetDelay(0.5f);
        BallonText.DOFade(1, 0.5f).SetDelay(0.5f);
        BallonText.DOText("괜찮으십니까? 퍼즐 콤보를 좀 더 적극적으로 하셔야 할 것 같습니다만...", 1);

        yield return new WaitForSeconds(1);

        // The character panel appears only when the stored player level is below the battle
        // player's status Level.
        if (GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().level<Singleton<BattleManager>.Instance.player.ability.status.Level )
        {
            ChracterUpgradePanel.SetActive(true);
            ChracterUpgradePanel.transform.DOPunchScale(Vector3.one*0.1f, 0.5f, 10, 1);

            yield return new WaitForSeconds(0.1f);
        }

        {

            // The structure state is read from the ES3 save under the structure id. A missing key
            // or a Level of 0 keeps the panel hidden, and each panel that is shown adds 0.1
            // seconds before the next.
            if(ES3.KeyExists(BarrackStructureId))
            {
                var barrack = ES3.Load<DungeonStructureStateData>(BarrackStructureId);

                if(barrack.Level > 0)
                {
                    MonsterBlockUpgradePanel.SetActive(true);
                    MonsterBlockUpgradePanel.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        {
            if (ES3.KeyExists(ForgeStructureId))
            {
                var forege = ES3.Load<DungeonStructureStateData>(ForgeStructureId);

                if (forege.Level > 0)
                {
                    WeaponUpgradePanel.SetActive(true);
                    WeaponUpgradePanel.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        yield return new WaitForSeconds(0.5f);
        ToDungeonButton.gameObject.SetActive(true);
    }
}
