/*
 * Shows the name tag of one dungeon structure and restyles it whenever that structure's state
 * changes. Start looks up both the live structure and its data record by targetStructureId and
 * draws the tag once. It then subscribes UpdateUI to the structure's OnStateChanged event, so
 * later state changes redraw the tag. UpdateUI picks a look for each state: locked, grey and
 * unnamed while sealed; grey with a hint while unsealable or buildable; white with the mark shown
 * once the structure is upgradable or at max.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_StructureNameTag : MonoBehaviour {
    public string targetStructureId;

    public Image TagBg;
    public Image MarkBg;
    public Image MarkImage;
    public Image LockImage;
    public TextMeshProUGUI LabelText;
    public TextMeshProUGUI InfoText;

    public bool Enabled = false;

    public DungeonStructureData data;
    public BaseDungeonStructure targetStructure;
    
    private void Start() {
        // Both lookups use the same id: the structure object supplies the state, and the data
        // record supplies the name text id used by the last three states.
        targetStructure = DungeonStructureManager.Instance.GetStructure(targetStructureId);
        data = DungeonStructureManager.Instance.GetObject(targetStructureId);
        // Without a structure nothing is drawn or subscribed, so the tag keeps its editor look.
        if (targetStructure == null) {
            Debug.LogError($"{targetStructureId}에 해당하는 시설물 정보가 없습니다.");
            return;
        }

        UpdateUI();
        targetStructure.OnStateChanged += UpdateUI;
    }

    public void UpdateUI() {
        // Enabled is true only once the structure has a level above zero.
        Enabled = targetStructure.stateData.Level > 0;
        //인게임 텍스트 화
        switch (targetStructure.stateData.currentState) {
            case StructureState.SEALED:
                LockImage.gameObject.SetActive(true);
                TagBg.color = Color.gray;
                // A zero-duration fade sets the background alpha to half at once, after the colour
                // assignment above has made it fully opaque.
                TagBg.DOFade(0.5f, 0f);
                MarkBg.color = Color.gray;
                MarkImage.gameObject.SetActive(false);
                InfoText.gameObject.SetActive(false);
                LabelText.color = Color.gray;
                LabelText.text =
                    TranslateTextDataManager.Instance.GetNonParamText("UI_TEXT_SEALED_STRUCTURE");
                break;
            // Unsealable differs from sealed only by showing the unsealable hint; the label still
            // reads as a sealed structure.
            case StructureState.UNSEALABLE:
                LockImage.gameObject.SetActive(true);
                TagBg.color = Color.gray;
                TagBg.DOFade(0.5f, 0f);
                MarkBg.color = Color.gray;
                MarkImage.gameObject.SetActive(false);
                InfoText.gameObject.SetActive(true);
                InfoText.text = TranslateTextDataManager.Instance.GetNonParamText("UI_TEXT_UNSEALABLE");
                LabelText.color = Color.gray;
                LabelText.text =
                    TranslateTextDataManager.Instance.GetNonParamText("UI_TEXT_SEALED_STRUCTURE");
                break;
            // Buildable drops the lock and reveals the real name but keeps the grey look until the
            // structure becomes upgradable.
            case StructureState.BUILDABLE:
                LockImage.gameObject.SetActive(false);
                TagBg.color = Color.gray;
                TagBg.DOFade(0.5f, 0f);
                MarkBg.color = Color.gray;
                MarkImage.gameObject.SetActive(false);
                InfoText.gameObject.SetActive(true);
                InfoText.text = TranslateTextDataManager.Instance.GetNonParamText("UI_TEXT_BUILDABLE");
                LabelText.color = Color.gray;
                LabelText.text =
                    TranslateTextDataManager.Instance.GetNonParamText(data.StructureNameTextId);
                break;
            case StructureState.UPGRADABLE:
                LockImage.gameObject.SetActive(false);
                TagBg.color = Color.black;
                TagBg.DOFade(0.5f, 0f);
                MarkBg.color = Color.white;
                MarkImage.gameObject.SetActive(true);
                InfoText.gameObject.SetActive(false);
                LabelText.color = Color.white;
                LabelText.text =
                    TranslateTextDataManager.Instance.GetNonParamText(data.StructureNameTextId);
                break;
            // Max level looks the same as upgradable.
            case StructureState.UPGRADE_MAX:
                LockImage.gameObject.SetActive(false);
                TagBg.color = Color.black;
                TagBg.DOFade(0.5f, 0f);
                MarkBg.color = Color.white;
                MarkImage.gameObject.SetActive(true);
                InfoText.gameObject.SetActive(false);
                LabelText.color = Color.white;
                LabelText.text =
                    TranslateTextDataManager.Instance.GetNonParamText(data.StructureNameTextId);
                break;
            // Any other state leaves the tag as it was.
            default:
                break;
        }
    }
}
