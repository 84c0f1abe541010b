/*
 * Character selection screen that fills a radio group with one slot per entry in the player
 * character database. It forwards each selection to the illustration view, the inspector, an
 * optional OnCharacterSelect listener and, when SaveCharacterSelection is set, the saved play
 * character. Initialize runs once, either from Start or from an earlier outside call. After that,
 * OnEnable and level-up events refresh every slot and the navigation buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_CharacterSelectManager : MonoBehaviour
{
    public RadioGroupController ItemSelectController;
    public UI_CharacterSelectIllust illustManager;
    public UI_CharacterInspector inspector;

    UI_CharacterSelectItem currentSelectedCharacter;
    public GameObject CharacterSelectItemPrefab;
    public Transform Content;

    public Button PrevButton;
    public Button NextButton;

    public bool SaveCharacterSelection = false;

    bool Initialized = false;

    public System.Action<UI_CharacterSelectItem> OnCharacterSelect; // 탐색정보에 연결 하기위함.

    private void Start()
    {
        if (!Initialized)
            Initialize();
    }

    public void Initialize()
    {
        if (Initialized == true)
            return;

        ItemSelectController.Clear();

        foreach (var pair in PlayerCharacterRawDM.Instance.GetDataBase())
        {
            UI_CharacterSelectItem item = Instantiate(CharacterSelectItemPrefab).GetComponent<UI_CharacterSelectItem>();
            item.SetData(pair.Key);

            ItemSelectController.AddItem(item);
            // SetParent with worldPositionStays false keeps the prefab's local transform; the
            // scale is then forced to one.
            item.transform.SetParent(Content, false);
            item.transform.localScale = Vector3.one;
        }

        // 플레이어가 선택한 캐릭터 를 우선 선택함.
        string currentChar = PlayerDataManager.Instance.GetCurrentPlayCharacterId();
        currentSelectedCharacter = ItemSelectController.Find(currentChar) as UI_CharacterSelectItem;

        // Initialized is set before the handler is attached and a slot is selected, so the
        // selection made below passes the guard in OnCharacterSelected.
        Initialized = true;

        ItemSelectController.OnSelected += OnCharacterSelected;

        CharacterUpgradeDM.Instance.OnLevelUp += UpdateUI;

        // Starts on the saved character only if it exists and is playable; otherwise the first
        // item is selected.
        if (currentSelectedCharacter != null)
        {
            if (!currentSelectedCharacter.IsPlayable)
                ItemSelectController.SelectFirst();
            else
                ItemSelectController.Select(currentSelectedCharacter);
        }
        else
            ItemSelectController.SelectFirst();

        UpdateUI();
    }

    private void OnEnable()
    {
        if (Initialized)
            UpdateUI();
    }

    void UpdateUI()
    {
        if (illustManager != null)
            illustManager.UpdateUI();

        ItemSelectController.UpdateAll();

        if(PrevButton != null)
            PrevButton.interactable = ItemSelectController.GetAvailableItemCount() > 0;

        if (NextButton != null)
            NextButton.interactable = ItemSelectController.GetAvailableItemCount() > 0;
    }
    

    private void OnDestroy()
    {
        if (CharacterUpgradeDM.Instance != null)
        {
            CharacterUpgradeDM.Instance.OnLevelUp -= UpdateUI;
        }
    }

    public string GetCurrentCharacterID()
    {
        // Throws if no character has been selected yet.
        return currentSelectedCharacter.CharacterId;
    }

    public UI_CharacterSelectItem GetCurrentCharacter()
    {
        return currentSelectedCharacter;
    }

    void OnCharacterSelected(ISlotItem item)
    {
        // Ignores selection events until Initialize has finished setting up.
        if (Initialized == false)
            return;

        // 탑승 캐릭터 정보반영
        currentSelectedCharacter = item as UI_CharacterSelectItem;

        Debug.Log("캐릭터 선택 됨 : " + currentSelectedCharacter.CharacterId);

        // 일러 이미지 반영
        if (illustManager != null)
            illustManager.LoadIllustImage(currentSelectedCharacter, item.index % 2 == 0);

        // 캐릭터 인스펙터 정보 반영
        if (inspector != null)
        {
            // Skills are passed in order 1, 2, 3, which the inspector matches to its skill icons
            // by index.
            List<SkillRawData> skillList = new List<SkillRawData>();

            SkillRawData skill_1 = SkillRawDataManager.Instance.GetObject(currentSelectedCharacter.rawData.Skill_1_ID);
            SkillRawData skill_2 = SkillRawDataManager.Instance.GetObject(currentSelectedCharacter.rawData.Skill_2_ID);
            SkillRawData skill_3 = SkillRawDataManager.Instance.GetObject(currentSelectedCharacter.rawData.Skill_3_ID);

            skillList.Add(skill_1);
            skillList.Add(skill_2);
            skillList.Add(skill_3);

            inspector.SetData(currentSelectedCharacter.CharacterId, skillList.ToArray());
        }

        // 탐색정보 연계용
        if (OnCharacterSelect != null)
        {
            OnCharacterSelect(currentSelectedCharacter);
        }

        // 캐릭터 정보 저장
        if (SaveCharacterSelection)
        {
            PlayerDataManager.Instance.SetPlayCharacterId(currentSelectedCharacter.CharacterId);
        }
    }

    public void NextClick()
    {
        ItemSelectController.SelectNext();
    }

    public void PrevClick()
    {
        ItemSelectController.SelectPrev();
    }

    public void SetCharacter(string id)
    {
        var found = ItemSelectController.Find(id);

        // Unknown ids are ignored and leave the current selection unchanged.
        if(found != null)
        {
            ItemSelectController.Select(found);
        }
    }
}
