/*
 * Small pop-up menu with info, level-up and add buttons for one monster card. SetData binds it to
 * a BlockUIItem and monster id, greys out disabled buttons and places the menu beside the card,
 * offset toward the parent's origin. Show and Close animate its Y scale between 0 and 1. Each
 * button acts through UIController or BlockMonsterListDM, refreshes the card when it changes data,
 * and collapses the menu at once. A left click outside this object collapses it with a short
 * tween, and disabling the object collapses it immediately.
 */
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class UI_MonsterItemSubmenu : Singleton<UI_MonsterItemSubmenu>
{
    public Button InfoButton;
    public Button LevelUpButton;
    public Button AddButton;

    public UI_BlockMonsterInfoDialog InfoDialog;

    public Camera ThisPairCamera;

    public GraphicRaycaster gr;
    PointerEventData ped;

    string current_monster_id;
    BlockUIItem current_ui_item;
    RectTransform thisRectTr;

    [Header("창이 나타날때의 동작값들")]
    public float OnShowTweenDuration = 0.3f;
    public Ease OnShowEase = Ease.InOutQuad;
    public float XCoordCorrectionValue = 64f;
    public float YCoordCorrectionValue = 64f;

    private void Awake()
    {
        thisRectTr = GetComponent<RectTransform>();
        // A Y scale of 0 is the hidden state.
        transform.localScale = new Vector3(1f, 0f, 1f);
        // One PointerEventData is reused for every click test in Update.
        ped = new PointerEventData(null);
    }

    public UI_MonsterItemSubmenu SetData(BlockUIItem Target, bool UseLevelUpButton, bool UseAddButton, string monster_id)
    {
        current_ui_item = Target;
        InfoDialog.Setup(monster_id);
        current_monster_id = monster_id;
        LevelUpButton.interactable = UseLevelUpButton;
        LevelUpButton.GetComponentInChildren<Image>().color = UseLevelUpButton ? Color.white : Color.gray;
        LevelUpButton.GetComponentInChildren<TextMeshProUGUI>().color = UseLevelUpButton ? Color.white : Color.gray;
        AddButton.interactable = UseAddButton;
        AddButton.GetComponentInChildren<Image>().color = UseAddButton ? Color.white : Color.gray;
        AddButton.GetComponentInChildren<TextMeshProUGUI>().color = UseAddButton ? Color.white : Color.gray;

        // Moving onto the card first makes localPosition below tell which side of the parent's
        // origin the card is on.
        transform.position = Target.transform.position;
        // The offset points back toward the origin: a card at local (100, 50) shifts by (-64,
        // -64), and one at (-100, -50) by (64, 64).
        float posX = XCoordCorrectionValue * (transform.localPosition.x >= 0f ? -1f : 1f);
        float posY = YCoordCorrectionValue * (transform.localPosition.y >= 0f ? -1f : 1f);
        // The pivot is at the top for a card in the upper half, so the menu grows downward, and at
        // the bottom otherwise, so it grows upward.
        thisRectTr.pivot = new Vector2(0.5f, transform.localPosition.y >= 0f ? 1f : 0f);
        transform.localPosition += new Vector3(posX, posY, 0f);

        return this;
    }

    public void Show()
    {
        // Any scale other than exactly zero is reset to Y 0, so the menu always grows from
        // collapsed.
        if (transform.localScale != Vector3.zero) transform.localScale = new Vector3(1f,0f,1f);
        transform.DOScaleY(1f, OnShowTweenDuration).SetEase(OnShowEase);
    }

    public void Close(bool Immediately = false)
    {
        if (Immediately)
        {
            transform.localScale = new Vector3(1, 0, 1);
        }
        else
        {
            // A 0.1 s collapse, shorter than the opening tween.
            transform.DOScaleY(0f, 0.1f).SetEase(OnShowEase);
        }
    }

    public void InfoButtonClick()
    {
        Singleton<UIController>.Instance.AddUI(InfoDialog.GetComponent<UI_CanvasCameraPair>());
        Close(true);
    }

    public void LevelUpButtonClick()
    {
        // The id must parse as an integer, or int.Parse throws before the level-up check.
        if (Singleton<BlockMonsterListDM>.Instance.CheckCanLevelup(int.Parse(current_monster_id)))
        {
            Singleton<BlockMonsterListDM>.Instance.MonsterLevelUp(int.Parse(current_monster_id));

            current_ui_item.Refresh();
        }
        else
        {
            Debug.Log("조각이 부족합니다.");
        }
        Close(true);
    }

    public void AddButtonClick()
    {
        // Adds the monster to the player's deck together with the grade read from the monster
        // database.
        BlockMonsterListDM.Instance.UpdatePlayerDeck(BlockMonsterListDM.Instance.GetMonsterSD(int.Parse(current_monster_id)), GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(current_monster_id).grade);
        current_ui_item.Refresh();
        Close(true);
    }
    private void OnDisable()
    {
        Close(true);
    }

    private void Update()
    {
        // Only left-button presses are tested.
        if (Input.GetMouseButtonDown(0))
        {
            ped.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            gr.Raycast(ped, results); //ped 위치에 레이캐스팅
            bool HitThis = false;
            if (results.Count > 0)
            {
                foreach (RaycastResult result in results)
                {
                    // Only a hit on this exact GameObject counts; hits reported for its children
                    // do not set HitThis.
                    if (result.gameObject == gameObject)
                    {
                        HitThis = true;
                        break;
                    }
                }
            }
            if (!HitThis)
            {
                Close(false);
            }
        }
    }
}
